/*
 * Displays a PDF one page at a time through the base image view, keeping a 1-based current page, a
 * rotation per page and a cache of page bitmaps rendered at OptimalResolution. Changing
 * CurrentPage or OptimalResolution calls LoadImage and then raises the matching event.
 * GetImageByType opens the file, renders the current page if it is not cached, and stores it in
 * Pages, which is indexed by page minus one. Changing the resolution clears the cache, and Dispose
 * releases the cached bitmaps.
 */
using System;
using System.Collections.Generic;
using O2S.Components.PDFRender4NET;
using System.Drawing;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Layout
{
    class PDFViewLayout : ImageViewLayout, IMultipage
    {
        /// <summary>
        /// Private delegates that back the CurrentPageChanged2 and ResolutionChangedEvent
        /// accessors.
        /// </summary>
        private EventHandler CurrentPageChanged, ResolutionChanged;
        /// <summary>
        /// Indexed by the 1-based page number, so slot 0 is unused; for example, 3 pages give 4
        /// entries, and pages 1 to 3 use indices 1 to 3.
        /// </summary>
        private List<Rotation> Rotations;
        private int currentPage;
        /// <summary>
        /// Passed to GetPageImage as the render resolution; InitializePDFView sets it to 132.
        /// </summary>
        private int _optimalResolution;

        public event EventHandler PageCountChanged;

        public event EventHandler CurrentPageChanged2
        {
            add { CurrentPageChanged += value; }
            remove { CurrentPageChanged -= value; }
        }

        protected void OnCurrentPageChanged(EventArgs e)
        {
            if (CurrentPageChanged != null)
                CurrentPageChanged(this, e);
        }

        public event EventHandler ResolutionChangedEvent
        {
            add { ResolutionChanged += value; }
            remove { ResolutionChanged -= value; }
        }

        protected void OnResolutionChangedChanged(EventArgs e)
        {
            if (ResolutionChanged != null)
                ResolutionChanged(this, e);
        }

        public int CurrentPage
        {
            get { return this.currentPage; }
            set
            {
                int oldValue = this.currentPage;
                int newValue = value;

                // Assigning the same page does nothing: no view switch, no reload and no event.
                if (oldValue != newValue)
                {
                    this.currentPage = value;

                    // Every view on the new page is assigned to view in turn. The loop stops at
                    // the first one whose View equals View.View and clears the selection; without
                    // such a match, view ends as the last view found on that page.
                    if (view != null && view.Overlay != null && view.Overlay.Page != currentPage)
                        if (Diagnostic != null)
                            foreach (ViewDetails dv in Diagnostic.AllViews)
                            {
                                if (dv.Page != currentPage)
                                    continue;

                                view = dv;

                                if (dv.View != View.View)
                                    continue;

                                Selectable = null;
                                Selected = null;
                                break;
                            }

                    // Runs after currentPage and view are updated, so the image is loaded for the
                    // new page before subscribers are notified.
                    this.LoadImage();
                    this.OnCurrentPageChanged(EventArgs.Empty);
                }
            }
        }
        public override Image Image
        {
            get
            {
                // Loads lazily on first read, so a caller never gets null just because nothing has
                // been loaded yet.
                if (image == null)
                    LoadImage();

                return this.image;
            }
            set
            {
                Image oldImage = this.image, newValue = value;
                if (oldImage != newValue)
                {
                    this.image = value;

                    //We do not need the old image anymore
                    if (scaledImage != null)
                        try
                        {
                            scaledImage.Dispose();
                            scaledImage = null;
                        }
                        catch { }

                    // Raised only when a different image instance is assigned.
                    this.OnViewChanged(EventArgs.Empty);
                }
            }
        }
        public int OptimalResolution
        {
            get { return this._optimalResolution; }
            set
            {
                // The early return keeps the cache when the resolution has not changed.
                if (this._optimalResolution == value)
                    return;
                this._optimalResolution = value;

                // Cached bitmaps were rendered at the old resolution, so they are disposed; a null
                // Pages makes GetImageByType allocate a fresh array.
                if (this.Pages != null)
                {
                    foreach (Image img in this.Pages)
                        if (img != null)
                        {
                            img.Dispose();
                        }

                    this.Pages = null;
                }

                LoadImage();
                this.OnResolutionChangedChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Taken from ImageView, not from the length of Pages.
        /// </summary>
        public int PageCount { get { return ImageView.PageCount; } }

        public PDFViewLayout(ProjectData project, EVRALIX.Workbench.WorkbenchDiagnostic diag, EVRALIX.Workbench.Session.WorkbenchSession session, ViewDetails view, IViewCanvas canvas, EVRALIX.Project.Design.DesignViewMode mode)
            : base(project, diag, session, view, canvas, mode)
        {
            // Assigns the field directly, bypassing the setter, so no view switch, load or event
            // happens during construction.
            this.currentPage = view.Page;
            this.InitializePDFView();
        }
        public PDFViewLayout(ProjectData project, EVRALIX.Workbench.WorkbenchDiagnostic diag, EVRALIX.Workbench.Session.WorkbenchSession session, ViewDetails view, Size screenSizeAwarness, EVRALIX.Project.Design.DesignViewMode mode)
            : base(project, diag, session, view, screenSizeAwarness, mode)
        {
            this.currentPage = view.Page;
            this.InitializePDFView();
        }

        /// <summary>
        /// Empty, so a call through the virtual method does nothing; the base version is called
        /// explicitly at the end of InitializePDFView, after the page and resolution are set.
        /// </summary>
        protected override void InitializeImageView()
        {
        }

        private void InitializePDFView()
        {
            this._optimalResolution = 132;

            int idx = 0;
            // Sized PageCount + 1 so that index PageCount is valid for 1-based pages.
            this.Rotations = new List<Rotation>(PageCount + 1);

            for (idx = 0; idx <= PageCount; idx++)
                this.Rotations.Add(Rotation.Rotate0);

            //The PDFView class uses a 1-base indexing
            base.InitializeImageView();
            PageCountChanged?.Invoke(this, EventArgs.Empty);
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Cached bitmaps are released only on an explicit dispose, not from a finalizer path.
            if (!disposing)
                return;

            if (Pages != null)
            {
                var PageImages = Pages;
                int idx;
                Image i;
                for (idx = 0; idx < PageImages.Length; idx++)
                {
                    i = PageImages[idx];
                    if (i != null)
                        i.Dispose();
                }
            }

            this.Pages = null;
        }


        /// <summary>
        /// One slot per PDF page, at index page minus one; a slot stays null until that page is
        /// rendered.
        /// </summary>
        public Image[] Pages { get; private set; }

        protected override Image GetImageByType(string filename)
        {
            Image returnImage = null;

            // Any earlier stream is released before the PDF is reopened from filename.
            if (imageStream != null)
            {
                imageStream.Dispose();
                imageStream = null;
            }

            // The file is opened on every call and closed in finally; only the rendered bitmaps
            // outlive the call.
            PDFFile pdfFile = O2S.Components.PDFRender4NET.PDFFile.Open(filename);
            try
            {
                // The cache is rebuilt when it is missing or its length no longer matches the
                // file's page count, and the old bitmaps are disposed first.
                if (this.Pages == null || this.Pages.Length != pdfFile.PageCount)
                {
                    if (this.Pages != null)
                    {
                        var PageImages = Pages;
                        int idx;
                        Image img;
                        for (idx = 0; idx < PageImages.Length; idx++)
                        {
                            img = PageImages[idx];
                            if (img != null)
                                img.Dispose();
                        }
                    }

                    //Reset the pages
                    this.Pages = new Image[pdfFile.PageCount];
                }

                // Converts the 1-based page to an array index: page 3 reads Pages[2]. An
                // out-of-range page throws, and the catch makes the method return null.
                returnImage = Pages[this.currentPage - 1];

                if (returnImage == null)
                {
                    // A page is rendered only on a cache miss, and GetPageImage takes a 0-based
                    // page index.
                    returnImage = pdfFile.GetPageImage(this.currentPage - 1, this.OptimalResolution);
                    using (Graphics g = Graphics.FromImage(returnImage))
                    {
                        g.FillRectangle(Brushes.Transparent, 0, 0, returnImage.Width - 1, returnImage.Height - 1);
                    }

                    this.Pages[this.currentPage - 1] = returnImage;
                }
            }
            catch { }
            finally
            {
                if (pdfFile != null) pdfFile.Dispose();
            }

            // Null if rendering failed, otherwise the cached or newly rendered bitmap.
            return returnImage;
        }
        public override Rotation Rotation
        {
            // A page outside 1 to Rotations.Count - 1 reads as Rotate0, and writes to such a page
            // are ignored.
            get { return (this.currentPage < this.Rotations.Count && this.currentPage > 0) ? this.Rotations[this.currentPage] : Rotation.Rotate0; }
            set { if (this.currentPage < this.Rotations.Count && this.currentPage > 0) this.Rotations[this.currentPage] = value; }
        }

        #region Public Methods
        public void NextPage()
        {
            // Stops at PageCount, so calling it on the last page does nothing.
            if (this.currentPage < PageCount)
                this.CurrentPage += 1;
        }
        public void PreviousPage()
        {
            // Stops at page 1, the first valid page.
            if (this.currentPage > 1)
                this.CurrentPage -= 1;
        }
        /// <summary>
        /// The page is assigned only for 1..PageCount, and true is returned then. Any other page
        /// leaves the current page as it is and returns false.
        /// </summary>
        public bool TryGoToPage(int page)
        {
            if (page >= 1 && page <= this.PageCount)
            {
                this.CurrentPage = page;

                if (page <= this.PageCount)
                    return true;
            }

            return false;
        }
        public void UpdateViewDetails(ViewDetails dv)
        {
            // The stored view is replaced only by details for the same View; any other dv, or a
            // null one, is ignored.
            if (dv != null && this.view != null && dv.View == this.view.View)
                this.view = dv;
        }
        public override Size GetImageSize(ProjectData project, string filename)
        {
            // Ignores both arguments and reports the size of the image already loaded, or
            // Size.Empty if nothing is loaded yet.
            if (image != null)
                return image.Size;
            return Size.Empty;
        }
        #endregion
    }
}
