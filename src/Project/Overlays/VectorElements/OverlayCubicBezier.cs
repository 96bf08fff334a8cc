/*
 * Stores a cubic Bézier overlay as four points in unscaled coordinates: a start point, an end
 * point and two control points. The user creates it by clicking the start, the end, then each
 * control point, in that order. It is edited by dragging one point or by moving the whole curve,
 * and it is saved through binary serialization or XML. HandleInput divides screen positions by the
 * scale before storing them, and Paint multiplies by the scale and adds the grid offset when
 * drawing. Point edits, moves and rescales set UpdateRequired.
 */
namespace EVRALIX.Project.Overlays.VectorElements
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.Serialization;
    using System.Xml;
    using EVRALIX.Draw;
    using EVRALIX.Xml;

    [Serializable]
    public sealed class OverlayCubicBezier : AbstractVectorElement, ISerializable, IXmlReader
    {
        /// <summary>
        /// Start point of the curve; point2 is the end point, and point3 and point4 are the first
        /// and second control points.
        /// </summary>
        private PointF point1;
        private PointF point2;
        private PointF point3;
        private PointF point4;
        /// <summary>
        /// Written as the first entry of the serialized data, ahead of the four points.
        /// </summary>
        private static readonly short SerializationVersion = (short) ResourceArrays.GetInt32Element(5);

        public OverlayCubicBezier()
        {
            // Every point starts at PointF.Empty, which is (0,0).
            ResetPoints();
        }

        public OverlayCubicBezier(PointF start, PointF end, PointF controlpoint1, PointF controlpoint2)
        {
            this.point1 = start;
            this.point2 = end;
            this.point3 = controlpoint1;
            this.point4 = controlpoint2;
        }

        public override AbstractVectorElement Clone()
        {
            // PointF is a value type, so the clone gets its own copies and later edits to either
            // curve do not affect the other.
            return new OverlayCubicBezier(this.point1, this.point2, this.point3, this.point4);
        }

        public void ResetPoints()
        {
            this.point1 = PointF.Empty;
            this.point2 = PointF.Empty;
            this.point3 = PointF.Empty;
            this.point4 = PointF.Empty;
        }

        public override void AppendOutline(GraphicsPath path)
        {
            // GraphicsPath.AddBezier takes start, control, control, end, so the fields are passed
            // as point1, point3, point4, point2 rather than in field order.
            path.AddBezier(this.point1, this.point3, this.point4, this.point2);
        }

        public override void AppendRegion(GraphicsPath path, PointF offset, float r1, float r2, float s1, float s2)
        {
        }

        /// <summary>
        /// Rebuilds the four points from serialized data. The version entry written by
        /// GetObjectData is not read here.
        /// </summary>
        public OverlayCubicBezier(SerializationInfo info, StreamingContext context)
        {
            this.point1 = (PointF) info.GetValue(StringResolver.GetString(89170), typeof(PointF));
            this.point2 = (PointF) info.GetValue(StringResolver.GetString(89392), typeof(PointF));
            this.point3 = (PointF) info.GetValue(StringResolver.GetString(89549), typeof(PointF));
            this.point4 = (PointF) info.GetValue(StringResolver.GetString(88275), typeof(PointF));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The version goes first, followed by point1 to point4.
            info.AddValue(StringResolver.GetString(88127), OverlayCubicBezier.SerializationVersion);
            info.AddValue(StringResolver.GetString(87045), this.point1);
            info.AddValue(StringResolver.GetString(88166), this.point2);
            info.AddValue(StringResolver.GetString(88387), this.point3);
            info.AddValue(StringResolver.GetString(88093), this.point4);
        }

        public override string ToString()
        {
            // Only the start and end coordinates appear in the text; the control points are left
            // out.
            return string.Format(StringResolver.GetString(87147),
                this.point1.X,
                this.point1.Y,
                this.point2.X,
                this.point2.Y);
        }

        /// <summary>
        /// Called with one child element name at a time. It returns true only for the four point
        /// names it recognises, each of which fills one point. Any other name returns false, and
        /// the points stay as they were.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string elementName)
        {
            if (elementName == StringResolver.GetString(87021))
            {
                this.point1 = reader.ReadPoint(elementName);
                return true;
            }

            if (elementName == StringResolver.GetString(86880))
            {
                this.point2 = reader.ReadPoint(elementName);
                return true;
            }

            if (elementName == StringResolver.GetString(86869))
            {
                this.point3 = reader.ReadPoint(elementName);
                return true;
            }

            if (elementName == StringResolver.GetString(86878))
            {
                this.point4 = reader.ReadPoint(elementName);
                return true;
            }

            return false;
        }

        public override void WriteXml(XmlWriter writer)
        {
            // The points are written in the order start, end, control 1, control 2, each under its
            // own name, inside one enclosing element.
            writer.WriteStartElement(StringResolver.GetString(76934));
            writer.WritePoint(this.point1, StringResolver.GetString(75909));
            writer.WritePoint(this.point2, StringResolver.GetString(76814));
            writer.WritePoint(this.point3, StringResolver.GetString(76898));
            writer.WritePoint(this.point4, StringResolver.GetString(76805));
            writer.WriteEndElement();
        }

        public override void HandleInput(Point start, bool editDone, Scale scale)
        {
            // Converts the pointer position into unscaled curve coordinates. For example, a click
            // at (30,24) with scales of 2 gives (15,12).
            float x = start.X / scale.XScale;
            float y = start.Y / scale.YScale;
            var offset = new PointF(x, y);

            if (IsCreating)
            {
                if (awaitingFirstPoint)
                {
                    // Only a committing event (editDone false) fixes the start point and moves on
                    // to pointIndex 1. Other events before then are ignored.
                    if (!editDone)
                    {
                        this.point1 = offset;
                        awaitingFirstPoint = false;
                        this.pointIndex = 1;
                    }
                }
                else
                {
                    // After the start point, pointIndex runs from 1 to 3, so pointIndex - 1
                    // selects end, control 1 and control 2 in turn. An event with editDone true
                    // only updates the current point, which gives live feedback while dragging.
                    switch (this.pointIndex - 1)
                    {
                        case 0:
                            this.point2 = offset;
                            break;
                        case 1:
                            this.point3 = offset;
                            break;
                        case 2:
                            this.point4 = offset;
                            // Setting the second control point with a committing event finishes
                            // creation.
                            if (!editDone)
                                CompleteEdit();
                            break;
                    }

                    if (!editDone)
                    {
                        // Moves on to the next point only when the event commits the current one.
                        // Once creation completes, pointIndex becomes 4, which matches no case.
                        this.pointIndex += 1;
                    }
                }
            }
            else if (IsEditing)
            {
                switch (this.EditType)
                {
                    case EditType.None:
                        // The first event of an edit decides what is being dragged. It works from
                        // the raw screen point and the scale, and stores the converted position as
                        // the reference for later moves.
                        this.SetEditTypeByPoint(start, scale);
                        editPoint = offset;
                        break;
                    case EditType.Point:
                        // Indices 0 to 3 follow the order of the array built in
                        // SetEditTypeByPoint: start, end, control 1, control 2.
                        switch (this.pointIndex)
                        {
                            case 0:
                                this.point1 = offset;
                                break;
                            case 1:
                                this.point2 = offset;
                                break;
                            case 2:
                                this.point3 = offset;
                                break;
                            case 3:
                                this.point4 = offset;
                                break;
                        }

                        this.UpdateRequired = true;
                        break;
                    case EditType.Object:
                        // The change since the last converted position is applied as a shift in
                        // unscaled units.
                        MoveBy(offset.X - editPoint.X, offset.Y - editPoint.Y);
                        // Storing the new reference makes each event apply only its own step. With
                        // a reference of (10,10) and a new offset of (15,12), the curve moves by
                        // (5,2), and the next move starts from (15,12).
                        editPoint = offset;
                        break;
                }
            }

            // Every input event triggers a redraw, including events that change nothing.
            RaiseInvalidated();
        }

        public override void Paint(Graphics graphics, Scale scale, Point gridpos, bool selected)
        {
            // Handles are always drawn at all four points, converted back to screen space. For
            // example, the point (5,4) with scales of 2 and a grid position of (100,50) is drawn
            // at (110,58).
            this.PaintSelectionPoint(graphics, new PointF(this.point1.X * scale.XScale + gridpos.X, this.point1.Y * scale.YScale + gridpos.Y));
            this.PaintSelectionPoint(graphics, new PointF(this.point2.X * scale.XScale + gridpos.X, this.point2.Y * scale.YScale + gridpos.Y));
            this.PaintSelectionPoint(graphics, new PointF(this.point3.X * scale.XScale + gridpos.X, this.point3.Y * scale.YScale + gridpos.Y));
            this.PaintSelectionPoint(graphics, new PointF(this.point4.X * scale.XScale + gridpos.X, this.point4.Y * scale.YScale + gridpos.Y));
            // The curve itself is drawn only when the element is selected.
            if (selected)
            {
                this.Draw(graphics, scale, gridpos);
            }
        }

        /// <summary>
        /// Moving the control points with the end points keeps the curve's shape unchanged.
        /// </summary>
        public override void MoveBy(float x, float y)
        {
            this.point1.X = this.point1.X + x;
            this.point1.Y = this.point1.Y + y;
            this.point2.X = this.point2.X + x;
            this.point2.Y = this.point2.Y + y;
            this.point3.X = this.point3.X + x;
            this.point3.Y = this.point3.Y + y;
            this.point4.X = this.point4.X + x;
            this.point4.Y = this.point4.Y + y;
            this.UpdateRequired = true;
        }

        internal override void SetEditTypeByPoint(Point p, Scale scale)
        {
            // The order of this array sets which pointIndex value HandleInput gives to each point
            // during a point edit.
            PointF[] points = new PointF[]
                {
                    this.point1,
                    this.point2,
                    this.point3,
                    this.point4
                };
            this.SetEditTypeForPointGroupByPoint(points, p, scale);
        }

        /// <summary>
        /// Scales about the origin, not about the curve. For example, (10,5) with scalex 2 and
        /// scaley 3 becomes (20,15).
        /// </summary>
        internal override void Scale(float scalex, float scaley)
        {
            this.point1 = new PointF(this.point1.X * scalex, this.point1.Y * scaley);
            this.point2 = new PointF(this.point2.X * scalex, this.point2.Y * scaley);
            this.point3 = new PointF(this.point3.X * scalex, this.point3.Y * scaley);
            this.point4 = new PointF(this.point4.X * scalex, this.point4.Y * scaley);
            this.UpdateRequired = true;
        }

        internal override void GroupDragScale(PointF offset, float scalex, float scaley, float x, float y)
        {
            var points = new List<PointF>(4);
            points.Add(this.point1);
            points.Add(this.point2);
            points.Add(this.point3);
            points.Add(this.point4);

            // Each point is scaled relative to offset, which stays fixed. For example, with offset
            // (10,10) and factors of 0.5, the point (20,30) becomes (15,20). Each point is
            // computed on its own, so the loop direction does not matter.
            for (int index = points.Count - 1; index >= 0; index--)
            {
                PointF point = points[index];

                points[index] = new PointF(offset.X + (point.X - offset.X) * scalex,
                    offset.Y + (point.Y - offset.Y) * scaley);
            }

            // The list order matches the order in which the points were added, so each result goes
            // back to its own field.
            this.point1 = points[0];
            this.point2 = points[1];
            this.point3 = points[2];
            this.point4 = points[3];
            this.UpdateRequired = true;
        }

        public override bool HitTest(Point point, Scale scale)
        {
            return false;
        }

        public override RectangleF GetBounds()
        {
            return new RectangleF();
        }
    }
}
