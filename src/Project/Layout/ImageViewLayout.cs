/*
 * Turns an image view's file into a drawable image, renders the visible part of it into a view
 * control, and then draws the view's overlay and any selected associations on top. The image is
 * loaded lazily through the Image property or eagerly at initialization, and the rotation is
 * applied right after loading. Redraw copies the visible source region into a cached bitmap,
 * rebuilt only when the region, the destination or the grayscale flag changes. Rotation, image
 * replacement and disposal drop that cache so the next Redraw rebuilds it. The backing memory
 * stream lives as long as the loaded image.
 */
namespace EVRALIX.Project.Layout
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using EVRALIX.Draw;
    using EVRALIX.Project.Media;
    using EVRALIX.Project.Overlays;
    using EVRALIX.Project.Viewers;
    using EVRALIX.Project.Views;

    /// <summary>
    /// Display layout for an ImageView, implementing rotation through IRotatable.
    /// </summary>
    public class ImageViewLayout : ViewLayout, IRotatable
    {
        /// <summary>
        /// Offsets passed to the most recent Redraw call; being static, they are shared by every
        /// instance and hold whichever layout drew last.
        /// </summary>
        public static float LastDrawX;
        public static float LastDrawY;

        protected Image image;
        /// <summary>
        /// Cached bitmap of the last visible region at destination size; a null value forces Redraw
        /// to rebuild it.
        /// </summary>
        protected Image scaledImage;
        protected int transparency;
        protected Color fillColor;
        protected bool drawOutline;
        protected bool isGrayscale;

        private Rotation rotation;
        
        /// <summary>
        /// Memory stream the current image was created from; GDI+ images built with
        /// Image.FromStream need their stream kept open while the image is in use.
        /// </summary>
        protected Stream imageStream;

        private ColorMatrix GrayScaleColorMatrix;
        /// <summary>
        /// Grayscale flag, source rectangle and destination rectangle used to build scaledImage,
        /// compared on each Redraw to decide whether the cache is stale.
        /// </summary>
        private bool lastGrayScale;        
        private RectangleF lastSource;
        private RectangleF lastDestination;

        #region Properties

        /// <summary>
        /// Specific type of object that this layout represents, as determined by playback type.
        /// </summary>
        public override ProjectViewType ViewType
        {
            get
            {
                // Maps the view's MIME type to a playback category; Unspecified and any unlisted
                // type fall through to the generic Image category.
                switch (ImageView.MimeType)
                {
                    case MimeType.bmp:
                    case MimeType.exif:
                    case MimeType.gif:
                    case MimeType.jpg:
                    case MimeType.png:
                    case MimeType.tiff:
                    case MimeType.emf:
                    case MimeType.wmf:
                        return ProjectViewType.WindowsImage;
                    case MimeType.pdf:
                        return ProjectViewType.PDF;
                    case MimeType.html:
                        return ProjectViewType.HyperText;
                    case MimeType.Unspecified:
                    default:
                        break;
                }
                return ProjectViewType.Image;
            }
        }

        /// <summary>
        /// The current image's transparency, from 0 to 255.
        /// </summary>
        public int Transparency
        {
            get 
            { 
                return this.transparency; 
            }
            set
            {
                // Keeps the fill color's alpha in step with the transparency, so 128 makes the
                // fill half transparent while its RGB stays the same.
                this.transparency = value;
                this.fillColor = Color.FromArgb(value, this.fillColor);
            }
        }

        /// <summary>
        /// The color to use when filling the background of the image, if transparency is set.
        /// </summary>
        public Color FillColor
        {
            get { return this.fillColor; }
            // The current transparency replaces the alpha of the assigned color, so the stored
            // color's alpha always equals Transparency.
            set { this.fillColor = Color.FromArgb(this.transparency, value); }
        }

        /// <summary>
        /// Indicates whether or not the image's border should be drawn.
        /// </summary>
        public bool DrawOutline
        {
            get { return this.drawOutline; }
            set { this.drawOutline = value; }
        }

        /// <summary>
        /// The image of the current view.
        /// </summary>
        public virtual Image Image
        {
            get 
            {
                // Lazy load: a null image triggers LoadImage, which itself assigns through the
                // setter below.
                if (this.image == null) this.LoadImage(); 
                return this.image; 
            }
            set
            {
                // Only a different instance replaces the image; the old image and the scaled cache
                // are disposed before the new one is stored, and listeners are told the view
                // changed.
                if (this.image != value)
                {
                    this.DisposeImage();
                    this.image = value;
                    OnViewChanged(EventArgs.Empty);
                }
            }
        }

        public override Scale Scale
        {
            get
            {
                // With an overlay, the scale is the displayed image size over the overlay's own
                // scale, times zoom; for example a width of 800, an overlay XScale of 400 and a
                // zoom of 1.5 give an X scale of 3.0.
                if (view.Overlay != null)
                {
                    Scale overlayScale = view.Overlay.OverlayScale;
                    Size ViewSz = ViewSize;

                    float xScale = (float)((ViewSz.Width / overlayScale.XScale) * zoom);
                    float yScale = (float)((ViewSz.Height / overlayScale.YScale) * zoom);

                    return new Scale(xScale, yScale);
                }
                return base.Scale;
            }
        }

        /// <summary>
        /// Indicates whether or not the image is displayed in grayscale.
        /// </summary>
        public bool IsGrayscale
        {
            get { return this.isGrayscale; }
            set { this.isGrayscale = value; this.OnViewChanged(EventArgs.Empty); }
        }

        #region Initialization

        protected ImageView ImageView
        {
            // Null when there is no view details object or its view is not an ImageView.
            get { return (view != null) ? view.View as ImageView : null; }
            set { if (view != null) view.View = value; }
        }

        #endregion

        /// <summary>
        /// Forwards any change of the underlying image view as a change of this layout.
        /// </summary>
        private void imageView_ViewChanged(object sender, EventArgs e)
        {
            this.OnViewChanged(EventArgs.Empty);
        }

        public ImageViewLayout(ProjectData project, EVRALIX.Workbench.WorkbenchDiagnostic diag, EVRALIX.Workbench.Session.WorkbenchSession session, ViewDetails viewDetails, IViewCanvas canvas, EVRALIX.Project.Design.DesignViewMode mode)
            : base(project, diag, session, canvas, mode)
        {
            // The view details must be assigned before InitializeImageView, which reads view.View.
            view = viewDetails;
            InitializeImageView();
        }

        public ImageViewLayout(ProjectData project, EVRALIX.Workbench.WorkbenchDiagnostic diag, EVRALIX.Workbench.Session.WorkbenchSession session, ViewDetails viewDetails, Size size, EVRALIX.Project.Design.DesignViewMode mode)
            : base(project, diag, session, size, mode)
        {
            view = viewDetails;
            InitializeImageView();
        }

        /// <summary>
        /// Link the layout to the image view and subscribe to changed events.
        /// </summary>
        protected virtual void InitializeImageView()
        {
            // Order matters here: the view must be linked before LoadImage reads its
            // ResolvedFilename, and the rotation must be reset first so the initial load applies
            // no turn.
            ImageView imageView = view.View as ImageView;
            this.ImageView = imageView;
            if (this.ImageView != null) { this.ImageView.ViewChangedEvent += new EventHandler(imageView_ViewChanged); }   // Subscribe to the ViewChangedEvent
            this.BackgroundColor = DefaultColors.ControlBackground;
            // 255 is fully opaque.
            this.transparency = 255;
            this.rotation = Rotation.Rotate0;
            this.LoadImage();
            this.Usages = new System.Collections.Generic.List<UsageStruct>(8);
        }

        #endregion

        /// <summary>
        /// Release the images and the image stream and unsubscribe from the view.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases base resources first, then unsubscribes so the view no longer calls into
            // this layout, then frees the images before closing the stream they were read from.
            base.Dispose(disposing);
            if (disposing)
            {
                if (this.ImageView != null) { this.ImageView.ViewChangedEvent -= new EventHandler(imageView_ViewChanged); } // Unsubscribe to the ViewChangedEvent
                this.DisposeImage();
                if (this.imageStream != null)
                {
                    this.imageStream.Close();
                    this.imageStream = null;
                }
                this.Usages.Clear();
            }
        }

        /// <summary>
        /// Dispose of the current and the scaled image.
        /// </summary>
        private void DisposeImage()
        {
            // Each image is released independently; its field is set to null only when Dispose
            // returns normally.
            if (this.image != null)
            {
                try
                {
                    this.image.Dispose();
                    this.image = null;
                }
                catch { }
            }
            if (this.scaledImage != null)
            {
                try
                {
                    this.scaledImage.Dispose();
                    this.scaledImage = null;
                }
                catch { }
            }
        }

        #region EVRALIX.Project.ViewerLayout Implemented Methods

        /// <summary>
        /// Load the image from the view's resolved filename and apply the current rotation.
        /// </summary>
        protected void LoadImage()
        {
            // GetImageByType runs before the setter, so the previous stream is closed before the
            // setter disposes the previous image.
            this.Image = this.GetImageByType(this.ImageView.ResolvedFilename);
            if (this.image != null)
            {
                // Re-applies the stored rotation to freshly loaded pixels, so a reload keeps the
                // turn made by earlier rotate calls; for example Rotate270 turns a 400x300 image
                // into 300x400.
                switch (this.Rotation)
                {
                    case Rotation.Rotate0:
                        break;
                    case Rotation.Rotate90:
                        this.image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    case Rotation.Rotate180:
                        this.image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        break;
                    case Rotation.Rotate270:
                        this.image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Return an image based on the type of file indicated by filename.
        /// </summary>
        /// <param name="filename">The filename of the file to get an image by type of.</param>
        /// <returns>An image.</returns>
        private static string Extension(string filename) => Path.GetExtension(filename).TrimStart('.');

        /// <summary>
        /// Only two file kinds produce an image: the EVRALIXExtensions.BIT extension, read
        /// directly, and "xml", whose text is stripped of whitespace and decoded from Base64.
        /// Extensions are compared in lower case, so "XML" also matches. Any other extension, or
        /// any failure, returns null with imageStream left null.
        /// </summary>
        protected virtual Image GetImageByType(string filename)
        {
            // The stream behind the previous image is closed before any new read.
            if (this.imageStream != null) this.imageStream.Close();
            this.imageStream = null;
            Stream fileStream = null;
            // Errors while opening or decoding are swallowed, leaving fileStream null and the
            // result null.
            try
            {
                if (Extension(filename).ToLower() == EVRALIXExtensions.BIT.ToLower())
                {
                    try { fileStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read); }
                    catch {}
                }
                else if (Extension(filename).ToLower() == "xml")
                {
                    try
                    {
                        fileStream = new MemoryStream(Convert.FromBase64String(StringHandler.StripWhitespace(File.ReadAllText(filename))));
                    }
                    catch { }
                }
            }
            catch 
            { 
            }

            Image result = null;
            if (fileStream != null)
            {
                try
                {
                    // The file's bytes are copied into a memory stream so the file handle can be
                    // closed at once while the image keeps a stream of its own; the MemoryStream
                    // wraps the same array that Read fills.
                    byte[] streamByte = new byte[fileStream.Length];
                    this.imageStream = new MemoryStream(streamByte);
                    fileStream.Read(streamByte, 0, (int)fileStream.Length);
                    result = Image.FromStream(this.imageStream);
                }
                catch
                {
                    // On a decode failure the half-built memory stream is closed and dropped, so
                    // no stream is kept without an image.
                    if (this.imageStream != null) 
                    {
                        try { this.imageStream.Close(); }
                        catch {}
                        this.imageStream = null;
                    }
                }
                finally
                { 
                    // The source file or decoded buffer is always closed, whether decoding
                    // succeeded or not.
                    if (fileStream != null) 
                    {
                        try { fileStream.Close(); }
                        catch {}
                        try { fileStream.Dispose(); }
                        catch {}
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Draw the current image to the graphics object specified.
        /// </summary>
        /// <param name="g">The graphics object to render to.</param>
        public override void Redraw(Graphics g, float x, float y, IEditingControl editingControl = null)
        {
            // Recorded before any early return, so the offsets are stored even when nothing is
            // drawn.
            LastDrawX = x;
            LastDrawY = y;
            g.Clear(this.BackgroundColor);
            // Reading Image may trigger a lazy load; no image, no control or an empty client area
            // leaves only the cleared background.
            if (this.Image == null) return;
            if (this.ViewControl == null || ViewControl.ClientSize == Size.Empty) return;
            try
            {
                double zoom = this.Zoom;
                Point scrollPosition = ScrollPosition;
                Size Size = AdjustedViewSize;
                Size bounds = ViewControl.ClientSize;
                Point topLeft = TopLeft;

                // Destination left edge: the margin less the zoomed scroll offset, clamped at
                // zero. The source left maps that edge back into image pixels; for example scroll
                // 40, TopLeft.X 10, Left 0 and zoom 2 give 40 - (10 - 0) / 2 = 35.
                float Left = (float)(ActualMargin.Left - (scrollPosition.X * zoom));
                if (Left < 0.0) { Left = 0.0f; }
                float sourceLeft = (float)(scrollPosition.X - ((topLeft.X - Left) / zoom));

                float Top = (float)(ActualMargin.Top - (scrollPosition.Y * zoom));
                if (Top < 0.0) { Top = 0.0F; }
                float sourceTop = (float)(scrollPosition.Y - ((topLeft.Y - Top) / zoom));

                PointF location = new PointF(Left, Top);
                PointF source = new PointF(sourceLeft, sourceTop);

                float sourceWidth;
                float destinationWidth;
                // When the zoomed view is wider than the client area, only the visible part is
                // copied: a client width of 600, Left 0 and zoom 2 copy 300 image pixels into 600
                // screen pixels. Otherwise the whole image width is stretched to the adjusted view
                // width.
                if (Size.Width > bounds.Width)
                {
                    sourceWidth = (float)((bounds.Width - Left) / zoom);
                    destinationWidth = bounds.Width - Left;
                }
                else
                {
                    sourceWidth = this.image.Width;
                    destinationWidth = Size.Width;
                }

                float sourceHeight;
                float destinationHeight;
                // Same rule as the width, applied vertically with Top and the client height.
                if (Size.Height > bounds.Height)
                {
                    sourceHeight = (float)((bounds.Height - Top) / zoom);
                    destinationHeight = bounds.Height - Top;
                }
                else
                {
                    sourceHeight = this.image.Height;
                    destinationHeight = Size.Height;
                }

                SizeF sourceSize = new SizeF(sourceWidth, sourceHeight);
                SizeF destinationSize = new SizeF(destinationWidth, destinationHeight);
                RectangleF Source = new RectangleF(source, sourceSize);
                RectangleF destination = new RectangleF(location, destinationSize);

                g.InterpolationMode = InterpolationMode.NearestNeighbor;

                // If our scaled image has to be replaced due to some operation
                if (this.scaledImage == null ||                       // No image cached
                    (Source != this.lastSource || destination != this.lastDestination) || // Location has changed
                    this.isGrayscale != this.lastGrayScale)                                // Grayscale change
                {
                    if (this.scaledImage != null)
                    {
                        this.scaledImage.Dispose();
                        this.scaledImage = null;
                    }
                    // The cache is sized to the destination, so the copy below does the scaling
                    // once and the final draw only places it.
                    this.scaledImage = new Bitmap((int)destination.Width, (int)destination.Height);
                    this.lastSource = Source;           // Save the last write region
                    this.lastDestination = destination; // Save where against the last scaled image it was
                    this.lastGrayScale = this.isGrayscale;                      // Save the status of grayscaling

                    // Write the 'actual' size into the resulting image
                    RectangleF newSource = new RectangleF(PointF.Empty, destinationSize);

                    using (Graphics newgr = Graphics.FromImage(this.scaledImage))
                    {
                        if (this.isGrayscale)
                        {
                            // If applying the color matrix throws, the region is copied without
                            // grayscale so the frame is still drawn.
                            try
                            {
                                Rectangle size = new Rectangle(0, 0, (int)destinationSize.Width, (int)destinationSize.Height);
                                ImageAttributes attr = new ImageAttributes();
                                try
                                {
                                    attr.SetColorMatrix(this.GrayScaleColorMatrix);
                                    newgr.DrawImage(this.Image, size, Source.X, Source.Y, Source.Width,
                                   Source.Height, GraphicsUnit.Pixel, attr);
                                }
                                finally
                                {
                                    if (attr != null) attr.Dispose();
                                }
                            }
                            catch
                            {
                                newgr.DrawImage(this.Image, newSource, Source, GraphicsUnit.Pixel);
                            }
                        }
                        else
                        {
                            newgr.DrawImage(this.Image, newSource, Source, GraphicsUnit.Pixel);
                        }
                    }
                }

                // The cached bitmap is drawn at the destination location without further scaling.
                if (this.scaledImage != null) g.DrawImage(this.scaledImage, destination.Location);
                
                #region Overlays

                // Render overlays
                this.Usages.Clear();

                this.Usages.Add(new UsageStruct(UsageType.None, 0));

                // Exposes the target Graphics to overlay and association drawing only for the span
                // of this block; it is reset to null afterwards.
                this.Graphics = g;
                
                string RootPath = this.ImageView.RootPath;
                // A PDF layout draws the overlay only when its current page matches the view's
                // page; any other layout draws it whenever one exists.
                if (this is PDFViewLayout)
                {
                    if ((this as PDFViewLayout).CurrentPage == this.View.Page)
                        if (this.View.Overlay != null) this.View.Overlay.DrawOverlay(this, RootPath, x, y);
                }
                else if (this.view.Overlay != null) 
                    this.View.Overlay.DrawOverlay(this, RootPath, x, y); 

                // With an editing control, a vector being edited is scrolled into view; otherwise
                // the selectable association paints its view labels and a different selected
                // association paints its views. Without one, the selectable association paints its
                // overlays and the selected one draws its reference elements.
                if (editingControl != null)
                {
                    if (editingControl.EditingVector != null) 
                        editingControl.EditingVector.EnsureVisible(this);
                    else
                    {
                        if (this.Selectable != null && this.Selectable is Association) ((Association)this.Selectable).PaintViewLabels(this);
                        if (this.Selected != null && this.Selected != this.Selectable && this.Selected is Association) ((Association)this.Selected).PaintViews(this);   
                    }
                }
                else
                {
                    if (this.Selectable != null && this.Selectable is Association) ((Association)this.Selectable).PaintOverlays(this);
                    if (this.Selected != null && this.Selected is Association) ((Association)this.Selected).DrawReferenceElements(this);
                }
                this.Graphics = null;

                #endregion
            }
            catch {}
        }

        #endregion

        #region Object Mutators (Rotate)

        /// <summary>
        /// Rotate the current image 90 degrees clockwise.
        /// </summary>
        public void RotateClockwise()
        {
            // Turns the pixels in place and drops the cache so the next Redraw rebuilds it from
            // the rotated image.
            if (this.image != null) this.image.RotateFlip(RotateFlipType.Rotate90FlipNone);
            if (this.scaledImage != null)
            {
                try
                {
                    this.scaledImage.Dispose();
                    this.scaledImage = null;
                }
                catch { }
            }
            // Steps Rotate0 to Rotate90 to Rotate180 to Rotate270 and wraps back to Rotate0; the
            // byte arithmetic relies on the four Rotation values being consecutive.
            this.Rotation = (this.Rotation == Rotation.Rotate270) ? 
                Rotation.Rotate0 : (Rotation)((byte)this.Rotation + 1);
            EVRALIX.Project.Overlays.Overlay imageOverlay = this.View.Overlay;
          
            if (imageOverlay != null)
            {
                // Overlay associations are reset because their positions were laid out against the
                // unrotated image.
                imageOverlay.ResetAssociations();
            }
            
            this.OnViewChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Rotate the current image 90 degrees counter-clockwise.
        /// </summary>
        public void RotateCounterclockwise()
        {
            // Mirror of RotateClockwise: a 270 degree turn, with the cache dropped so the next
            // Redraw rebuilds it.
            if (this.image != null) this.image.RotateFlip(RotateFlipType.Rotate270FlipNone);
            if (this.scaledImage != null)
            {
                try
                {
                    this.scaledImage.Dispose();
                    this.scaledImage = null;
                }
                catch { }
            }
            // Steps backwards through the four rotations, wrapping from Rotate0 to Rotate270.
            this.Rotation = (this.Rotation == Rotation.Rotate0) ? 
                Rotation.Rotate270 : (Rotation)((byte)this.Rotation - 1);
            EVRALIX.Project.Overlays.Overlay imageOverlay = this.View.Overlay;
            if (imageOverlay != null)
            {
                imageOverlay.ResetAssociations();
            }
            this.OnViewChanged(EventArgs.Empty);
        }

        #endregion

        #region Size

        public override Size ViewSize
        {
            // Reads the field rather than the property, so it never triggers a load; the size
            // reflects any rotation already applied and is empty when no image is loaded.
            get { return (this.image != null) ? this.image.Size : Size.Empty; }
        }

        public virtual Size GetImageSize(ProjectData objectID, string location)
        {
            // Both arguments are ignored; the result is the loaded image's size, or empty.
            return (this.image != null) ? this.image.Size : Size.Empty;
        }

        #endregion

        #region IRotation Implementation

        public override Rotation Rotation
        {
            get { return this.rotation; }
            // Only stores the value; the pixels are turned by the rotate methods and by LoadImage,
            // which applies the stored value on the next load.
            set { this.rotation = value; }
        }

        #endregion
    }
}
