using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Serialization;
using EVRALIX.Utilities;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays.VectorElements
{
    /// <summary>
    /// Encapsulates an overlay arc.
    /// </summary>
    internal sealed class OverlayArc : AbstractVectorElement, IDSISerializer
    {
        //Private member variables.

        /// <summary>
        /// The rectangle that encloses the arc.
        /// </summary>
        private RectangleF rectangle;

        /// <summary>
        /// The start angle of the arc.
        /// </summary>
        private float startAngle;

        /// <summary>
        /// The sweep angle of the arc.
        /// </summary>
        private float sweepAngle;

        /// <summary>
        /// Creates a copy of this element and returns it.
        /// </summary>
        /// <returns></returns>
        public override AbstractVectorElement Clone()
        {
            // The copy takes only the rectangle and the two angles.
            return new OverlayArc(rectangle, startAngle, sweepAngle);
        }

        /// <summary>
        /// Gets/Sets the rectangle that encloses the arc.
        /// </summary>
        public RectangleF Rectangle
        {
            get { return rectangle; }
            set
            {
                // Sets UpdateRequired only when the value really changes, so repeated identical
                // drags do not flag an update.
                if (rectangle != value)
                {
                    rectangle = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="sangle"></param>
        /// <param name="sweep"></param>
        public OverlayArc(RectangleF rect, float sangle, float sweep)
        {
            rectangle = rect;
            startAngle = sangle;
            sweepAngle = sweep;
        }

        /// <summary>
        /// Constructor for reading from deserialized PJ7 xml.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="nodeName"></param>
        public OverlayArc(MlReader reader, string nodeName)
        {
            float xleft = 0;
            float ytop = 0;
            float width = 0;
            float height = 0;

            // Reads forward until the end tag, or the empty element, named nodeName. The reader is
            // left on that node.
            do
            {
                if (reader.IsStartElement() && string.Equals(reader.Name, nodeName))
                {
                    try
                    {
                        // The locals start at 0, and the position, size and angles are read into
                        // them before the rectangle is built after the loop.
                        PJ7NodeConverter.HandleNode(reader.GetAttribute(PJ7Consts.XLeft), out xleft);
                        PJ7NodeConverter.HandleNode(reader.GetAttribute(PJ7Consts.YTop), out ytop);
                        PJ7NodeConverter.HandleNode(reader.GetAttribute(PJ7Consts.Width), out width);
                        PJ7NodeConverter.HandleNode(reader.GetAttribute(PJ7Consts.Height), out height);
                        PJ7NodeConverter.HandleNode(reader.GetAttribute(PJ7Consts.StartAngle), out startAngle);
                        PJ7NodeConverter.HandleNode(reader.GetAttribute(PJ7Consts.SweepAngle), out sweepAngle);
                    }
                    catch (Exception ex)
                    {
                        // A failure to convert is shown to the user and the element is still built
                        // from the values read up to that point.
                        MessageBox.Show(ex.ToString(), @"ERROR: PJ7Exception", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }

                if ((reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement) && reader.Name == nodeName)
                {
                    break;
                }

                reader.GetXmlReader().Read();
            } while (!reader.EOF);

            // The rectangle is made once, after all attributes have been read.
            rectangle = new RectangleF(xleft, ytop, width, height);
        }

        #region DD27 Support

        public void Read(ProjectReader reader)
        {
            throw new NotSupportedException();
        }

        public int Write(ProjectWriter writer)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Writes element to XML.
        /// </summary>
        /// <param name="xxmlw"></param>
        public override void WriteXml(XmlWriter xxmlw)
        {
            // Uses the same attribute names the XML constructor reads, so a written arc can be
            // read back.
            xxmlw.WriteStartElement(PJ7Consts.Arc);
            xxmlw.WriteAttributeString(PJ7Consts.XLeft, PJ7NodeConverter.HandleNode(rectangle.Left));
            xxmlw.WriteAttributeString(PJ7Consts.YTop, PJ7NodeConverter.HandleNode(rectangle.Top));
            xxmlw.WriteAttributeString(PJ7Consts.Width, PJ7NodeConverter.HandleNode(rectangle.Width));
            xxmlw.WriteAttributeString(PJ7Consts.Height, PJ7NodeConverter.HandleNode(rectangle.Height));
            xxmlw.WriteAttributeString(PJ7Consts.StartAngle, PJ7NodeConverter.HandleNode(startAngle));
            xxmlw.WriteAttributeString(PJ7Consts.SweepAngle, PJ7NodeConverter.HandleNode(sweepAngle));
            xxmlw.WriteEndElement();
        }

        /// <summary>
        /// Adds overlay arc to the path.
        /// </summary>
        /// <param name="pth"></param>
        public override void AppendOutline(GraphicsPath pth)
        {
            // Angles follow GDI+ AddArc: degrees, measured clockwise from the x axis, with the
            // sweep added to the start.
            pth.AddArc(rectangle, startAngle, sweepAngle);
        }

        /// <summary>
        /// Add to path with scale.
        /// </summary>
        /// <param name="pth"></param>
        /// <param name="scalePoint"></param>
        /// <param name="xScale"></param>
        /// <param name="yScale"></param>
        /// <param name="xDrag"></param>
        /// <param name="yDrag"></param>
        public override void AppendRegion(GraphicsPath pth, PointF scalePoint, float xScale, float yScale, float xDrag, float yDrag)
        {
            // Scales the rectangle about scalePoint, so a corner on scalePoint stays put. With
            // scalePoint.X 100, Left 120 and xScale 2, the new left is 100 + 20*2 = 140 and the
            // width doubles.
            RectangleF tempRect = new RectangleF(xDrag + scalePoint.X + (rectangle.Left - scalePoint.X)*xScale, yDrag + scalePoint.Y + (rectangle.Top - scalePoint.Y)*yScale, rectangle.Width*xScale, rectangle.Height*yScale);
            pth.AddArc(tempRect, startAngle, sweepAngle);
        }

        /// <summary>
        /// Returns string representation of overlay arc.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Strings.TelerikIdOverlayTreeVectorOverlayArcString + @" - " + rectangle.ToString();
        }

        /// <summary>
        /// Update algorithm.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="shiftDown"></param>
        /// <param name="scale"></param>
        public override void HandleInput(Point p, bool shiftDown, Scale scale)
        {
            // The screen point is divided by the display scale to get drawing units. The rectangle
            // is stored unscaled, and Paint multiplies back by the same scale.
            float xnew = p.X/scale.XScale;
            float ynew = p.Y/scale.YScale;

            if (IsCreating)
            {
                //First point.
                if (awaitingFirstPoint)
                {
                    // While shift is held the first click is ignored, so no anchor is set yet.
                    if (!shiftDown)
                    {
                        editPoint = new PointF(xnew, ynew);
                        awaitingFirstPoint = false;
                    }
                }
                    //Opposite corner.
                else
                {
                    // The rectangle follows the pointer from the anchor to the current point.
                    // Holding shift keeps the arc being created, and the edit completes only on a
                    // point without shift.
                    Rectangle = RectangleExtensions.ToRectangleF(editPoint, new PointF(xnew, ynew));
                    if (!shiftDown)
                    {
                        CompleteEdit();
                    }
                }
            }
            else if (IsEditing)
            {
                switch (EditType)
                {
                    // The first input of an edit only picks the handle or drag mode from the
                    // point. Nothing moves until the next input.
                    case EditType.Unspecified:
                        SetEditTypeByPoint(p, scale);
                        editPoint = new PointF(xnew, ynew);
                        break;
                    case EditType.TopLeft:
                        DragTopLeft(new PointF(xnew, ynew));
                        break;
                    case EditType.TopRight:
                        DragTopRight(new PointF(xnew, ynew));
                        break;
                    case EditType.BottomLeft:
                        DragBottomLeft(new PointF(xnew, ynew));
                        break;
                    case EditType.BottomRight:
                        DragBottomRight(new PointF(xnew, ynew));
                        break;
                    case EditType.Top:
                        DragTop(ynew);
                        break;
                    case EditType.Left:
                        DragLeft(xnew);
                        break;
                    case EditType.Bottom:
                        DragBottom(ynew);
                        break;
                    case EditType.Right:
                        DragRight(xnew);
                        break;
                    case EditType.ElementDrag:
                        // The change since the last converted point is passed on as the offset,
                        // and MoveBy adds it to the current position.
                        MoveBy(xnew - editPoint.X, ynew - editPoint.Y);
                        editPoint = new PointF(xnew, ynew);
                        break;
                }
            }

            // Raised on every input, even when nothing changed, so the view always repaints.
            RaiseInvalidated();
        }

        /// <summary>
        /// Edit the top-left corner.
        /// </summary>
        /// <param name="newPoint"></param>
        public void DragTopLeft(PointF newPoint)
        {
            // Each corner drag keeps the opposite corner fixed and builds the rectangle from the
            // two corners.
            Rectangle = RectangleExtensions.ToRectangleF(newPoint, new PointF(rectangle.Right, rectangle.Bottom));
        }

        /// <summary>
        /// Edit the top-right corner.
        /// </summary>
        /// <param name="newPoint"></param>
        public void DragTopRight(PointF newPoint)
        {
            Rectangle = RectangleExtensions.ToRectangleF(newPoint, new PointF(rectangle.Left, rectangle.Bottom));
        }

        /// <summary>
        /// Edit the bottom-left corner.
        /// </summary>
        /// <param name="newPoint"></param>
        public void DragBottomLeft(PointF newPoint)
        {
            Rectangle = RectangleExtensions.ToRectangleF(newPoint, new PointF(rectangle.Right, rectangle.Top));
        }

        /// <summary>
        /// Edit the bottom-right corner.
        /// </summary>
        /// <param name="newPoint"></param>
        public void DragBottomRight(PointF newPoint)
        {
            Rectangle = RectangleExtensions.ToRectangleF(newPoint, new PointF(rectangle.Left, rectangle.Top));
        }

        /// <summary>
        /// Edit the left line.
        /// </summary>
        /// <param name="newVal"></param>
        public void DragLeft(float newVal)
        {
            // Each edge drag keeps the opposite edge fixed. Only the dragged coordinate changes.
            Rectangle = RectangleExtensions.ToRectangleF(new PointF(newVal, rectangle.Top), new PointF(rectangle.Right, rectangle.Bottom));
        }

        /// <summary>
        /// Edit the right line.
        /// </summary>
        /// <param name="newVal"></param>
        public void DragRight(float newVal)
        {
            // The left edge is the anchor here. The new value goes in the first point and the left
            // in the second.
            Rectangle = RectangleExtensions.ToRectangleF(new PointF(newVal, rectangle.Top), new PointF(rectangle.Left, rectangle.Bottom));
        }

        /// <summary>
        /// Edit the top line.
        /// </summary>
        /// <param name="newVal"></param>
        public void DragTop(float newVal)
        {
            Rectangle = RectangleExtensions.ToRectangleF(new PointF(rectangle.Left, newVal), new PointF(rectangle.Right, rectangle.Bottom));
        }

        /// <summary>
        /// Edit the bottom line.
        /// </summary>
        /// <param name="newVal"></param>
        public void DragBottom(float newVal)
        {
            // The top edge is the anchor here, with the new bottom value in the first point.
            Rectangle = RectangleExtensions.ToRectangleF(new PointF(rectangle.Left, newVal), new PointF(rectangle.Right, rectangle.Top));
        }

        /// <summary>
        /// Moves the element.
        /// </summary>
        /// <param name="xnew"></param>
        /// <param name="ynew"></param>
        public override void MoveBy(float xnew, float ynew)
        {
            // The fields are changed directly and skip the Rectangle setter, so UpdateRequired has
            // to be set by hand.
            rectangle.X += xnew;
            rectangle.Y += ynew;
            UpdateRequired = true;
        }

        /// <summary>
        /// Paints the selection points and, if requested, the element.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="scale"></param>
        /// <param name="refPt"></param>
        /// <param name="paintElement"></param>
        public override void Paint(Graphics g, Scale scale, Point refPt, bool paintElement)
        {
            // Scales first, then adds refPt, so the offset is in screen pixels and does not grow
            // with the scale.
            RectangleF scaledRectangle = new RectangleF(rectangle.Left*scale.XScale, rectangle.Top*scale.YScale, rectangle.Width*scale.XScale, rectangle.Height*scale.YScale);
            // Handles are painted at the four corners of the enclosing rectangle, clockwise from
            // the top left, not on the arc itself.
            PaintSelectionPoint(g, new PointF(scaledRectangle.Left + refPt.X, scaledRectangle.Top + refPt.Y));
            PaintSelectionPoint(g, new PointF(scaledRectangle.Right + refPt.X, scaledRectangle.Top + refPt.Y));
            PaintSelectionPoint(g, new PointF(scaledRectangle.Right + refPt.X, scaledRectangle.Bottom + refPt.Y));
            PaintSelectionPoint(g, new PointF(scaledRectangle.Left + refPt.X, scaledRectangle.Bottom + refPt.Y));
            if (paintElement)
            {
                Draw(g, scale, refPt);
            }
        }

        /// <summary>
        /// Sets the edit by nearest point.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="scale"></param>
        internal override void SetEditTypeByPoint(Point p, Scale scale)
        {
            // Passes the unscaled rectangle together with the screen point and scale, so the scale
            // is left for the shared helper to apply.
            SetEditTypeForRectangleByPoint(rectangle, p, scale);
        }

        /// <summary>
        /// Scales the element.
        /// </summary>
        /// <param name="xscale"></param>
        /// <param name="yscale"></param>
        internal override void Scale(float xscale, float yscale)
        {
            // Scales about the origin, not about a chosen point, so the position scales along with
            // the size.
            float xleft = rectangle.Left*xscale;
            float rectangleWidth = rectangle.Width*xscale;
            float rectangleHeight = rectangle.Height*yscale;
            float ytop = rectangle.Top*yscale;
            rectangle = new RectangleF(xleft, ytop, rectangleWidth, rectangleHeight);
            UpdateRequired = true;
        }

        /// <summary>
        /// Scales the group.
        /// </summary>
        /// <param name="scalePoint"></param>
        /// <param name="xscale"></param>
        /// <param name="yscale"></param>
        /// <param name="dragx"></param>
        /// <param name="dragy"></param>
        internal override void GroupDragScale(PointF scalePoint, float xscale, float yscale, float dragx, float dragy)
        {
            // A negative scale mirrors the rectangle about scalePoint, then dragx/dragy shift it.
            // Width and height are flipped back to positive below so the rectangle keeps a
            // positive size.
            float xLeft = dragx + (scalePoint.X) + (rectangle.Left - scalePoint.X)*xscale;
            float width = rectangle.Width*xscale;

            // With Left 10, Width 20, scalePoint.X 0, xscale -1 and no drag, xLeft is -10 and
            // width is -20. Flipping gives xLeft -30 and width 20, the span -30..-10, which
            // mirrors 10..30.
            if (width < 0 && xscale < 0)
            {
                width = -width;
                xLeft -= width;
            }

            float ytop = dragy + (scalePoint.Y) + (rectangle.Top - scalePoint.Y)*yscale;
            float height = rectangle.Height*yscale;
            // The same normalisation on the vertical axis: ytop moves up by the flipped height so
            // the mirrored span is kept.
            if (height < 0 && yscale < 0)
            {
                height = -height;
                ytop -= height;
            }

            rectangle = new RectangleF(xLeft, ytop, width, height);
            UpdateRequired = true;
        }

        /// <summary>
        /// Hit test; an arc is never hit by a point.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public override bool HitTest(Point p, Scale scale)
        {
            // The arc can never be picked by clicking on it. Selection has to happen some other
            // way.
            return false;
        }

        /// <summary>
        /// Gets the bounding rectangle.
        /// </summary>
        /// <returns></returns>
        public override RectangleF GetBounds()
        {
            // Returns the enclosing rectangle of the full ellipse, which can be larger than the
            // arc itself.
            return rectangle;
        }
    }
}
