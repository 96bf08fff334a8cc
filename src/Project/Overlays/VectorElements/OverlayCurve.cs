using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Xml;

using EVRALIX.Xml;
using EVRALIX.Draw;

namespace EVRALIX.Project.Overlays.VectorElements
{
    [Serializable]
    public sealed class OverlayCurve : AbstractVectorElement, ISerializable, IXmlReader
    {
        #region Serialization

        private static readonly short versionConstant = (short)ResourceArrays.GetInt32Element(5);

        #endregion Serialization

        private List<PointF> points;
        
        private float size;

        private bool PointsInitializedForEdit;

        #region Constructors
        public OverlayCurve()
        {
            InitializeDefaults();
        }

        public OverlayCurve(List<PointF> points, float size)
        {
            // The points are copied into a new list, so Clone and the caller never share a list.
            // PointF is a value type, so the items are copied too.
            this.points = new List<PointF>();
            this.points.AddRange(points);
            this.size = size;
        }

        #endregion Constructors

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>The clone.</returns>
        public override AbstractVectorElement Clone()
        {
            return new OverlayCurve(points, size);
        }

        /// <summary>
        /// Sets this instance to its default values.
        /// </summary>
        public void InitializeDefaults()
        {
            points = new List<PointF>();
            size = 0.0f;
        }

        /// <summary>
        /// Appends the curve to the specified path.
        /// </summary>
        /// <param name="path">Target path.</param>
        public override void AppendOutline(GraphicsPath path)
        {
            // GraphicsPath.AddCurve needs at least two points and throws on an empty array, so a
            // curve whose first point has not been placed cannot be outlined.
            if (points.Count >= 2)
                path.AddCurve(points.ToArray(), size);
        }

        /// <summary>
        /// Appends the region of this element to the specified path.
        /// </summary>
        /// <param name="path">Target path.</param>
        /// <param name="shadowOffset">Shadow offset.</param>
        /// <param name="opacityFactor">Opacity factor.</param>
        /// <param name="startCapSize">Start cap size.</param>
        /// <param name="endCapSize">End cap size.</param>
        /// <param name="incrementFactor">Increment factor.</param>
        public override void AppendRegion(GraphicsPath path, PointF shadowOffset, float opacityFactor, float startCapSize, float endCapSize, float incrementFactor)
        {
        }

        #region Serialization

        /// <summary>
        /// Initializes a new instance of the <see cref="T:EVRALIX.Project.Overlays.VectorElements.OverlayCurve"/> class.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public OverlayCurve(SerializationInfo info, StreamingContext context)
        {
            // The count is stored under "points" and each point under "points" plus its index.
            // This must match GetObjectData. The "version" value written there is not read back
            // here.
            int count = info.GetInt32("points");
            points = new List<PointF>();
            for (int i = 0; i < count; i++)
                points.Add((PointF)info.GetValue("points" + i, typeof(PointF)));
            // size is used as the tension of AddCurve, not as a pen width, even though the XML
            // calls it LineWidth.
            size = info.GetSingle("size");
        }

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version is written first so a reader can check the format before reading the
            // rest.
            info.AddValue("version", versionConstant);
            int count = points.Count;
            info.AddValue("points", count);
            for (int i = 0; i < count; i++)
                info.AddValue("points" + i, points[i], typeof(PointF));
            info.AddValue("size", size);
        }
        
        #endregion Serialization

        /// <summary>
        /// Returns a description of this curve.
        /// </summary>
        /// <returns>Description of the point count and size.</returns>
        public override string ToString()
        {
            return ("Curve element:\n  point count = " + points.Count.ToString() + "\n  size =" + size.ToString() + "\n");
        }

        #region IXmlReader Members
        /// <summary>
        /// Imports the element from XML.
        /// </summary>
        /// <param name="reader">Reader.</param>
        /// <param name="element">Element.</param>
        bool IXmlReader.Import(MlReader reader, string element)
        {
            #region VectorDataPoint
            if (element == "VectorDataPoint")
            {
                // Points are appended in document order, so the order in the file is the order of
                // the curve. Import does not clear the list, so a second import adds to the points
                // already there.
                points.Add(reader.ReadDrawPoint());
                return true;
            }
            #endregion VectorDataPoint
            #region LineWidth
            if (element == "LineWidth")
            {
                size = reader.ReadSingle();
                return true;
            }
            #endregion LineWidth
            #region Fall through
            // Returning false leaves an element this curve does not know to the caller.
            return false;
            #endregion Fall through
        }
        #endregion IXmlReader Members

        /// <summary>
        /// Write this formatted vector element to an XML writer.
        /// </summary>
        /// <param name="xw">Writer.</param>
        public override void WriteXml(XmlWriter xw)
        {
            // The element is named "Line", but it is read back through the VectorDataPoint and
            // LineWidth cases in Import.
            xw.WriteStartElement("Line");
            int count = points.Count;
            for (int ii = 0; ii < count; ii += 1)
            {
                XmlWriteElement.Point(xw, points[ii], "VectorDataPoint");
            }
            // size.ToString() uses the current culture, while Import reads it back with
            // reader.ReadSingle(). Writing and reading under different cultures may give a
            // different number.
            xw.WriteElementString("LineWidth", size.ToString());
            xw.WriteEndElement();
        }

