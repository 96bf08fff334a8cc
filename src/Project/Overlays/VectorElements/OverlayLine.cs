/*
 * OverlayLine keeps a line segment as two endpoints in unscaled file coordinates, converting
 * screen input by dividing by the current Scale and painting by multiplying back. While creating,
 * the first non-moving input fixes the start, later inputs drag the end, and a non-moving one
 * completes the line. While editing, the first input picks an edit type from the endpoints, and
 * later inputs move one endpoint or shift the whole line by the delta from lastDragPoint. The
 * endpoints are saved and loaded as XML under the node names XmlLineStart and XmlLineEnd. Scaling
 * operations rewrite both points and set UpdateRequired.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using EVRALIX.Draw; //For Scale
using EVRALIX.Serialization; //For ProjectReader, ProjectWriter
using EVRALIX.Xml; //For MlReader

namespace EVRALIX.Project.Overlays.VectorElements
{
    /// <summary>
    /// A line on an overlay.
    /// </summary>
    internal sealed class OverlayLine : AbstractVectorElement, IDSISerializer, IXmlReader
    {
        /// <summary>
        /// Adds one straight segment from start to end to the path; AppendOutline calls it with the
        /// two stored points.
        /// </summary>
        internal static void AddLineToGraphicsPath(GraphicsPath path, PointF start, PointF end) => path.AddLine(start, end);

        #region Fields

        private PointF point1; //[-], [-], Start point, in original file coords.
        private PointF point2; //[-], [-], End point, in original file coords.
        /// <summary>
        /// Updated on each edit input, so that a Line_XAndY step moves by the delta since the last
        /// input. For example, from 10,10 to 13,8 moves both points by 3,-2.
        /// </summary>
        private PointF lastDragPoint; //[-], [-], Previous input point while moving the whole line, in file coords.

        #endregion Fields

        #region Constructors

        public OverlayLine()
        {
            this.ResetPoints();
        }

        /// <summary>
        /// Both points become PointF.Empty (0,0) until XML import or creation input sets them.
        /// </summary>
        public void ResetPoints()
        {
            this.point1 = PointF.Empty; //Dummy value.
            this.point2 = PointF.Empty; //Dummy value.
        }

        /// <summary>
        /// Clone builds its copy through this constructor, passing both endpoints.
        /// </summary>
        public OverlayLine(PointF a, PointF b)
        {
            this.point1 = a;
            this.point2 = b;
        }

        #endregion Constructors

        #region Methods and Functions

        public override void AppendOutline(GraphicsPath path)
        {
            OverlayLine.AddLineToGraphicsPath(path, this.point1, this.point2);
        }

        public override void AppendRegion(GraphicsPath path, PointF offset, float cosAngle, float sinAngle, float xscale, float yscale)
        {
        }

        public override string ToString()
        {
            // The start is formatted before the end. For example, points (1,2) and (3,4) give "1,2
            // - 3,4".
            return String.Format("{0},{1} - {2},{3}",
                this.point1.X, this.point1.Y, this.point2.X, this.point2.Y);
        }

        public override AbstractVectorElement Clone()
        {
            return new OverlayLine(this.point1, this.point2);
        }

        public override RectangleF GetBounds()
        {
            throw new NotSupportedException();
        }

        #region File Access

        /// <summary>
        /// Import calls this for each node name and reads the point with MlReader.ReadPoint under
        /// that name. It returns true only for the two names WriteXml emits; any other node is
        /// reported as not handled.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName.Equals("XmlLineStart"))
            {
                this.point1 = reader.ReadPoint(NodeName);
            }
            else if (NodeName.Equals("XmlLineEnd"))
            {
                this.point2 = reader.ReadPoint(NodeName);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The ProjectReader and ProjectWriter paths throw, so this element's state is persisted
        /// only through the XML members.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            throw new NotSupportedException(ExceptionStrings.ExMsg_Project_ImplEVRALIXSerializationViaIXML);
        }

        public int Write(ProjectWriter writer)
        {
            throw new NotSupportedException(ExceptionStrings.ExMsg_Project_ImplEVRALIXSerializationViaIXML);
        }

        public override void WriteXml(XmlWriter writer)
        {
            // The Line element wraps the two points, which are written under the same names Import
            // recognises.
            writer.WriteStartElement("Line");

            writer.WritePoint(this.point1, "XmlLineStart");
            writer.WritePoint(this.point2, "XmlLineEnd");

            writer.WriteEndElement();
        }

        #endregion File Access

        #region User Interactions

        public override void HandleInput(Point p, bool moving, Scale scale)
        {
            // Converts the screen point to file coordinates by dividing by the scale. For example,
            // (200,100) at XScale 2 and YScale 0.5 gives (100,200).
            PointF fp = new PointF(p.X / scale.XScale, p.Y / scale.YScale);

            if (this.IsCreating)
            {
                // Before the start is fixed, input while moving is ignored; only a non-moving
                // input sets it.
                if (this.awaitingFirstPoint)
                {
                    if (!moving)
                    {
                        this.point1 = fp;

                        this.awaitingFirstPoint = false;
                    }
                }
                else
                {
                    // Once the start exists, every input moves the end so that the line follows
                    // the pointer. The first non-moving input ends creation through CompleteEdit.
                    this.point2 = fp;

                    if (!moving)
                    {
                        this.CompleteEdit();
                    }
                }
            }
            else if (this.IsEditing)
            {
                switch (this.EditType)
                {
                    case EditType.None:

                        // With no edit type yet, the input picks one and is recorded as the origin
                        // for later whole-line drags.
                        this.SetEditTypeByPoint(p, scale);
                        this.lastDragPoint = fp;

                        break;

                    case EditType.Line_Point:

                        // The index refers to the array built in SetEditTypeByPoint, where 0 is
                        // point2 and 1 is point1, so a nonzero index moves the start.
                        if (this.pointIndex != 0)
                        {
                            this.point1 = fp;
                        }
                        else
                        {
                            this.point2 = fp;
                        }

                        this.UpdateRequired = true;

                        break;

                    case EditType.Line_XAndY:

                        // Moves by the change since the previous input, then makes this input the
                        // new reference.
                        this.MoveBy(fp.X - this.lastDragPoint.X, fp.Y - this.lastDragPoint.Y);
                        this.lastDragPoint = fp;

                        break;
                }
            }

            // Raised after every input, including inputs that changed nothing.
            this.RaiseInvalidated();
        }

        /// <summary>
        /// Shifts both endpoints equally, so the line keeps its length and direction.
        /// </summary>
        public override void MoveBy(float xincrement, float yincrement)
        {
            this.point1.X += xincrement;
            this.point1.Y += yincrement;
            this.point2.X += xincrement;
            this.point2.Y += yincrement;

            this.UpdateRequired = true;
        }

        public override bool HitTest(Point p, Scale scale)
        {
            return false;
        }

        public override void Paint(Graphics g, Scale scale, Point origin, bool selected)
        {
            // Endpoint handles are mapped to screen space by multiplying by the scale and adding
            // the origin, which reverses the division in HandleInput.
            this.PaintSelectionPoint(g, new PointF(this.point1.X * scale.XScale + origin.X, this.point1.Y * scale.YScale + origin.Y));
            this.PaintSelectionPoint(g, new PointF(this.point2.X * scale.XScale + origin.X, this.point2.Y * scale.YScale + origin.Y));

            if (selected)
            {
                this.Draw(g, scale, origin);
            }
        }

        #region Scale

        internal override void SetEditTypeByPoint(Point p, Scale scale)
        {
            // Order is end, then start; the Line_Point case in HandleInput depends on this index
            // order.
            PointF[] pts = new PointF[2];
            pts[0] = this.point2; //Last point
            pts[1] = this.point1; //First point

            this.SetEditTypeForPointGroupByPoint(pts, p, scale);
        }

        /// <summary>
        /// Scales about the file origin (0,0). For example, (10,4) with factors 2 and 3 becomes
        /// (20,12).
        /// </summary>
        internal override void Scale(float xscale, float yscale)
        {
            this.point1 = new PointF(this.point1.X * xscale, this.point1.Y * yscale);
            this.point2 = new PointF(this.point2.X * xscale, this.point2.Y * yscale);

            this.UpdateRequired = true;
        }

        internal override void GroupDragScale(System.Drawing.PointF scalePoint, float xscale, float yscale, float dragx, float dragy)
        {
            var ga = new List<PointF>(2);
            ga.Add(this.point1);
            ga.Add(this.point2);
            int gcount = ga.Count - 1;
            PointF ptref;

            // Each point is computed independently, so walking from the last index to the first
            // gives the same result as a forward walk.
            for (; gcount >= 0; --gcount)
            {
                ptref = ga[gcount];
                // Scales the point's offset from scalePoint. For example, scalePoint (10,10),
                // point (14,6) and factors 2 and 0.5 give (18,8).
                ga[gcount] = new PointF(scalePoint.X + ((ptref.X - scalePoint.X) * xscale), scalePoint.Y + ((ptref.Y - scalePoint.Y) * yscale));
            }

            this.point1 = ga[0];
            this.point2 = ga[1];

            this.UpdateRequired = true;
        }

        #endregion Scale

        #endregion User Interactions

        #endregion Methods and Functions

    }
}
