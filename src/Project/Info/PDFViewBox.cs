/*
 * Shows, in a PDF page viewer, the file that a DescriptionSource resolves for a
 * WorkbenchDiagnostic, opened at the source's page, with Ctrl+C copy of selected text and a
 * stepwise text search. LoadDocument reads the page count with a separate PDF library, then
 * reaches DisplayCurrentPage either directly or through the CurrentPage setter, which loads the
 * file and scrolls to the page. FindText keeps its place in fields between calls, so repeating the
 * same text walks match by match and wraps once to the first page.
 */
using System;
using System.IO;
using System.Windows.Forms;
using O2S.Components.PDFView4NET;
using EVRALIX.Workbench;
using EVRALIX.Project.Views;
using System.ComponentModel;
using O2S.Components.PDFView4NET.Text;
using System.Drawing;
using EVRALIX.Project.Text;
using System.Windows.Forms.VisualStyles;
using EVRALIX.Utilities;

namespace EVRALIX.Project.Info
{
    internal class PDFViewBox : UserControl
    {
        /// <summary>
        /// Raised by every PageCount assignment, even one that does not change the value.
        /// </summary>
        public event EventHandler PageCountChanged;
        protected virtual void OnPageCountChanged(EventArgs e)
        {
            if (PageCountChanged != null)
                PageCountChanged(this, e);
        }

        double zoom = 1;
        public double Zoom
        {
            get { return zoom; }
            set
            {
                zoom = value;
                if (pageViewer != null)
                    pageViewer.Zoom = value;
            }
        }

        PDFZoomMode _pdfZoomMode;
        public PDFZoomMode ZoomMode
        {
            get { return _pdfZoomMode; }
            set
            {
                _pdfZoomMode = value;
                if (pageViewer != null)
                    pageViewer.ZoomMode = value;
            }
        }

