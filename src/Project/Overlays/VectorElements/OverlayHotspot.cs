using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

using EVRALIX.Draw;
using EVRALIX.Xml;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Overlays;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Overlays.VectorElements
{
    /// <summary>
    /// Element of an overlay used for hotspotting something
    /// on an image.
    /// </summary>
    sealed internal class OverlayHotspot : AbstractVectorElement, EVRALIX.Serialization.IDSISerializer
    {
        /// <summary>Half the side, in screen units, of a hotspot made by a single click.</summary>
        private const float DefaultHotspotDimension = 44F;

        /// <summary>Side of the marker drawn for a hotspot with no extent (centred by the 44 offset).</summary>
        private const float DefaultSpotRadius = 88F;

        /// <summary>
        /// This version number is written ahead of the hotspot data in the project file.
        /// </summary>
        const short FILEVER = 05;

        private PointF location;
        /// <summary>
        /// Location of the "center" of the hotspot
        /// in viewer coordinates (before scaling)
        /// </summary>
        public PointF Location 
        {
            get { return location; }
            set
            {
                // The update flag is raised only when the value actually changes. Assigning the
                // same location again is a no-op.
                if (location != value)
                {
                    location = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Spot is set only when the hotspot is first placed. Its setter raises no update flag.
        /// </summary>
        RectangleF spot;
        public RectangleF Spot
        {
            get { return spot; }
            set { spot = value; }
        }

        /// <summary>
        /// This public field bypasses the change tracking of Size. Writing to it directly does not
        /// set UpdateRequired.
        /// </summary>
        public SizeF Extent;
        /// <summary>
        /// Size of hotspot in viewer coordinates (before scaling)
        /// </summary>
        public SizeF Size 
        {
            get { return Extent; }
            set
            {
                if (Extent != value)
                {
                    Extent = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Default constructor; sets all fields to default values.
        /// </summary>
        public OverlayHotspot()
        {
            this.location = new PointF();
            this.Extent = new SizeF();
        }

        /// <summary>
        /// Constructor; sets location and size
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="size">Size</param>
        public OverlayHotspot(PointF location, SizeF size)
        {
            this.location = location;
            this.Extent = size;
        }

        /// <summary>
        /// Constructor; sets location and size
        /// </summary>
        /// <param name="location">Location</param>
        /// <param name="size">Size</param>
        public OverlayHotspot(Point location, Size size)
        {
            // Point and Size convert implicitly to their floating-point forms.
            this.location = location;
            this.Extent = size;
        }

        /// <summary>
        /// Constructor; sets location using x and y values.
        /// </summary>
        /// <param name="x">Specifies x-coordinate of location</param>
        /// <param name="y">Specifies y-coordinate of location</param>
        public OverlayHotspot(float x, float y)
        {
            this.location = new PointF(x, y);
            this.Extent = new SizeF();
        }

        /// <summary>
        /// Constructor; sets location using x and y values.
        /// </summary>
        /// <param name="x">Specifies x-coordinate of location</param>
        /// <param name="y">Specifies y-coordinate of location</param>
        public OverlayHotspot(int x, int y)
        {
            this.location = new PointF(x, y);
            this.Extent = new SizeF();
        }

        /// <summary>
        /// Constructor
        /// Takes XmlReader, with position set at location of element.
        /// </summary>
        /// <param name="xmlReader">XmlReader positioned at location of element.</param>
        public OverlayHotspot(MlReader xmlReader, string idPrefix)
        {
            // The XML form stores the location and size together as a single rectangle.
            // ExtendedDataImporter reads its data before the fields are assigned.
            RectangleF rect = xmlReader.ReadRectangleF("Rectangle");
            ExtendedDataImporter.Import(xmlReader, idPrefix);
            this.Extent = rect.Size;
            this.location = rect.Location;
        }

        public void Read(ProjectReader reader)
        {
            // The version number is read and then ignored. Only the location is restored, so the
            // size is not kept in the project file.
            reader.ReadInt16();
            location = reader.ReadPointF();
        }

        public int Write(ProjectWriter writer)
        {
            // The return value matches the two values written: the version and the location.
            writer.Write(FILEVER);
            writer.Write(location);
            return 2;
        }

        /// <summary>
        /// Writes the hotspot's rectangle as formatted XML element.
        /// </summary>
        /// <param name="xmlWriter">XmlWriter instance to write upon</param>
        public override void WriteXml(XmlWriter xmlWriter)
        {
            // The stored location is used as the rectangle's corner, mirroring the XML
            // constructor.
            RectangleF rect = new RectangleF(this.location, this.Extent);
            xmlWriter.WriteRectangleF(rect, "Rectangle");
        }

        /// <summary>
        /// Adds graph path representation of vector graphic in viewer coordinates
        /// to supplied GraphicsPath object.
        /// </summary>
        /// <param name="path">Path to add to</param>
        public override void AppendOutline(GraphicsPath path)
        {
            // make sure we can't get to a point where the size is invalid
            if (Extent.Width > 0 && Extent.Height > 0)
            {
                // Location is the centre, so the rectangle extends half the width and half the
                // height to each side of it.
                path.AddRectangle(new RectangleF(
                    location.X - (Extent.Width / 2),
                    location.Y - (Extent.Height / 2),
                    Extent.Width,
                    Extent.Height));
            }
        }

        /// <summary>
        /// Produces the outline as it would look mid-way through a group drag or scale, without
        /// changing the stored location or extent. The top-left corner, not the centre, is scaled
        /// about scalePoint and then shifted by the drag. For example, with corner (20,30),
        /// scalePoint (10,10), xscale 2 and dragx 5, the new x is 5 + 10 + (20 - 10) * 2 = 35.
        /// </summary>
        public override void AppendRegion(GraphicsPath graphicsPath, PointF scalePoint, float xscale, float yscale, float dragx, float dragy)
        {
            // An empty or inverted extent adds nothing to the path, matching AppendOutline.
            if (Extent.Width > 0 && Extent.Height > 0)
            {
                float x = location.X - (Extent.Width / 2);
                float y = location.Y - (Extent.Height / 2);
                float newx = dragx + scalePoint.X + (x - scalePoint.X) * xscale;
                float newy = dragy + scalePoint.Y + (y - scalePoint.Y) * yscale;

                graphicsPath.AddRectangle(new RectangleF(
                    newx,
                    newy,
                    Extent.Width * xscale,
                    Extent.Height * yscale));
            }
        }

        /// <summary>
        /// Returns string represention for element.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Location ({0},{1}) Size ({2},{3})", location.X, location.Y, Size.Width, Size.Height);
        }

        /// <summary>
        /// Used when creating overlays to modify the attributes of
        /// the element based upon a point on the element.
        /// </summary>
        /// <param name="p">Point reference (in viewer client coords)</param>
        /// <param name="shiftKeyPressed">Whether the shift key is held</param>
        /// <param name="scale">Current view scale</param>
        public override void HandleInput(Point p, bool shiftKeyPressed, Scale scale)
        {
            // Client coordinates are divided by the view scale so stored positions stay
            // independent of zoom.
            PointF unscaled = new PointF(p.X / scale.XScale, p.Y / scale.YScale);

            if (this.IsCreating)
            {
                // If this is the first time, initialize the default attributes...
                if (awaitingFirstPoint && !shiftKeyPressed)
                {
                    this.Location = unscaled;
                    // Spot covers DefaultHotspotDimension screen units on each side of the click,
                    // so its size in element units shrinks as the zoom grows.
                    float halfWidth = DefaultHotspotDimension / scale.XScale;
                    float halfHeight = DefaultHotspotDimension / scale.YScale;
                    spot = new RectangleF(Location.X - halfWidth, Location.Y - halfHeight, 2 * halfWidth, 2 * halfHeight);
                    awaitingFirstPoint = false;
                    CompleteEdit();
                }
            }
            else if (this.IsEditing)
            {
                // The first click of an edit only chooses the edit type from where the click
                // landed. Later input moves the hotspot only when that type is Move.
                if (awaitingFirstPoint)
                {
                    if (!shiftKeyPressed)
                    {
                        SetEditTypeByPoint(p, scale);
                        awaitingFirstPoint = false;
                    }
                }
                else if (this.EditType == EditType.Move)
                {
                    // The new location is assigned to the field, not through the setter, so this
                    // does not itself raise the update flag.
                    this.location = unscaled;
                }
            }
            // Every call repaints, even when no state changed.
            RaiseInvalidated();
        }

        /// <summary>
        /// Used when dragging a hotspot to modify the hotspot based upon a point on the element.
        /// </summary>
        /// <param name="dragX">Drag point x delta</param>
        /// <param name="dragY">Drag point y delta</param>
        public override void MoveBy(float dragX, float dragY)
        {
            // Both coordinates are changed together. Setting the flag in between has the same
            // effect as setting it after.
            location.X += dragX;
            UpdateRequired = true;
            location.Y += dragY;
        }

        /// <summary>
        /// Paints element to supplied graphics surface.
        /// </summary>
        /// <param name="graphicsObject">Requesting graphics control</param>
        public override void Paint(Graphics graphicsObject, Scale scale, Point viewPoint, bool hotspotsAreDismissible)
        {
            // Only the selection point at the centre is painted here. The gradient fill is drawn
            // by DrawHotspotFill.
            PaintSelectionPoint(graphicsObject, new PointF(location.X * scale.XScale + viewPoint.X, location.Y * scale.YScale + viewPoint.Y));
        }

        /// <summary>
        /// Determines, based upon a point supplied, which
        /// editing operation the user is requesting.
        /// </summary>
        /// <param name="p">Point, in client coordinates, to check</param>
        internal override void SetEditTypeByPoint(Point p, Scale scale)
        {
            // Only the centre point counts for choosing the edit type, so the hotspot can be moved
            // but has no resize handles.
            SetEditTypeForPointGroupByPoint(new PointF[] { location }, p, scale);
        }

        /// <summary>
        /// Returns bool value indicating if a point is within
        /// a nudge's region.
        /// </summary>
        /// <param name="p">Point in viewer client coordinates</param>
        /// <returns>Bool value of test result</returns>
        public override bool HitTest(Point p, Scale scale)
        {
            // Hit testing always uses the unrotated bounds, whatever rotation the view has.
            RectangleF checkRect = this.ComputeScaledBounds(scale, Rotation.Angle0);

            return CheckDragStateForRectangleByPoint(checkRect, p, scale);
        }

        /// <summary>
        /// This is deliberately empty. Size changes during a group operation go through
        /// GroupDragScale instead.
        /// </summary>
        internal override void Scale(float xscale, float yscale)
        {
        }

        internal override void GroupDragScale(PointF scalePoint, float xscale, float yscale, float dragx, float dragy)
        {
            float w;
            // The centre is scaled about scalePoint and then offset by the drag. For example,
            // location (20,30), scalePoint (10,10), scale 2 and drag (5,5) give (35,55).
            location = new PointF(dragx + scalePoint.X + (location.X - scalePoint.X) * xscale, dragy + scalePoint.Y + (location.Y - scalePoint.Y) * yscale);
            w = Extent.Width * xscale;
            // A negative scale mirrors the position but must not leave a negative width, so a
            // width made negative by a negative xscale is flipped back to positive.
            if (w < 0 && xscale < 0)
                w = -w;

            float h = Extent.Height * yscale;
            // The height is kept non-negative in the same way as the width.
            if (h < 0 && yscale < 0)
                h = -h;
            Extent = new SizeF(w, h);

            // Extent is assigned directly, bypassing the Size setter, so the update flag is raised
            // here explicitly.
            UpdateRequired = true;
        }

        /// <summary>
        /// Fills the hotspot area with a gradient based upon the supplied color.
        /// </summary>
        /// <param name="graphicsObject">Graphics surface to paint upon</param>
        /// <param name="layout">Layout values for view</param>
        /// <param name="color">Base color of the fill</param>
        public void DrawHotspotFill(Graphics graphicsObject, ImageViewLayout layout, Color color)
        {
            RectangleF spot = ComputeViewBounds(layout);

            // The brush and path are disposed in finally, so the GDI+ handles are released even
            // when painting throws.
            GraphicsPath path = null;
            PathGradientBrush brush = null;
            try
            {
                path = new GraphicsPath();
                path.AddRectangle(spot);
                brush = new PathGradientBrush(path);
                // The gradient centre sits 44 units in from the top-left corner, not at the
                // rectangle's middle. The centre is fully opaque and the edges use alpha 0x41,
                // both in the base color darkened by 30.
                brush.CenterPoint = new PointF(spot.X + 44, spot.Y + 44);
                brush.CenterColor = ColorsExtensions.WithAlpha(ColorsExtensions.Darken(color, 30), 255);
                brush.SurroundColors = new Color[] { ColorsExtensions.WithAlpha(ColorsExtensions.Darken(color, 30), 0x41) };
                graphicsObject.FillRectangle(brush, spot);
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
                if (path != null)
                    path.Dispose();
            }
        }

        /// <summary>
        /// Fills the hotspot area with a gradient based upon the supplied color,
        /// moved and scaled as during a group drag.
        /// </summary>
        /// <param name="graphicsObject">Graphics surface to paint upon</param>
        /// <param name="layout">Layout values for view</param>
        /// <param name="color">Base color of the fill</param>
        public void DrawTransformedHotspotFill(Graphics graphicsObject, ImageViewLayout layout, Color color, PointF scalePoint, float xscale, float yscale, float dragx, float dragy)
        {
            Scale scale = layout.Scale;
            float viewXScale = scale.XScale;
            float viewYScale = scale.YScale;
            float scaledPointX = scalePoint.X * viewXScale;
            float scaledPointY = scalePoint.Y * viewYScale;

            // The bounds are moved into origin-relative space before the drag and scale are
            // applied, then moved back. Scaling happens about the rectangle's centre, so half the
            // width and height is added before scaling and removed after. The width and height
            // themselves stay unscaled here.
            RectangleF spot = ComputeViewBounds(layout);
            spot.X = spot.X - layout.ViewPosition.X;
            spot.Y = spot.Y - layout.ViewPosition.Y;
            // dragx is in element coordinates, so it is multiplied by the view scale to match the
            // view-space rectangle.
            spot.X = dragx * viewXScale + scaledPointX + (spot.X + spot.Width / 2 - scaledPointX) * xscale - spot.Width / 2;
            spot.Y = dragy * viewYScale + scaledPointY + (spot.Y + spot.Height / 2 - scaledPointY) * yscale - spot.Height / 2;
            spot.X = spot.X + layout.ViewPosition.X;
            spot.Y = spot.Y + layout.ViewPosition.Y;

            GraphicsPath path = null;
            PathGradientBrush brush = null;

            try
            {
                path = new GraphicsPath();
                path.AddRectangle(spot);

                brush = new PathGradientBrush(path);
                brush.CenterPoint = new PointF(spot.X + 44, spot.Y + 44);
                brush.CenterColor = ColorsExtensions.WithAlpha(ColorsExtensions.Darken(color, 30), 255);
                brush.SurroundColors = new Color[] { ColorsExtensions.WithAlpha(ColorsExtensions.Darken(color, 30), 0x41) };
                graphicsObject.FillRectangle(brush, spot);
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
                if (path != null)
                    path.Dispose();
            }
        }


        /// <summary>
        /// Returns RectangleF showing the target area of
        /// render, based upon specified ImageViewLayout
        /// details.  Used for paint methods and infield
        /// calculations with user interface component.
        /// </summary>
        /// <param name="layout">ImageViewLayout object sprecifying
        /// layout values for view</param>
        /// <returns>RectangleF structure representing target area</returns>
        public RectangleF ComputeViewBounds(ImageViewLayout layout)
        {
            // When the extent is empty the hotspot is drawn as a fixed marker: its size is
            // DefaultSpotRadius and it is pulled up and left by 44, whatever the zoom. A hotspot
            // with a real extent uses the scaled extent with no offset.
            RectangleF spot = new RectangleF();
            int spotOffset = 44;
            float spotSize = DefaultSpotRadius;
            float width = 0;
            float height = 0;

            if (Extent.Width > 0 && Extent.Height > 0)
            {
                height = Extent.Height;
                width = Extent.Width;
                spotSize = 0;
                spotOffset = 0;
            }

            // Rotated views swap width with height and negate coordinates so the rectangle follows
            // the rotated image. For example, with Location (100,50), Extent (20,10), scale 2 and
            // view position (0,0), the unrotated result is (180,90,40,20). Rotated 90 degrees
            // clockwise, it is (-110,180,20,40).
            switch (layout.Rotation)
            {
                case Rotation.Clockwise90:
                    spot = new RectangleF(
                        layout.ViewPosition.X + (-Location.Y - height / 2) * layout.Scale.XScale - spotOffset,
                        layout.ViewPosition.Y + (Location.X - width / 2) * layout.Scale.YScale - spotOffset,
                        spotSize + height * layout.Scale.XScale,
                        spotSize + width * layout.Scale.YScale);
                    break;
                case Rotation.Clockwise180:
                    spot = new RectangleF(
                        layout.ViewPosition.X + (-Location.X - width / 2) * layout.Scale.XScale - spotOffset,
                        layout.ViewPosition.Y + (-Location.Y - height / 2) * layout.Scale.YScale - spotOffset,
                        spotSize + width * layout.Scale.XScale,
                        spotSize + height * layout.Scale.YScale);
                    break;
                case Rotation.Clockwise270:
                    spot = new RectangleF(
                        layout.ViewPosition.X + (Location.Y - height / 2) * layout.Scale.XScale - spotOffset,
                        layout.ViewPosition.Y + (-Location.X - width / 2) * layout.Scale.YScale - spotOffset,
                        spotSize + height * layout.Scale.XScale,
                        spotSize + width * layout.Scale.YScale);
                    break;
                default:
                    spot = new RectangleF(
                        layout.ViewPosition.X + (Location.X - width / 2) * layout.Scale.XScale - spotOffset,
                        layout.ViewPosition.Y + (Location.Y - height / 2) * layout.Scale.YScale - spotOffset,
                        spotSize + width * layout.Scale.XScale,
                        spotSize + height * layout.Scale.YScale);
                    break;
            }

            return spot;
        }

        /// <summary>
        /// Returns RectangleF showing the target area of
        /// render relative to the view origin, based upon
        /// the scale and rotation of the specified ImageViewLayout.
        /// </summary>
        /// <param name="layout">ImageViewLayout object sprecifying
        /// layout values for view</param>
        /// <returns>RectangleF structure representing target area</returns>
        public RectangleF ComputeInverseViewBounds(ImageViewLayout layout)
        {
            // This uses the same formulas as ComputeViewBounds but without adding
            // layout.ViewPosition, so the result is relative to the view origin. Keep the two
            // methods in step when changing either.
            float spotOffset = 44;
            float spotSize = DefaultSpotRadius;
            float width = 0;
            float height = 0;

            if (Extent.Width > 0 && Extent.Height > 0)
            {
                width = Extent.Width;
                height = Extent.Height;
                spotSize = 0;
                spotOffset = 0;
            }

            switch (layout.Rotation)
            {
                case Rotation.Clockwise90:
                    return new RectangleF(
                        (-Location.Y - height / 2) * layout.Scale.XScale - spotOffset,
                        (Location.X - width / 2) * layout.Scale.YScale - spotOffset,
                        spotSize + height * layout.Scale.XScale,
                        spotSize + width * layout.Scale.YScale);
                case Rotation.Clockwise180:
                    return new RectangleF(
                        (-Location.X - width / 2) * layout.Scale.XScale - spotOffset,
                        (-Location.Y - height / 2) * layout.Scale.YScale - spotOffset,
                        spotSize + width * layout.Scale.XScale,
                        spotSize + height * layout.Scale.YScale);
                case Rotation.Clockwise270:
                    return new RectangleF(
                        (Location.Y - height / 2) * layout.Scale.XScale - spotOffset,
                        (-Location.X - width / 2) * layout.Scale.YScale - spotOffset,
                        spotSize + height * layout.Scale.XScale,
                        spotSize + width * layout.Scale.YScale);
                default:
                    return new RectangleF(
                        (Location.X - width / 2) * layout.Scale.XScale - spotOffset,
                        (Location.Y - height / 2) * layout.Scale.YScale - spotOffset,
                        spotSize + width * layout.Scale.XScale,
                        spotSize + height * layout.Scale.YScale);
            }
        }

        /// <summary>
        /// Returns RectangleF showing the target area of
        /// render, based upon specified scale and rotation.
        /// </summary>
        /// <param name="scale">Scale of the view</param>
        /// <param name="rotation">Rotation of the view</param>
        /// <returns>RectangleF structure representing target area</returns>
        public RectangleF ComputeScaledBounds(Scale scale, Rotation rotation)
        {
            // Here x is the same 44-unit marker offset used in the other bound calculations, not a
            // coordinate.
            float x = 44;
            float spotSize = DefaultSpotRadius;
            float width = 0;
            float height = 0;
            if (Extent.Width > 0 &&
                Extent.Height > 0)
            {
                width = Extent.Width;
                height = Extent.Height;
                spotSize = 0;
                x = 0;
            }
            switch (rotation)
            {
                case Rotation.Clockwise90:
                    return new RectangleF((-Location.Y - height / 2) * scale.XScale - x, (Location.X - width / 2) * scale.YScale - x, spotSize + height * scale.XScale, spotSize + width * scale.YScale);
                case Rotation.Clockwise180:
                    return new RectangleF((-Location.X - width / 2) * scale.XScale - x, (-Location.Y - height / 2) * scale.YScale - x, spotSize + width * scale.XScale, spotSize + height * scale.YScale);
                case Rotation.Clockwise270:
                    return new RectangleF((Location.Y - height / 2) * scale.XScale - x, (-Location.X - width / 2) * scale.YScale - x, spotSize + height * scale.XScale, spotSize + width * scale.YScale);
                default:
                    return new RectangleF((Location.X - width / 2) * scale.XScale - x, (Location.Y - height / 2) * scale.YScale - x, spotSize + width * scale.XScale, spotSize + height * scale.YScale);
            }
        }

        /// <summary>
        /// Returns clone of this AbstractVectorElement.
        /// </summary>
        /// <returns>Clone</returns>
        public override AbstractVectorElement Clone()
        {
            // The clone copies only the location and extent. The edit state and any other element
            // data are not copied.
            return new OverlayHotspot(location, Extent);
        }

        public override RectangleF GetBounds()
        {
            // Unlike AppendOutline, this treats location as the top-left corner, not the centre.
            return new RectangleF(location, Extent);
        }
    }
}
