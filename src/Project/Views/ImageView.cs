/*
 * An abstract base for project views backed by a file. Subclasses supply the filename, path
 * resolution, MIME type, page count, name, overlay references and cloning. The base class works
 * out the broad view type from the MIME type and raises ViewChangedEvent through OnViewChanged.
 * Dispose detaches every subscriber. Overlay drawing goes to the overlay held by the layout's
 * view.
 */
namespace EVRALIX.Project.Views
{
    using System;
    using System.Collections.Generic;
    using EVRALIX.Project.Design;
    using EVRALIX.Project.Layout;
    using EVRALIX.Project.Media;
    using EVRALIX.Project.Overlays;

    public abstract class ImageView : IProjectView
    {
        public event EventHandler ViewChangedEvent;

        public abstract OverlayReferenceList OverlayReferenceList
        {
            get;
        }

        public abstract string ResolvePath(string rootpath);
        public abstract string ViewFilename
        {
            set;
            get;
        }

        public abstract string ResolvedFilename
        {
            get;
        }

        public abstract string RootPath
        {
            get;
        }

        public abstract MimeType MimeType
        {
            set;
            get;
        }

        public abstract int PageCount
        {
            set;
            get;
        }

        public abstract string PDFPassword
        {
            get;
        }

        public abstract ProjectViewClassification ViewClassification
        {
            get;
            set;
        }

        public abstract string Name
        {
            get;
            set;
        }

        protected abstract IItemObject GetDesignObjectForReference(ItemReference reference, ProjectData design);

        public abstract IProjectView Clone();

        /// <summary>
        /// Worked out from MimeType on every read, nothing cached. All eight raster and vector
        /// formats map to Image, pdf to Pdf and html to Html. Anything else falls through to
        /// Unspecified, including values added to MimeType later; for example, MimeType.emf yields
        /// Image.
        /// </summary>
        public ProjectViewType ViewType
        {
            get
            {
                switch (this.MimeType)
                {
                    case MimeType.bmp:
                    case MimeType.exif:
                    case MimeType.gif:
                    case MimeType.jpg:
                    case MimeType.png:
                    case MimeType.tiff:
                    case MimeType.emf:
                    case MimeType.wmf:
                        return ProjectViewType.Image;

                    case MimeType.pdf:
                        return ProjectViewType.Pdf;

                    case MimeType.html:
                        return ProjectViewType.Html;

                    case MimeType.Unspecified:
                    default:
                        return ProjectViewType.Unspecified;
                }
            }
        }

        /// <summary>
        /// Passes this view as the sender. It does nothing when no handler is attached, and
        /// subclasses may override it.
        /// </summary>
        protected virtual void OnViewChanged(EventArgs e)
        {
            if (this.ViewChangedEvent != null)
            {
                this.ViewChangedEvent(this, e);
            }
        }

        public List<Rotation> Rotations
        {
            get;
            protected set;
        }

        public ImageView()
        {
        }

        /// <summary>
        /// The public half of the standard dispose pattern: it runs the managed cleanup, then skips
        /// finalization for this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.ViewChangedEvent != null)
                {
                    // GetInvocationList returns a snapshot array, so removing handlers inside the
                    // loop is allowed. Once the last one is removed the event is null, and this
                    // view no longer holds references to its subscribers.
                    foreach (EventHandler deldel in this.ViewChangedEvent.GetInvocationList())
                    {
                        this.ViewChangedEvent -= deldel;
                    }
                }
            }
        }

        /// <summary>
        /// A null layout is ignored silently. The overlay comes from the layout's view, not from
        /// this instance; this view's RootPath is passed to it together with the zoom and the page
        /// number.
        /// </summary>
        public void RenderOverlay(ImageViewLayout viewLayout, float zoom, float pageNumber)
        {
            if (viewLayout == null)
            {
                return;
            }

            Overlay overlay = viewLayout.View.Overlay;
            if (overlay != null)
            {
                overlay.DrawOverlay(viewLayout, this.RootPath, zoom, pageNumber);
            }
        }
    }
}