        int _pageCount;
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                OnPageCountChanged(EventArgs.Empty);
            }
        }

        PDFPageView pageViewer;
        /// <summary>
        /// One-based; the viewer and the document take zero-based page indexes, which is why 1 is
        /// subtracted elsewhere.
        /// </summary>
        int currentPage = 1;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentPage
        {
            get { return currentPage; }
            set
            {
                // An unchanged value skips DisplayCurrentPage, so LoadDocument calls it itself
                // when the page already matches.
                if (currentPage == value)
                    return;
                currentPage = value;
                DisplayCurrentPage();
            }
        }

        DescriptionSource _source;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DescriptionSource Source
        {
            get { return _source; }
        }

        public bool IsReady()
        {
            return false;
        }

        WorkbenchDiagnostic _diagnostic;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkbenchDiagnostic Diagnostic
        {
            get { return _diagnostic; }
            set { _diagnostic = value; }
        }

        public bool IsLoaded()
        {
            return false;
        }

        public PDFViewBox()
        {
            // The viewer fills the control in text-selection mode with a continuous layout, and
            // its selection events keep the selection field current for Ctrl+C.
            pageViewer = new PDFPageView();
            pageViewer.HighlightFormFields = false;
            pageViewer.WorkMode = UserInteractiveWorkMode.TextSelection;
            pageViewer.ThumbnailsAvailable = false;
            pageViewer.Dock = DockStyle.Fill;
            pageViewer.PageLayout = PDFPageDisplayLayout.Continuous;
            pageViewer.KeyDown += new KeyEventHandler(PageViewer_KeyDown);
            pageViewer.AfterTextSelect += new EventHandler<AfterTextSelectEventArgs>(PageViewer_AfterTextSelect);
            pageViewer.TextSelectionCleared += new EventHandler<EventArgs>(PageViewer_TextSelectionCleared);
            pageViewer.ShowScrollbars = true;
            pageViewer.ShowToolbar = false;
            pageViewer.ShowProgress = true;
            Controls.Add(pageViewer);
        }

        private void PageViewer_KeyDown(object sender, KeyEventArgs e)
        {
            // Copies only while a selection is held; TextSelectionCleared sets it back to null.
            if (e.Control && e.KeyCode == Keys.C)
                if (selection != null)
                    CopierUtility.Copy(selection.SelectedText);
        }

        void PageViewer_TextSelectionCleared(object sender, EventArgs e)
        {
            selection = null;
        }

        PDFTextSelection selection;
        void PageViewer_AfterTextSelect(object sender, AfterTextSelectEventArgs e)
        {
            selection = e.TextSelection;
        }

        void DisplayCurrentPage()
        {
            // Until LoadDocument supplies a page count, a diagnostic and a source, setting
            // CurrentPage only stores the number.
            if (PageCount == 0)
                return;
            if (_diagnostic == null)
                return;
            if (_source == null)
                return;

            string content = _source.ResolveFilePath(_diagnostic);
            if (string.IsNullOrEmpty(content) || !File.Exists(content))
            {
                // An unresolved or missing file disables the control; a later successful display
                // enables it again.
                ControlFunctionality.SetEnabled(this, false);
                return;
            }

            if (pageViewer == null)
                return;

            if (pageViewer.Document != null)
            {
                // The same file is already open, so only the page changes.
                if (string.Equals(pageViewer.Document.FileName, content))
                {
                    pageViewer.Focus();
                }
                else
                    pageViewer.Document.LoadFile(content);
            }
            else
            {
                pageViewer.Document = new PDFDocument();
                pageViewer.Document.LoadFile(content);

                pageViewer.PageLayout = PDFPageDisplayLayout.Continuous;
            }

            // Every branch goes to the requested page; GoToPageNumber takes a zero-based index.
            pageViewer.GoToPageNumber(CurrentPage - 1);

            ControlFunctionality.SetEnabled(this, true);

            Refresh();
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);

            if (pageViewer != null)
                pageViewer.Size = ClientSize;
        }

        public void Initialize(WorkbenchDiagnostic diagnostic, DescriptionSource source) => LoadDocument(diagnostic, source);

        public void Search(string searchText) => FindText(searchText);

        /// <summary>Forgets the last search, so the next one starts again from the current page.</summary>
        public void ClearMatches()
        {
            currentSearchText = null;
            currentSearchPosition = -1;
            foundText = false;
        }

        public void ReleaseViewer()
        {
            if (pageViewer != null)
                pageViewer.Focus();
        }

        /// <summary>
        /// Search state kept between FindText calls: the last page index and match position shown,
        /// the lowered text, the page index where the search for this text began, and whether any
        /// match was shown.
        /// </summary>
        int currentSearchPage;
        int currentSearchPosition = -1;
        string currentSearchText;
        int startSearchPage;
        bool foundText;
        public void FindText(string searchText)
        {
            if (pageViewer == null)
                return;

            pageViewer.Focus();

            var parent = FindForm();

            if (parent != null)
                parent.Cursor = Cursors.WaitCursor;

            try
            {
                if (string.IsNullOrEmpty(searchText))
                    return;

                // Lowering makes a repeated call with different casing continue the same search;
                // the lowered text is what SearchText receives and what the not-found message
                // shows.
                var text = searchText.ToLower();

                // A different text starts over from the current page; the same text continues
                // after the last match.
                if (currentSearchText != text)
                {
                    startSearchPage = this.currentPage - 1;
                    currentSearchText = text;
                    foundText = false;
                    currentSearchPosition = -1;
                }

                // If the page changed since the last call, the next match is the first one on the
                // new page.
                if (currentSearchPage != (this.currentPage - 1))
                    currentSearchPosition = -1;
                currentSearchPage = this.currentPage - 1;

                int pageCount = pageViewer.Document.Pages.Count,
                    lastPage = pageCount - 1;
                bool wrapped = currentSearchPage == 0;

                for (int rover = currentSearchPage; rover < pageCount; rover++)
                {
                    PDFSearchTextResultCollection pageResults = pageViewer.Document.Pages[rover].SearchText(text);

                    if (pageResults != null && pageResults.Count > 0)
                    {
                        // A later page means its first match comes next. Example: with 5 pages,
                        // start on page 3, which has two matches. Calls one and two show matches 0
                        // and 1 of index 2. Call three finds position 2 out of range, moves on,
                        // and shows the first match of index 3, making currentPage 4.
                        if (this.currentSearchPage < rover)
                        {
                            // Going through the setter would run DisplayCurrentPage and move the
                            // viewer again through GoToPageNumber.
                            this.currentPage = rover + 1;//bypassing property

                            this.currentSearchPage = rover;
                            this.currentSearchPosition = 0;

                            PDFSearchTextResult textResult = pageResults[0];

                            // A result without text runs is scrolled to directly; otherwise the
                            // view goes to the first run's baseline at the page's left edge.
                            if (textResult.TextRuns.Count <= 0)
                                pageViewer.ScrollPositionTo(textResult);
                            else
                            {
                                PDFTextRun run = textResult.TextRuns[0];

                                PDFPoint location = new PDFPoint(0, run.BottomLeft.Y);

                                pageViewer.ScrollPositionTo(rover, location);
                            }

                            pageViewer.HighlightSearchResult(textResult);
                            this.foundText = true;
                            break;
                        }

                        // On the page already being searched, the position advances; from -1 the
                        // first call gives 0.
                        this.currentSearchPosition += 1;

                        if (this.currentSearchPosition < pageResults.Count)
                        {
                            PDFSearchTextResult textResult = pageResults[currentSearchPosition];

                            pageViewer.ScrollPositionTo(textResult);
                            pageViewer.HighlightSearchResult(textResult);
                            this.foundText = true;
                            break;
                        }
                    }

                    // On the last page the search restarts once from page 0. If it has already
                    // restarted and nothing was ever found for this text, it reports that instead.
                    if (rover == lastPage)
                    {
                        if (!wrapped)
                        {
                            wrapped = true;
                            // The loop increment then lands on page 0, and a currentSearchPage of
                            // -1 makes page 0 count as a later page.
                            rover = -1;
                            this.currentSearchPosition = -1;
                            this.currentSearchPage = -1;
                        }
                        else if (!this.foundText)
                        {
                            currentSearchPosition = -1;
                            this.NotFoundDialog(text);
                            currentSearchText = null;
                        }
                    }
                    else if (rover == startSearchPage && wrapped && rover > 0)
                    {
                        // Back at the start page after wrapping, the whole document has been
                        // covered; page 0 is excluded because a search begun there ends in the
                        // last-page branch.
                        if (!this.foundText)
                        {
                            this.NotFoundDialog(text);
                            currentSearchText = null;
                            break;
                        }
                        // The text is forgotten, so the next call starts a new search.
                        currentSearchText = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // The finally restores the cursor even after the early return for empty text.
                ErrorDialog.ShowError(ex);
            }
            finally
            {
                if (parent != null)
                    parent.Cursor = Cursors.Default;
            }
        }

        void NotFoundDialog(string text)
        {
            // The caption is left empty, and the message quotes the lowered text.
            string message = string.Format("\"{0}\" was not found.", text);
            string caption = "";
            DialogPanel.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        public void LoadDocument(WorkbenchDiagnostic diagnostic, DescriptionSource source)
        {
            if (pageViewer == null)
                return;

            // Passing the same source instance again closes the open document and keeps the stored
            // diagnostic and source.
            var previous = _source;
            var current = source;

            if (previous == current)
            {
                ClearDocument();
                return;
            }

            this._diagnostic = diagnostic;
            this._source = source;

            if (this._source != null)
            {
                // Other source kinds are still stored, but nothing is loaded.
                if (this._source.TextSource != TextSourceType.File
                    && this._source.TextSource != TextSourceType.ReferenceDocument
                    && this._source.TextSource != TextSourceType.DetectionReferenceDocument
                    )
                    return;

                int page = (source == null) ? 1 : source.Page;

                string content = _source?.ResolveFilePath(_diagnostic);

                if (string.IsNullOrEmpty(content) || !File.Exists(content))
                    return;
                // The check ignores case, so "guide.Pdf" passes and a path without an extension
                // fails.
                if (!string.Equals(Path.GetExtension(content).TrimStart('.'), "PDF", System.StringComparison.OrdinalIgnoreCase))
                    return;

                // Opened only to read the page count and disposed in the finally; the viewer loads
                // its own document later.
                var file = O2S.Components.PDFRender4NET.PDFFile.Open(content);

                try
                {
                    // If this throws, the exception is swallowed and PageCount keeps its earlier
                    // value for the check below.
                    PageCount = file.PageCount;
                }
                catch
                {
                    
                }
                finally
                {
                    if (file != null)
                        file.Dispose();
                }

                if (_pageCount <= 0)
                    return;

                // A different page goes through the setter, which displays it; an equal page would
                // be ignored there, so DisplayCurrentPage is called directly.
                if (CurrentPage != page)
                {
                    CurrentPage = page;
                    return;
                }

                DisplayCurrentPage();
            }
        }

        /// <summary>
        /// The next display then creates a fresh PDFDocument.
        /// </summary>
        internal void ClearDocument()
        {
            if (pageViewer == null)
                return;
            if (pageViewer.Document == null)
                return;

            pageViewer.Document.Dispose();
            pageViewer.Document = null;
        }
    }
}
