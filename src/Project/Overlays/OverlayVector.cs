/*
 * Keeps a vector overlay built from a list of vector elements and draws it into an image view.
 * Those elements are merged into one GraphicsPath, which is rebuilt whenever an element reports
 * invalidation, after XML import, and after scaling or dragging. Each draw call rotates, scales
 * and translates a copy of that path into view space, using a static Scale shared by all instances
 * and last set by Draw. While IsScaling is true, path rebuilding and hotspot drawing use the drag
 * properties to show a preview. StateChanged fires when UpdateRequired changes, and
 * ViewInvalidated fires after an element invalidates the path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml;

using EVRALIX.Serialization;
using EVRALIX.Draw;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Overlays.VectorElements;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays
{
    public sealed class OverlayVector : IXmlReader, IXmlReaderPostProcessing
    {

        /// <summary>
        /// Raised through RaiseInvalidated, which element_Invalidated calls after it rebuilds the
        /// path, so listeners can repaint.
        /// </summary>
        public event EventHandler ViewInvalidated;

        private void OnInvalidated(EventArgs e)
        {
            ViewInvalidated?.Invoke(this, e);
        }

        /// <summary>
        /// Raised only when UpdateRequired actually changes value, not on every assignment.
        /// </summary>
        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            StateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Passed to CheckChild as the label for the VectorElement child node during import.
        /// </summary>
        internal readonly string Error_VectorElement = "VectorElement";

        /// <summary>
        /// Static, so all overlays share it: Draw stores the layout scale here, and GetRotatedPath,
        /// DrawTransformed and the other draw helpers read it. Their output therefore depends on
        /// the most recent Draw call of any instance.
        /// </summary>
        public static Scale scale = Scale.Empty;

        #region variables

        private bool isClosed;
        private bool isOutlined;
        private Color outlineColor;
        private float outlineWidth;
        private DashStyle outlineLineType;
        private bool updateRequired;
        private List<AbstractVectorElement> vectorElements;
        private GraphicsPath path;
        /// <summary>
        /// True means path no longer matches the elements; Draw then calls UpdatePath before using
        /// the path.
        /// </summary>
        private bool invalidPath;

        #region general paths

        public List<AbstractVectorElement> VectorElements { get { return vectorElements; } }

        public GraphicsPath Path { get { return path; } }


        public bool IsClosed { get { return isClosed; } }


        #endregion

        #region outline properties

        public bool IsOutlined
        {
            get { return isOutlined; }
            // Like the other outline setters, this sets UpdateRequired only when the value really
            // changes, so assigning the same value raises no StateChanged.
            set { if (isOutlined != value) { isOutlined = value; UpdateRequired = true; } }
        }

        /// <summary>
        /// default: Color.White
        /// </summary>
        public Color OutlineColor
        {
            get { return outlineColor; }
            set { if (outlineColor != value) { outlineColor = value; UpdateRequired = true; } }
        }

        public float OutlineWidth
        {
            get { return outlineWidth; }
            set { if (outlineWidth != value) { outlineWidth = value; UpdateRequired = true; } }
        }

        public DashStyle OutlineLineType
        {
            get { return outlineLineType; }
            set { if (outlineLineType != value) { outlineLineType = value; UpdateRequired = true; } }
        }

        #endregion

        #region rendering properties

        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Setting it to the value it already has does nothing, so StateChanged fires once per
            // transition.
            set { if (updateRequired != value) { updateRequired = value; OnUpdateStateChanged(EventArgs.Empty); } }
        }

        public void RefreshElements()
        {
            // Writes the field directly, so clearing the flag here raises no StateChanged, unlike
            // the property setter.
            updateRequired = false;
            for (int i = vectorElements.Count; --i >= 0;)
            {
                vectorElements[i].RequireUpdate();
            }
        }

        /// <summary>
        /// Gets the current editing element
        /// </summary>
        public AbstractVectorElement EditingElement
        {
            get
            {
                // Scans from the end, so when several elements are busy, the one latest in the
                // list wins; returns null if none is creating or editing.
                for (int i = vectorElements.Count; --i >= 0;)
                {
                    if (vectorElements[i].IsCreating || vectorElements[i].IsEditing)
                    {
                        return vectorElements[i];
                    }
                }
                return null;
            }
        }

        public OverlayVector Clone()
        {
            // The constructor's InitializeState gives the clone an empty path and invalidPath set
            // to true.
            OverlayVector clone = new OverlayVector();
            //Basic
            clone.outlineWidth = outlineWidth;
            clone.isOutlined = IsOutlined;
            clone.outlineLineType = outlineLineType;
            clone.outlineColor = outlineColor;
            clone.isClosed = IsClosed;
            //VectorElements
            foreach (AbstractVectorElement element in this.vectorElements)
            {
                // Passing false keeps the clone's UpdateRequired untouched; the clone still
                // subscribes to each copied element's events.
                clone.AddElement(element.Clone(), false); //hinzufügen
            }
            //Path (not updated through adding element!)
            if (path != null)
            {
                // AddElement does not rebuild the path, so the source path is copied to keep the
                // clone drawable without a rebuild; invalidPath stays true, so the clone's first
                // Draw rebuilds it anyway.
                clone.path = path.Clone() as GraphicsPath;
            }
            return clone;
        }
        #endregion

        #endregion


        #region methods

        public OverlayVector()
        {
            InitializeState();
        }

        /// <summary>
        /// Resets every setting to its default and replaces the element list and path with new
        /// empty ones; elements already in the old list keep their event subscriptions.
        /// </summary>
        public void InitializeState()
        {
            vectorElements = new List<AbstractVectorElement>();
            outlineWidth = 16F;
            invalidPath = true;
            outlineLineType = DashStyle.Solid;
            isOutlined = false;
            outlineColor = Color.White;
            path = new GraphicsPath();
            isClosed = true;
        }

        /// <summary>
        /// Indicates if an element is currently beeing edited
        /// </summary>
        public bool IsEditing
        {
            get
            {
                for (int i = vectorElements.Count; --i >= 0;)
                {
                    if (vectorElements[i].IsEditing)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Indicates if an element is currently beeing created
        /// </summary>
        public bool IsCreating
        {
            get
            {
                for (int i = vectorElements.Count; --i >= 0;)
                {
                    if (vectorElements[i].IsCreating)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Indicates if any element is currently beeing edited or created
        /// </summary>
        public bool IsEditingOrCreating
        {
            get
            {
                // Equivalent to IsEditing || IsCreating, but needs only one pass over the list.
                foreach (AbstractVectorElement element in vectorElements)
                {
                    if (element.IsEditing)
                    {
                        return true;
                    }
                    if (element.IsCreating)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// draws all the elements
        /// </summary>
        /// <param name="layout"></param>
        public void EnsureVisible(ImageViewLayout layout) => Draw(layout);

        /// <summary>
        /// Steps run in a fixed order: rebuild the path if needed, store the layout scale, fill
        /// hotspots, fill and outline the merged path, then mark polygon vertices. Because scale is
        /// stored before GetRotatedPath runs, that call uses this layout's scale.
        /// </summary>
        public void Draw(ImageViewLayout layout)
        {
            if (invalidPath)
            {
                UpdatePath();
            }
            scale = layout.Scale;

            Graphics graphics = layout.Graphics;
            foreach (AbstractVectorElement element in vectorElements)
            {
                if (element is OverlayHotspot)
                {
                    OverlayHotspot hotspot = element as OverlayHotspot;
                    // Hotspots whose width and height are both nonzero are skipped here; only
                    // those with a zero width or height get a fill.
                    if (hotspot.Size.Width != 0F && hotspot.Size.Height != 0F)
                    {
                        continue;
                    }
                    // While scaling, the hotspot fill is drawn with the live drag parameters, so
                    // it follows the preview.
                    if (IsScaling)
                    {
                        hotspot.DrawTransformedHotspotFill(graphics, layout, layout.FillColor,
                            ScalePoint, XScale, YScale, xdrag, ydrag);
                    }
                    else
                    {
                        hotspot.DrawHotspotFill(graphics, layout, layout.FillColor);
                    }
                }
            }

            //Are there any drawable elements?
            if (path == null)
            {
                return;
            }
            // An overlay with no elements, or whose elements added no points, draws only the
            // hotspot fills above.
            if (path.PointCount == 0)
            {
                //nothing to draw
                return;
            }
            using (GraphicsPath transformedPath = GetRotatedPath(path, layout.Rotation, layout.ViewPosition))
            {
                // layout.Transparency becomes the alpha channel of the fill color, so it must be
                // in 0-255 or FromArgb throws.
                using (Brush fillBrush = new SolidBrush(Color.FromArgb(layout.Transparency, layout.FillColor)))
                {
                    graphics.FillPath(fillBrush, transformedPath);
                }

                // The outline is drawn if the overlay asks for it, the layout forces outlines, or
                // any element is being edited.
                if (this.IsOutlined || layout.DrawOutline || IsEditing)
                {

                    using (Pen outlinePen = new Pen(OutlineColor, OutlineWidth))
                    {
                        outlinePen.DashStyle = this.OutlineLineType;
                        graphics.DrawPath(outlinePen, transformedPath);
                    }
                }
            }
            foreach (AbstractVectorElement element in vectorElements)
            {
                if (element is OverlayPolygon)
                {
                    OverlayPolygon polygon = element as OverlayPolygon;
                    if (polygon.IsEditing)
                    {
                        // While a polygon is edited, every vertex gets a 4x4 red dot whose
                        // top-left corner is 2 pixels up and left of the truncated point.
                        foreach (PointF point in polygon.Points)
                        {
                            Rectangle highlight = new Rectangle(
                                (int)point.X - 2,
                                (int)point.Y - 2,
                                4,
                                4);
                            graphics.FillEllipse(Brushes.Red, highlight);
                        }
                    }
                    if (element.IsCreating)
                    {
                        // While a polygon is being created, only its last point, the one just
                        // placed, is marked.
                        PointF point = polygon.Points[polygon.Points.Count - 1];
                        Rectangle highlight = new Rectangle(
                            (int)point.X - 2,
                            (int)point.Y - 2,
                            4,
                            4);
                        graphics.FillEllipse(Brushes.Red, highlight);
                    }
                }
            }
        }

        /// <summary>
        /// Rotates the path
        /// </summary>
        /// <param name="path"></param>
        /// <param name="rotation"></param>
        /// <param name="newPosition"></param>
        /// <returns></returns>
        public GraphicsPath GetRotatedPath(GraphicsPath path, Rotation rotation, Point newPosition)
        {
            // Works on a clone, so the caller's path is never changed; the caller must dispose the
            // returned path.
            GraphicsPath transformedPath = (GraphicsPath)path.Clone();
            Matrix transform = new Matrix();
            switch (rotation)
            {
                case Rotation.Rotate90:
                    // Rotation is prepended around the fixed point (400, 400); any Rotation value
                    // other than the three listed leaves the matrix unrotated.
                    transform.RotateAt(90F, new PointF(400, 400), MatrixOrder.Prepend);
                    break;
                case Rotation.Rotate180:
                    transform.RotateAt(180F, new PointF(400, 400), MatrixOrder.Prepend);
                    break;
                case Rotation.Rotate270:
                    transform.RotateAt(270F, new PointF(400, 400), MatrixOrder.Prepend);
                    break;
                default: /*do nothing*/ break;
            }
            // Appended after the rotation, so points are rotated first and then scaled by the
            // shared static scale.
            transform.Scale(scale.XScale, scale.YScale, MatrixOrder.Append);
            transformedPath.Transform(transform);
            // Translation runs as a second transform on the already rotated and scaled points, so
            // newPosition is a view offset and is not scaled. Example: with XScale 2, a point at
            // x=10 and newPosition.X=5 ends at 25.
            transform = new Matrix();
            transform.Translate(newPosition.X, newPosition.Y, MatrixOrder.Prepend);
            transformedPath.Transform(transform);
            return transformedPath;
        }

        /// <summary>
        /// Snaps to a path vertex. Vertices are checked from last to first against a 4x4 box, and
        /// the first hit overwrites oriPoint. Example: vertex (10.4, 20.6) rounds to (10, 21); its
        /// box spans x 8-11 and y 19-22, so a click at (9, 22) snaps to (10, 21).
        /// </summary>
        public bool HitTest(ref Point oriPoint, Rotation rotation, Point newPosition)
        {
            GraphicsPath transformedPath = GetRotatedPath(path, rotation, newPosition);
            for (int cnt = transformedPath.PointCount; --cnt >= 0;)
            {
                Point currentPoint = new Point((int)Math.Round(transformedPath.PathPoints[cnt].X), (int)Math.Round(transformedPath.PathPoints[cnt].Y));
                Rectangle temp = new Rectangle(currentPoint.X - 2, currentPoint.Y - 2, 4, 4);
                if (temp.Contains(oriPoint))
                {
                    oriPoint = currentPoint;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws the path and all elements 
        /// </summary>
        /// <param name="layout"></param>
        public void DrawTransformed(ImageViewLayout layout)
        {
            if (this.path == null)
            {
                return;
            }
            Graphics g = layout.Graphics;

            // Converts scroll and zoom into a view offset. Example: topLeft (100, 50), scroll
            // (-20, -10), zoom 2 gives newPosition (140, 70).
            Point scrollPosition = layout.ScrollPosition; //is negative top left corner
            Point topLeft = layout.TopLeft;

            double zoomFactor = layout.Zoom;

            Point newPosition = new Point(
                (int)Math.Round(topLeft.X - scrollPosition.X * zoomFactor),
                (int)Math.Round(topLeft.Y - scrollPosition.Y * zoomFactor));

            //draw path only when opening an overlay
            using (GraphicsPath transformedPath = GetRotatedPath(path, layout.Rotation, newPosition))
            {

                // Draws the merged path with a 16-pixel orange pen, then lets each element paint
                // itself at the same offset.
                using (Pen dotPen = new Pen(Color.Orange, 16F))
                {
                    g.DrawPath(dotPen, transformedPath);
                }
            }

            //draw the elements
            int i = vectorElements.Count;
            while (--i >= 0)
            {
                // Elements paint in reverse list order, so the first element in the list is drawn
                // last and lands on top.
                vectorElements[i].Paint(g, scale, newPosition, false);
            }
        }
        /// <summary>
        /// Use this for newly created/editted elements
        /// </summary>
        /// <param name="layout"></param>
        public void DrawPathOutline(ImageViewLayout layout)
        {
            if (this.path == null)
            {
                return;
            }
            Point scrollPosition = layout.ScrollPosition;
            double zoomFactor = layout.Zoom;

            Point topLeft = layout.TopLeft;

            Point newPosition = new Point(
                (int)Math.Round(topLeft.X - scrollPosition.X * zoomFactor),
                (int)Math.Round(topLeft.Y - scrollPosition.Y * zoomFactor));

            using (GraphicsPath transformedPath = GetRotatedPath(path, layout.Rotation, newPosition))
            {
                using (Pen dotPen = new Pen(Color.Orange, 1F))
                {
                    dotPen.DashStyle = DashStyle.Dot;
                    layout.Graphics.DrawPath(dotPen, transformedPath);
                }
            }
        }

        public void DrawHandle(Graphics g, PointF point)
        {
            // Builds a 2x2 box from the rounded point minus 1, so the handle is centered on the
            // pixel nearest the point.
            Rectangle tinyPoint = new Rectangle(
                (int)Math.Round(point.X) - 1,
                (int)Math.Round(point.Y) - 1,
                2, 2);

            g.FillEllipse(Brushes.Red, tinyPoint);
            g.DrawEllipse(Pens.White, tinyPoint);
        }

        /// <summary>
        /// Same offset math as DrawTransformed; traces the merged path with a 3-pixel dotted blue
        /// pen to show selection.
        /// </summary>
        public void DrawOutlineHighlight(ImageViewLayout layout)
        {
            if(this.path == null)
            {
                return;
            }

            Point scrollPosition = layout.ScrollPosition; //is negative top left corner
            Point topLeft = layout.TopLeft;

            double zoomFactor = layout.Zoom;

            Point newPosition = new Point(
                (int)Math.Round(topLeft.X - scrollPosition.X * zoomFactor),
                (int)Math.Round(topLeft.Y - scrollPosition.Y * zoomFactor));

            using (GraphicsPath transformedPath = GetRotatedPath(path, layout.Rotation, newPosition))
            {

                using (Pen selectedPen = new Pen(Color.Blue, 3F))
                {
                    selectedPen.DashStyle = DashStyle.Dot;
                    layout.Graphics.DrawPath(selectedPen, transformedPath);
                }
            }
        }

        /// <summary>
        /// Converts a view-space delta into element space by dividing by the scale, then moves
        /// every element. Example: x=10 with XScale 2 moves each element 5 units. The path is not
        /// rebuilt here; that waits for an element invalidation or the next UpdatePath.
        /// </summary>
        public void ScaleElements(float x, float y, Scale scale)
        {
            float deltaX = x / scale.XScale;
            float deltaY = y / scale.YScale;
            int i = vectorElements.Count;
            while (--i >= 0)
            {
                vectorElements[i].MoveBy(deltaX, deltaY);
            }
        }

        public void ResetElementControls(System.Windows.Forms.Control control)
        {
            int i = vectorElements.Count;
            while (--i >= 0)
            {
                // Only elements being edited set the cursor; the rest are skipped.
                if (vectorElements[i].IsEditing == false)
                {
                    continue;
                }
                vectorElements[i].SetCursorForControl(control);
            }
        }

        public override string ToString()
        {
            return "OverlayVector: Overlays: " + vectorElements.Count;
        }
        #region import export
        #region import
        /// <summary>
        /// Dispatches one child node by name. VectorElement children go to ImportVectorElement
        /// through CheckChild, and the other names set fields directly, without raising
        /// UpdateRequired. Unknown names return false so the reader can handle them.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "VectorElement")
            {
                reader.CheckChild(ImportVectorElement, NodeName, Error_VectorElement);
            }
            else if (NodeName == "IsClosed")
            {
                isClosed = reader.ReadBoolean(NodeName);
            }
            else if (NodeName == "IsOutlined")
            {
                isOutlined = reader.ReadBoolean(NodeName);
            }
            else if (NodeName == "OutlineColor")
            {
                outlineColor = reader.ReadColor(NodeName);
            }
            else if (NodeName == "OutlineWidth")
            {
                outlineWidth = reader.ReadSingle(NodeName);
            }
            else if (NodeName == "OutlineLineType")
            {
                // Enum.Parse throws if the stored text does not name a DashStyle member.
                outlineLineType = (DashStyle)Enum.Parse(typeof(DashStyle), reader.ReadString(NodeName));
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Import Delegate
        /// </summary>
        private bool ImportVectorElement(MlReader reader, string NodeName)
        {
            if (NodeName == "OverlayRectangle")
            {
                AddElement(new OverlayRectangle(reader, NodeName), false);
            }
            else if (NodeName == "OverlayEllipse")
            {
                AddElement(new OverlayEllipse(reader, NodeName), false);
            }
            else if (NodeName == "OverlayLine")
            {
                AddElement(reader.ReadClassData<OverlayLine>(NodeName), false);
            }
            else if (NodeName == "OverlayArc")
            {
                AddElement(new OverlayArc(reader, NodeName), false);
            }
            else if (NodeName == "OverlayCurve")
            {
                AddElement(reader.ReadClassData<OverlayCurve>(NodeName), false);
            }

            else if (NodeName == "OverlayCubicBezier")
            {
                AddElement(reader.ReadClassData<OverlayCubicBezier>(NodeName), false);
            }
            else if (NodeName == "OverlayPolygon")
            {
                AddElement(reader.ReadClassData<OverlayPolygon>(NodeName), false);
            }
            else if (NodeName == "OverlayHotspot")
            {
                AddElement(new OverlayHotspot(reader, NodeName), false);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Used for import and any new element added
        /// </summary>
        /// <param name="element"></param>
        public void AddElement(AbstractVectorElement element, bool autoAdjustBorders)
        {
            // Adding the same instance twice lists it and subscribes its handlers twice.
            this.vectorElements.Add(element);
            element.ElementInvalidated += this.element_Invalidated; 
            element.StateChanged += this.element_UpdateStateChanged;

            // Import and Clone pass false so that loading raises no StateChanged; interactive
            // additions pass true to flag that an update is needed.
            if (autoAdjustBorders)
            {
                UpdateRequired = true;
            }

        }

        /// <summary>
        /// Any element state change marks the whole overlay as needing an update.
        /// </summary>
        void element_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Removes an element
        /// </summary>
        /// <param name="element"></param>
        public void RemoveElement(AbstractVectorElement element)
        {
            // Unsubscribes only ElementInvalidated; the StateChanged handler added in AddElement
            // stays attached.
            element.ElementInvalidated -= this.element_Invalidated;

            this.vectorElements.Remove(element);
            UpdateRequired = true;
        }

        /// <summary>
        /// Update overlay borders if one of the elements has been changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void element_Invalidated(object sender, EventArgs e)
        {
            // The path is rebuilt before listeners are told, so a repaint triggered by
            // ViewInvalidated sees the new geometry.
            UpdatePath();
            RaiseInvalidated();
        }

        /// <summary>
        /// Sets invalidPath to true, so the next Draw calls UpdatePath before drawing.
        /// </summary>
        public void MarkPathValid()
        {
            invalidPath = true;
        }

        public void RaiseInvalidated()
        {
            OnInvalidated(EventArgs.Empty);
        }
        #endregion


        #region export

        /// <summary>
        /// Writes the elements first, then the overlay settings, all inside one VectorElements
        /// element. The node names match those Import accepts, so the output can be read back.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("VectorElements");

            //foreach VectorElement
            int count = vectorElements.Count;
            for (int i = 0; i < count; i++)
            {
                WriteVectorElement(writer, vectorElements[i]);
            }
            writer.WriteElementString("IsClosed", isClosed.ToString());
            writer.WriteElementString("IsOutlined", IsOutlined.ToString());
            writer.WriteElementString("OutlineColor", OutlineColor.GetColorName());
            writer.WriteElementString("OutlineWidth", OutlineWidth.ToString());
            writer.WriteElementString("OutlineLineType", OutlineLineType.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps each element in a VectorElement node, which Import routes to ImportVectorElement.
        /// </summary>
        public void WriteVectorElement(XmlWriter writer, AbstractVectorElement element)
        {
            writer.WriteStartElement("VectorElement");
            element.WriteXml(writer);
            writer.WriteEndElement();
        }

        #endregion
        #endregion

        /// <summary>
        /// Process must wait for reader to have read completely
        /// </summary>
        /// <param name="reader"></param>
        void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
        {
            // Runs after the whole overlay has been read, so the path is built once from the
            // complete element list rather than per element.
            this.UpdatePath();
        }

        /// <summary>
        /// Clears the path and appends each element in list order. In scaling mode elements add
        /// their drag-preview region; otherwise they add their plain outline. If isClosed, the last
        /// figure is closed, and the path is then marked valid.
        /// </summary>
        public void UpdatePath()
        {
            path.Reset();
            int count = vectorElements.Count;
            if (IsScaling)
            {
                for (int i = 0; i < count; i++)
                {
                    vectorElements[i].AppendRegion(path, ScalePoint, XScale, YScale, xdrag, ydrag);
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    vectorElements[i].AppendOutline(path);
                }
            }
            if (isClosed)
            {
                path.CloseFigure();
            }
            invalidPath = false;
        }

        /// <summary>
        /// Linear scan using ==, so an element counts only if that same instance is in the list.
        /// </summary>
        public bool Contains(AbstractVectorElement element)
        {
            for (int i = vectorElements.Count; --i >= 0;)
            {
                if (vectorElements[i] == element)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scales each element by the given factors, then rebuilds the path so drawing reflects the
        /// new geometry immediately.
        /// </summary>
        public void ScaleAll(float x, float y)
        {
            for (int i = vectorElements.Count; --i >= 0;)
            {
                vectorElements[i].Scale(x, y);
            }
            UpdatePath();
        }

        public void GroupDrag(PointF scalePoint, float xScale, float yScale, float xDrag, float yDrag)
        {
            // Scaling mode is cleared first, so the UpdatePath below builds plain outlines from
            // the elements' final geometry rather than the preview.
            IsScaling = false;
            for (int i = vectorElements.Count; --i >= 0;)
            {
                vectorElements[i].GroupDragScale(scalePoint, xScale, yScale, xDrag, yDrag);
            }
            UpdatePath();
        }

        /// <summary>
        /// Returns the first element in list order under mp. Hotspots are tested with their inverse
        /// view bounds; other elements build their outline, rotate it with the shared scale and no
        /// offset, and test whether mp falls inside. Returns null if nothing matches.
        /// </summary>
        internal AbstractVectorElement GetEditableElement(Point mp, ImageViewLayout layout)
        {
            foreach (AbstractVectorElement element in vectorElements)
            {
                if (element is OverlayHotspot)
                {
                    RectangleF bounds = ((OverlayHotspot)element).ComputeInverseViewBounds(layout);
                    if (bounds.Contains(mp))
                    {
                        return element;
                    }
                    continue;
                }
                using (GraphicsPath outline = new GraphicsPath())
                {
                    element.AppendOutline(outline);
                    using (GraphicsPath rotatedPath = GetRotatedPath(outline, layout.Rotation, new Point(0, 0)))
                    {
                        using (Region region = new Region(rotatedPath))
                        {
                            if (region.IsVisible(mp))
                            {
                                rotatedPath.Dispose();
                                return element;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Union of all element bounds. Example: (0,0,10,10) and (5,5,10,10) give (0,0,15,15). With
        /// no elements the extremes stay at their start values, and an empty RectangleF is
        /// returned.
        /// </summary>
        public RectangleF GetBounds()
        {
            float left = float.MaxValue;
            float right = float.MinValue;
            float top = float.MaxValue;
            float bottom = float.MinValue;
            foreach (AbstractVectorElement element in vectorElements)
            {
                RectangleF bounds = element.GetBounds();
                if (bounds.Left < left)
                {
                    left = bounds.Left;
                }
                if (bounds.Right > right)
                {
                    right = bounds.Right;
                }
                if (bounds.Top < top)
                {
                    top = bounds.Top;
                }
                if (bounds.Bottom > bottom)
                {
                    bottom = bounds.Bottom;
                }
            }
            if (left == float.MaxValue || right == float.MinValue || top == float.MaxValue || bottom == float.MinValue)
            {
                return default(RectangleF);
            }
            return new RectangleF(left, top, right - left, bottom - top);
        }
        #endregion

        #region Draging related exclarations

        /// <summary>
        /// The drag properties start at zero and false and are set by the caller. While IsScaling
        /// is true, UpdatePath and Draw pass ScalePoint, XScale, YScale, xdrag and ydrag to the
        /// elements to render the preview.
        /// </summary>
        public PointF ScalePoint
        {
            get;
            set;
        }

        /// <summary>
        /// GroupDrag sets this back to false, ending preview mode before the final path is built.
        /// </summary>
        public bool IsScaling
        {
            get;
            set;
        }

        public float XScale
        {
            get;
            set;
        }

        public float YScale
        {
            get;
            set;
        }

        public float xdrag
        {
            get;
            set;
        }

        public float ydrag
        {
            get;
            set;
        }

        #endregion Draging related exclarations
    }
}