        public override void HandleInput(Point mouse, bool end, Scale scale)
        {
            // The mouse is in scaled view pixels, so dividing by the scale gives document units.
            // For example, X 200 at XScale 2 is stored as 100.
            float xScale = mouse.X / scale.XScale;
            float yScale = mouse.Y / scale.YScale;

            PointF point = new PointF(xScale, yScale);

            if (IsCreating)
            {
                if (awaitingFirstPoint)
                {
                    if (end == false)
                    {
                        // Add first point
                        points.Add(point);
                        awaitingFirstPoint = false;
                        PointsInitializedForEdit = false;
                    }
                }
                else
                {
                    // While creating, a point added by a press (end false) is a live preview: the
                    // next input replaces it, so the curve follows the mouse. A release (end true)
                    // sets the flag, so that point stays.
                    if (PointsInitializedForEdit)
                    {
                        points.RemoveAt(points.Count - 1);
                    }
                    // The flag holds whether the last point is a preview to drop on the next
                    // input. Despite its name, it is read only here and in the first-point branch.
                    PointsInitializedForEdit = end;
                    points.Add(point);
                }
            }
            else if (IsEditing)
            {
                EditType type = this.EditType;

                // In adjustment mode the input only picks which kind of edit the next drags will
                // make, based on which handle lies under the mouse.
                if (type == EditType.Adjustment)
                {
                    SetEditTypeByPoint(mouse, scale);
                    editPoint = point;
                }
                else if (type == EditType.Point)
                {
                    // pointIndex is not checked against the list here. A drag that is still going
                    // after points were removed would throw ArgumentOutOfRangeException.
                    points[pointIndex] = point;
                    UpdateRequired = true;
                }
                else if (type == EditType.Vertex)
                {
                    // The change of the mouse position in document units since the last input is
                    // passed to MoveBy, so the curve follows the mouse.
                    PointF center = point;

                    MoveBy((center.X - editPoint.X), (center.Y - editPoint.Y));
                    editPoint = center;
                }
            }
            RaiseInvalidated();
        }

        /// <summary>
        /// Draw the surface representation on the given graphics.
        /// </summary>
        /// <param name="g">Target.</param>
        /// <param name="scale">Scale based on the target to be drawn on.</param>
        /// <param name="mouseLocation">Mouse location to represet.</param>
        /// <param name="selected">True if draw in selected mode.</param>
        public override void Paint(Graphics g, Scale scale, Point mouseLocation, bool selected)
        {
            int i = points.Count;
            // Counting down from the end visits every point. The same pattern is used in MoveBy,
            // Scale and GroupDragScale.
            while (--i >= 0)
            {
                PointF point = points[i];
                // mouseLocation is used as the drawing origin. Each point is turned from document
                // units into view pixels before its handle is drawn.
                PaintSelectionPoint(g, new PointF((((float)point.X) * scale.XScale) + mouseLocation.X, ((float)point.Y * scale.YScale) + mouseLocation.Y));
            }

            if (selected)
            {
                base.Draw(g, scale, mouseLocation);
            }
        }

        /// <summary>
        /// Update the location of the vector geometry referance points.
        /// </summary>
        /// <param name="rightOffset">Right offset.</param>
        /// <param name="downOffset">Down offset.</param>
        public override void MoveBy(float rightOffset, float downOffset)
        {
            int i = points.Count;
            while (--i >= 0)
            {
                PointF point = points[i];
                points[i] = new PointF(point.X + rightOffset, point.Y + downOffset);
            }
            UpdateRequired = true;
        }

        /// <summary>
        /// Set the type of edit when a control point is moved for this control to the given point.
        /// </summary>
        /// <param name="point">Point.</param>
        /// <param name="scale">Scale.</param>
        internal override void SetEditTypeByPoint(Point point, Scale scale)
        {
            SetEditTypeForPointGroupByPoint(points.ToArray(), point, scale);
        }

        /// <summary>
        /// Scale this instance.
        /// </summary>
        /// <param name="xScale">X scale.</param>
        /// <param name="yScale">Y scale.</param>
        internal override void Scale(float xScale, float yScale)
        {
            int i = points.Count;
            while (--i >= 0)
            {
                PointF p = points[i];
                // Scaling here is about the origin, not about the curve's own position, so a curve
                // away from (0,0) moves as well as resizing.
                points[i] = new PointF(p.X * xScale, p.Y * yScale);
            }
            UpdateRequired = true;
        }

        /// <summary>
        /// Scales the points relative to the start of a group drag.
        /// </summary>
        /// <param name="start">Start.</param>
        /// <param name="fx">Fx.</param>
        /// <param name="fy">Fy.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        internal override void GroupDragScale(PointF start, float fx, float fy, float width, float height)
        {
            int i = points.Count;
            while (--i >= 0)
            {
                PointF p = points[i];
                // Each point is scaled about start, so start stays fixed. For example, with
                // start.X 10, fx 2 and p.X 15, the new X is 10 + 5 * 2 = 20. The width and height
                // arguments are not used.
                points[i] = new PointF(start.X + (p.X - start.X) * fx, start.Y + (p.Y - start.Y) * fy);
            }
            UpdateRequired = true;
        }

        /// <summary>
        /// Tests whether the given mouse point hits this element.
        /// </summary>
        /// <param name="mouse">Mouse.</param>
        /// <param name="scale">Scale.</param>
        /// <returns>Always <c>false</c>.</returns>
        public override bool HitTest(Point mouse, Scale scale)
        {
            return false;
        }

        /// <summary>
        /// Get a rectangle bounding this element.
        /// </summary>
        /// <returns>Bounding rectangle.</returns>
        public override RectangleF GetBounds()
        {
            throw new NotSupportedException();
        }

    }
}
