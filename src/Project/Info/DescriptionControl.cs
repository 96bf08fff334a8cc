/*
 * Shows a description for a diagnostic item in one of two views. Text goes into a TX Text Control
 * editor. A PDF source, or a file whose extension equals InfoFiles.MP4_Extension, goes into a
 * PDFViewBox under a Telerik command bar with zoom, paging and search. LoadDescription is the
 * entry point: it decides whether the current file can stay loaded, picks the view, and calls
 * FillText to turn a file, a reference document or stored text into editor content. Paging state
 * lives in pageCount and currentPage, and the CurrentPage setter pushes it to the buttons, the
 * page box and the PDF view. The custom layout engine calls DoLayout only after OnLoad has run.
 */
namespace EVRALIX.Project.Info
{
    using EVRALIX.Project.References;
    using EVRALIX.Project.Text;
    using EVRALIX.Workbench;
    using O2S.Components.PDFView4NET;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;
    using Telerik.WinControls;
    using Telerik.WinControls.Enumerations;
    using Telerik.WinControls.UI;
    using TXTextControl;

    /// Description document control
    public class DescriptionControl : UserControl
    {
        /// Initializes a new instance of the class.
        public DescriptionControl()
        {
            // Set before InitializeComponent while textControl1 is still null. This is only safe
            // because assigning false never touches the text control; assigning true here would
            // throw.
            this.IsEditor = false;

            this.InitializeComponent();

            // Overrides the designer's fixed AutoSize = false and 47x44 bounds for the zoom
            // drop-down so it can stretch with the strip height.
            this.TSButton_ZoomMenu.AutoSize = true;
            this.TSButton_ZoomMenu.StretchVertically = true;

            // The toolbar icons are read from resources embedded in this assembly, replacing the
            // designer's Image = null. Each stream is disposed once its image has been created.
            System.Reflection.Assembly ass = System.Reflection.Assembly.GetExecutingAssembly();
            using (System.IO.Stream bm_back = ass.GetManifestResourceStream("EVRALIX.Project.Info.zoom_in.png"))
            {
                this.tsZoomIn.Image = System.Drawing.Image.FromStream(bm_back);
                this.tsZoomOut.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            } // using
            using (var s = ass.GetManifestResourceStream("EVRALIX.Project.Info.zoom_out.png"))
            {
                this.tsZoomOut.Image = System.Drawing.Image.FromStream(s);
                this.tsZoomOut.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            } // using
            using (var s = ass.GetManifestResourceStream("EVRALIX.Project.Info.fit_page.png"))
            {
                this.TSButton_FitPage.Image = System.Drawing.Image.FromStream(s);
                this.TSButton_FitPage.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            } // using
            using (var s = ass.GetManifestResourceStream("EVRALIX.Project.Info.fit_width.png"))
            {
                this.TSButton_FitWidth.Image = System.Drawing.Image.FromStream(s);
                this.TSButton_FitWidth.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            } // using

            using (var s = ass.GetManifestResourceStream("EVRALIX.Project.Info.page_up.png"))
            {
                this.TSButton_PageUp.Image = System.Drawing.Image.FromStream(s);
                this.TSButton_PageUp.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            } // using

            using (var s = ass.GetManifestResourceStream("EVRALIX.Project.Info.page_down.png"))
            {
                this.TSButton_PageDown.Image = System.Drawing.Image.FromStream(s);
                this.TSButton_PageDown.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            } // using

            // Undo and redo are turned off on the text control for the whole life of this control,
            // in both viewer and editor use.
            this.textControl1.DisableUndoRedo();
        } // DescriptionControl

        /// Gets or sets the text edit mode
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TXTextControl.EditMode TextControlEditMode
        {
            // Passes straight through to textControl1. The designer starts it as ReadOnly, so a
            // caller must set this to allow editing.
            get { return this.textControl1.EditMode; }
            set { this.textControl1.EditMode = value; }
        } // TextControlEditMode

        /// Gets the text control
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TXTextControl.TextControl TheTextControl
        {
            // Exposes the inner editor so callers can work with its content directly, for example
            // with Save alongside GetBytes.
            get { return this.textControl1; }
        } // TheTextControl

        /// <summary>
        /// Backing field for IsEditor. OnResize reads it to decide whether the text view is
        /// auto-fitted.
        /// </summary>
        bool isEditor;

        /// Gets or sets a value indicating whether this instance is editor.
        [DefaultValue(false)]
        public bool IsEditor
        {
            get { return this.isEditor; }
            set
            {
                // Only true changes the view (to Draft). Setting false again leaves ViewMode as it
                // was.
                this.isEditor = value;
                if (this.isEditor)
                    this.textControl1.ViewMode = TXTextControl.ViewMode.Draft;

            } // set
        } // IsEditor

        /// <summary>
        /// Base folder against which relative file names and hyperlink targets are combined.
        /// LoadDescription overwrites it from the diagnostic on every call.
        /// </summary>
        string rootPath;

        /// Gets or sets the root path.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RootPath
        {
            get { return this.rootPath; }
            set { this.rootPath = value; }
        } // RootPath

        /// <summary>
        /// Number of pages in whichever view is active. It is taken from textControl1.Pages on the
        /// text paths and from the PDF view in HandlePdfPageCountChanged.
        /// </summary>
        int pageCount;

        /// Gets or sets the page count.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PageCount
        {
            get { return this.pageCount; }
            set
            {
                // The label shows the total as "of N", for example PageCount = 12 gives "of 12".
                // Set this before CurrentPage so the page-down check compares against the new
                // total.
                this.pageCount = value;
                this.TSLabel_PageCount.Text = "of " + value.ToString();
            } // set
        } // PageCount

        /// <summary>
        /// Current 1-based page. Zero means nothing has been paged yet, and PageUp treats it like
        /// page 1.
        /// </summary>
        int currentPage;

        /// Gets or sets the current page.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentPage
        {
            get { return this.currentPage; }
            set
            {
                // One assignment keeps every paging widget in step: up is enabled above page 1,
                // down below pageCount, the PDF view is moved and the page box is rewritten. With
                // pageCount = 5 and value 5, up is enabled and down is disabled.
                this.currentPage = value;
                this.TSButton_PageUp.Enabled = (this.currentPage > 1);
                this.TSButton_PageDown.Enabled = (this.currentPage < this.pageCount);
                // Pushed to the PDF view even when the text control is the visible one.
                this.pdfViewBox.CurrentPage = value;
                this.ResetPageText();
            } // set
        } // CurrentPage

        /// <summary>
        /// Source passed to the last LoadDescription call. FillText and DoLayout read it; it is
        /// null when only default text is shown.
        /// </summary>
        DescriptionSource source;

        /// Gets the description source.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DescriptionSource Source
        {
            get { return this.source; }
        } // Source

        /// <summary>
        /// Full path of the file currently loaded into the text control, or empty when the content
        /// came from anything other than a file. LoadDescription and FillText compare it with the
        /// resolved path to avoid reloading.
        /// </summary>
        string _filename;

        /// Gets the filename.
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Filename
        {
            get { return this._filename; }
        } // Filename

        /// <summary>
        /// TX stream type chosen when the current file was loaded. It is only updated when FillText
        /// actually loads a file.
        /// </summary>
        TXTextControl.StreamType _streamType;

        /// Gets the streamtype of the file.
        public TXTextControl.StreamType FileStreamType
        {
            get { return this._streamType; }
        } // FileStreamType

        /// Gets or sets the name of the theme.
        public string ThemeName
        {
            // Returns what was last assigned here, not the theme the command bar starts with.
            get
            {
                return this.themeName;
            } // get
            set
            {
                this.themeName = value;
                // Only the command bar is themed. The text control and the PDF view are not
                // affected.
                this.commandBar1.ThemeName = value;
            } // set
        } // ThemeName

        string themeName;

        /// <summary>
        /// Diagnostic from the last LoadDescription call. FillText uses it to look up reference
        /// documents when the test configuration is in use.
        /// </summary>
        EVRALIX.Workbench.WorkbenchDiagnostic _diagnostic;

        /// Loads the given text into the text control and shows it.
        /// The text.
        public void LoadText(string text)
        {
            // Clearing first also resets _filename, so a later LoadDescription for a file always
            // reloads that file. The PDF view's visibility is not changed here.
            this.ClearText();
            this.textControl1.Visible = true;
            this.textControl1.Load(text, TXTextControl.StringStreamType.PlainText);
            this._filename = string.Empty;
        } // LoadText

        /// <summary>
        /// Set in OnLoad. CustomLayoutEngine does nothing until it is true, so no layout runs
        /// before the control is loaded.
        /// </summary>
        bool isLoaded;

        /// Loads the description of the specified source.  The filename can be a relative path.
        /// The diagnostic.
        /// The description source.
        /// The default text.
        /// Whether the default text is loaded as rich text.
        public void LoadDescription(EVRALIX.Workbench.WorkbenchDiagnostic diagnostic, DescriptionSource source, string defaultText, bool forceNoDisplay)
        {
            // diagnostic must not be null: its RootPath is read below without a check, even though
            // later conditions test it for null.
            this._diagnostic = diagnostic;
            this.source = source;
            this.RootPath = diagnostic.RootPath;

            // This first pass only decides whether the current text can stay. The text is kept
            // solely when the newly resolved file path equals _filename; every other outcome
            // clears it. For example, a reference to "a.rtf" under root "C:\d" keeps content
            // already loaded from "C:\d\a.rtf". Because _filename must be non-empty to enter,
            // content that did not come from a file is always cleared.
            if (this.source != null && this._filename != string.Empty)
            {
                // With the test configuration, the file comes from the definition's reference
                // document ID, and only for the two reference-document source types.
                if (this.source.UseTestConfiguration)
                {
                    TextSourceType sourceType = (this.source.Definition != null) ? this.source.Definition.SourceType.ToTextSourceType() : TextSourceType.Default;
                    if ((sourceType == TextSourceType.ReferenceDocument || sourceType == TextSourceType.DetectionReferenceDocument)
                        && (diagnostic != null)
                        && (this.source.Definition != null))
                    {
                        EVRALIX.Project.References.DocumentReference dr = diagnostic.DocumentReferences.FindReferenceById(this.source.Definition.ReferenceDocumentID);
                        if (dr != null)
                        {
                            string filename = dr.Filename;
                            if (!string.IsNullOrEmpty(filename))
                            {
                                string fn = Path.Combine(this.rootPath, filename);
                                if (this._filename != fn)
                                {
                                    this.ClearText();
                                }
                            }
                            else
                                this.ClearText();
                        }
                        else
                            this.ClearText();
                    }
                    else
                        this.ClearText();
                }
                else if (this.source.TextSource == TextSourceType.ReferenceDocument ||
                         this.source.TextSource == TextSourceType.DetectionReferenceDocument ||
                         this.source.TextSource == TextSourceType.File)
                {
                    // Without the test configuration, TextReference names the file directly for
                    // the File and reference-document types.
                    string filename = this.source.TextReference;
                    if (!string.IsNullOrEmpty(filename))
                    {
                        string fn = Path.Combine(this.rootPath, filename);
                        if (this._filename != fn)
                            this.ClearText();
                    }
                    else
                        this.ClearText();
                }
                else
                    this.ClearText();
            }
            else
                this.ClearText();

            // The page to restore defaults to 1 when there is no source.
            int page = (source == null) ? 1 : source.Page;

            if (this.source == null)
            {
                // No source: show the default text in the text control and reset the PDF view with
                // a null source, so it holds no document.
                this.textControl1.Visible = true;
                this.commandBar1.Visible = false;
                this.pdfViewBox.Visible = false;
                this.pdfViewBox.Initialize(diagnostic, null);

                if (forceNoDisplay)
                    this.textControl1.Load(defaultText, TXTextControl.StringStreamType.RichTextFormat);
                else
                    this.textControl1.Load(defaultText, TXTextControl.StringStreamType.PlainText);
                this._filename = string.Empty; // otherwise the change file dialog will use the identifier as default        

                // Jumps only when the page exists. InputPosition(page, 1, 0) puts the caret at the
                // start of that page and ScrollLocation brings it into view. With page = 3 and 5
                // text pages it scrolls to page 3; with 2 pages it stays at the top.
                if (page > 1 && this.textControl1.Pages >= page)
                {
                    this.textControl1.InputPosition = new TXTextControl.InputPosition(page, 1, 0);
                    this.textControl1.ScrollLocation = this.textControl1.InputPosition.Location;
                } // if

            } // if
            else if (this.source.TextSource == EVRALIX.Project.Text.TextSourceType.File ||
                      this.source.TextSource == EVRALIX.Project.Text.TextSourceType.ReferenceDocument ||
                      this.source.TextSource == EVRALIX.Project.Text.TextSourceType.DetectionReferenceDocument)
            {
                // This branch decides between the text control and the PDF view from the source's
                // FileType and the resolved filename.
                string filename = string.Empty;
                EVRALIX.Project.Text.StreamType streamType = this.source.FileType;

                if (this.source.TextSource == EVRALIX.Project.Text.TextSourceType.File)
                {
                    filename = this.source.TextReference;
                }
                else if (this.source.TextSource == EVRALIX.Project.Text.TextSourceType.ReferenceDocument
                    || (this.source.TextSource == EVRALIX.Project.Text.TextSourceType.DetectionReferenceDocument))
                {
                    // For reference documents, the filename comes from the diagnostic's document
                    // references by DocumentReferenceID. A missing reference leaves the filename
                    // empty, which leads to the text path.
                    DocumentReference documentReference = diagnostic.DocumentReferences.FindReferenceById(this.source.DocumentReferenceID);
                    if (documentReference != null)
                        filename = documentReference.Filename;
                } // else if

                // The text path is used when the type is neither PDF nor PDF/A and the filename is
                // empty or its extension differs from InfoFiles.MP4_Extension. A PDF FileType, or
                // a name with that extension, goes to the PDF view instead.
                if (streamType != EVRALIX.Project.Text.StreamType.AdobePDF &&
                    streamType != EVRALIX.Project.Text.StreamType.AdobePDFA &&
                    (string.IsNullOrEmpty(filename) ||
                    Path.GetExtension(filename) != InfoFiles.MP4_Extension))
                {
                    // The text control stays hidden while FillText loads, and is shown again
                    // afterwards.
                    this.textControl1.Visible = false;
                    this.commandBar1.Visible = false;
                    this.pdfViewBox.Visible = false;
                    this.pdfViewBox.Initialize(diagnostic, null);

                    if (forceNoDisplay)
                        this.FillText(defaultText, this.RootPath, TXTextControl.StringStreamType.RichTextFormat);
                    else
                        this.FillText(defaultText, this.RootPath, TXTextControl.StringStreamType.PlainText);
                    this.textControl1.Visible = true;
                    // PageCount is set before CurrentPage so the page-down button is enabled
                    // against the text control's real page count.
                    this.PageCount = this.textControl1.Pages;
                    if (page > 1 && this.textControl1.Pages >= page)
                    {
                        this.textControl1.InputPosition = new TXTextControl.InputPosition(page, 1, 0);
                        this.textControl1.ScrollLocation = this.textControl1.InputPosition.Location;
                        this.CurrentPage = page;
                    } // if
                    else
                        this.CurrentPage = 1;
                    // Fits the text view to the control after loading. OnResize repeats this on
                    // size changes when the control is not in editor mode.
                    TXTextControl.TXTextControlEx.AutoFitView(this.textControl1);
                } // if
                else
                {
                    this.textControl1.Visible = false;
                    this.commandBar1.Visible = true;
                    this.pdfViewBox.Visible = true;
                    // The PDF view receives the real source and loads it itself. Its
                    // PageCountChanged event later updates PageCount through
                    // HandlePdfPageCountChanged.
                    this.pdfViewBox.Initialize(diagnostic, source);
                    this.CurrentPage = 1;
                    // The search box is emptied so a term from a previous document is not reused.
                    this.TSTextBox_SearchText.Text = string.Empty;
                } // else
            } // else if
            else
            {
                // All remaining source types (Default, Specified and any others) are resolved by
                // FillText into the text control, with the PDF view reset to no document.
                this.textControl1.Visible = true;
                this.commandBar1.Visible = false;
                this.pdfViewBox.Visible = false;
                this.pdfViewBox.Initialize(diagnostic, null);
                if (forceNoDisplay)
                    this.FillText(defaultText, this.RootPath, TXTextControl.StringStreamType.RichTextFormat);
                else
                    this.FillText(defaultText, this.RootPath, TXTextControl.StringStreamType.PlainText);
                this.PageCount = this.textControl1.Pages;
                // Same page restore as the file path, but here CurrentPage is also set, so the
                // paging buttons follow the restored page.
                if (page > 1 && this.textControl1.Pages >= page)
                {
                    this.textControl1.InputPosition = new TXTextControl.InputPosition(page, 1, 0);
                    this.textControl1.ScrollLocation = this.textControl1.InputPosition.Location;
                    this.CurrentPage = page;
                } // if
                else
                {
                    this.CurrentPage = 1;
                } // else
                TXTextControl.TXTextControlEx.AutoFitView(this.textControl1);
            } // else

            // the PDF view and its toolbar are shown when the text control is hidden
            bool showPdf = !this.textControl1.Visible;
            // This final pass overrides the per-branch Visible settings, so the PDF view and the
            // command bar always appear together and exactly opposite the text control.
            this.pdfViewBox.Visible = showPdf;
            this.commandBar1.Visible = showPdf;

        } // LoadDescription

        /// Gets the layouting engine of the control.
        public override LayoutEngine LayoutEngine
        {
            get
            {
                // Created lazily because WinForms may ask for the layout engine during base
                // construction, before field initializers of this class could be relied on. After
                // that the same instance is reused.
                if (this.layoutEngine == null)
                    this.layoutEngine = new CustomLayoutEngine();
                return this.layoutEngine;
            } // get
        } // LayoutEngine

        /// <summary>
        /// Cached CustomLayoutEngine instance returned by LayoutEngine.
        /// </summary>
        LayoutEngine layoutEngine;

        /// Raises the Load event.
        /// An EventArgs that contains the event data.
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Enables layout through CustomLayoutEngine. From this point DoLayout runs on every
            // layout pass.
            this.isLoaded = true;

            // The designer placed the children at offsets such as (3, 71) and (3, 121). They are
            // moved to the left edge here so DoLayout's stacking starts from the origin.
            if (this.commandBar1.Location != Point.Empty)
                this.commandBar1.Location = Point.Empty;

            if (this.pdfViewBox.Left != 0)
            {
                this.pdfViewBox.Left = 0;
            }

            if (this.textControl1.Location != Point.Empty)
                this.textControl1.Location = Point.Empty;
        }

        /// Raises the Resize event.
        /// An EventArgs that contains the event data.
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // In editor mode the user's view is kept as it is. Only the read-only viewer is
            // refitted on resize.
            if (!this.IsEditor)
                TXTextControl.TXTextControlEx.AutoFitView(this.textControl1);

            // Runs on every resize because a fit zoom mode changes the PDF zoom factor with the
            // size, and the zoom text and toggles must follow it.
            this.SetZoomValue();
        } // OnResize

        /// <summary>
        /// Stacks the children without docking: the command bar spans the full width at the top,
        /// the PDF view fills the rest below it, and the text control covers the whole client area.
        /// Each property is written only when it differs, which avoids triggering needless layout
        /// passes.
        /// </summary>
        void DoLayout()
        {
            System.Drawing.Size s = this.Size;
            int width = s.Width;

            if (this.commandBar1.Visible)
            {
                if (this.commandBar1.Width != width)
                {
                    this.commandBar1.Width = width;
                }
            }

            if (this.pdfViewBox.Visible)
            {
                if (this.pdfViewBox.Width != width)
                {
                    this.pdfViewBox.Width = width;
                }
                // The PDF view starts at the command bar's bottom edge, and its height is whatever
                // remains. For a 600 px high control with a bar ending at 65, the view is 535 px
                // high.
                if (this.pdfViewBox.Top != this.commandBar1.Bottom)
                {
                    this.pdfViewBox.Top = this.commandBar1.Bottom;
                }
                s = this.Size;
                int ph = s.Height - this.pdfViewBox.Top;
                if (this.pdfViewBox.Height != ph)
                    this.pdfViewBox.Height = ph;
            }

            // Layout stops here when the text control is hidden, so the text control is only
            // resized while it is shown.
            if (!this.textControl1.Visible)
                return;

            if (this.textControl1.Width != width)
            {
                this.textControl1.Width = width;
            }

            s = this.Size;
            if (this.textControl1.Height != s.Height)
            {
                this.textControl1.Height = s.Height;
            }

            // The text control is kept visible unless the source is a File of PDF or PDF/A type.
            // In that case it is hidden even when a caller made it visible.
            bool visible = (this.source == null
                || this.source.TextSource != TextSourceType.File
                || (this.source.FileType != EVRALIX.Project.Text.StreamType.AdobePDF && this.source.FileType != EVRALIX.Project.Text.StreamType.AdobePDFA));
            if (this.textControl1.Visible != visible)
                this.textControl1.Visible = visible;

        } // DoLayout

        /// Handles the Click event of the TSButton_PageUp control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void TSButton_PageUp_Click(object sender, System.EventArgs e)
        {
            // Page 0 (nothing paged yet) and page 1 cannot go further up, so the button is
            // disabled instead of decrementing.
            if (this.currentPage == 1 || this.currentPage == 0)
            {
                this.TSButton_PageUp.Enabled = false;
                return;
            }
            // Decrementing through the property runs the setter, so the buttons, the page box and
            // the PDF view all follow.
            this.CurrentPage--;
        } // TSButton_PageUp_Click

        /// Handles the Click event of the TSButton_PageDown control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void TSButton_PageDown_Click(object sender, System.EventArgs e)
        {
            // At or beyond the last page the button is disabled instead of stepping past
            // pageCount.
            if (this.currentPage >= this.pageCount)
            {
                this.TSButton_PageDown.Enabled = false;
                return;
            }
            this.CurrentPage++;
        } // TSButton_PageDown_Click

        /// Handles the Leave event of the TSTextBox_Page control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void TSTextBox_Page_Leave(object sender, System.EventArgs e)
        {
            int pageNumber;
            // A value that is out of range or not a number only restores the box to the current
            // page. For example, with PageCount 10, "15", "0" or "x" all revert, while "4" moves
            // to page 4.
            if (this.settingValue)
                return;
            if (int.TryParse(this.TSTextBox_Page.Text, out pageNumber))
            {
                if (pageNumber != this.CurrentPage)
                {
                    if (pageNumber <= 0)
                        this.ResetPageText();
                    else if (pageNumber <= this.PageCount)
                    {
                        this.CurrentPage = pageNumber;
                        return;
                    } // else if
                    else
                        this.ResetPageText();
                } // if
                else
                    this.ResetPageText();

            } // if
            else
                this.ResetPageText();
        } // TSTextBox_Page_Leave

        /// <summary>
        /// Rewrites the page box with currentPage and selects all of it, so the next typed number
        /// replaces it. Any exception from the toolbar element is ignored, so paging never fails
        /// because of the box.
        /// </summary>
        void ResetPageText()
        {
            try
            {
                this.TSTextBox_Page.Text = this.currentPage.ToString();
                this.TSTextBox_Page.SelectionStart = 0;
                this.TSTextBox_Page.SelectionLength = this.TSTextBox_Page.Text.Length;
            } // try
            catch
            {

            } // catch
        } // ResetPageText

        /// Handles the KeyDown event of the TSTextBox_Page control.
        /// The source of the event.
        /// The KeyEventArgs instance containing the event data.
        void TSTextBox_Page_KeyDown(object sender, KeyEventArgs e)
        {
            int pageNumber;
            if (this.settingValue)
                return;
            // Only Enter commits a typed page. The accepted range and the fallback are the same as
            // on leaving the box: 1 to PageCount, otherwise the box is reset.
            if (e.KeyCode != Keys.Enter)
                return;
            if (int.TryParse(this.TSTextBox_Page.Text, out pageNumber))
            {
                if (pageNumber != this.CurrentPage)
                {
                    if (pageNumber <= 0)
                        this.ResetPageText();
                    else if (pageNumber <= this.PageCount)
                    {
                        this.CurrentPage = pageNumber;
                        return;
                    } // else if
                    else
                        this.ResetPageText();
                } // if
                else
                    this.ResetPageText();

            } // if
            else
                this.ResetPageText();
        } // TSTextBox_Page_KeyDown

        /// Clears the text of the text control.
        public void ClearText()
        {
            // Returns without error when the editor is gone or already disposed, so it can be
            // called during teardown or before initialization.
            if (this.textControl1 == null)
                return;
            if (this.textControl1.IsDisposed)
                return;

            // Loading an empty plain-text string empties the document. The filename is reset as
            // well, so LoadDescription will not mistake the empty content for an already loaded
            // file.
            this.textControl1.Load(string.Empty, TXTextControl.StringStreamType.PlainText);
            this._filename = string.Empty; // otherwise the change file dialog will use the identifier as default
        } // ClearText

        /// Gets the text from the control.
        public byte[] GetBytes()
        {
            byte[] result;
            // Saves in TX's internal Unicode binary format, the same format FillText loads a
            // Specified source's SpecifedText from, so these bytes can be stored as specified text
            // and loaded back.
            textControl1.Save(out result, TXTextControl.BinaryStreamType.InternalUnicodeFormat);
            return result;
        } // GetBytes

        /// Handles the HypertextLinkClicked event of the textControl1 control.
        /// The source of the event.
        /// The HypertextLinkEventArgs instance containing the event data.
        void textControl1_HypertextLinkClicked(object sender, HypertextLinkEventArgs e)
        {
            // Link targets are resolved by InfoFiles.OpenLink relative to RootPath, so relative
            // links in a description work against the diagnostic's folder.
            InfoFiles.OpenLink(e.HypertextLink.Target, this.RootPath);
        } // textControl1_HypertextLinkClicked

        /// <summary>
        /// Checked by the page box handlers, which return early while it is true.
        /// </summary>
        bool settingValue;

        /// <summary>
        /// Backing delegate for TextControlChanged, raised from textControl1_TextChanged.
        /// </summary>
        EventHandler TXTextChanged;

        /// Occurs when the text of the text control changed.
        public event EventHandler TextControlChanged
        {
            // Adds the handler without a lock. It reads the current delegate, builds the combined
            // one, and swaps it in with CompareExchange only if no other thread changed the field
            // in between; otherwise it retries with the newer value.
            add
            {
                EventHandler previousHandler;
                EventHandler txTextChanged = this.TXTextChanged;
                do
                {
                    previousHandler = txTextChanged;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(previousHandler, value);
                    txTextChanged = System.Threading.Interlocked.CompareExchange(ref this.TXTextChanged, newHandler, previousHandler);
                }
                while (txTextChanged != previousHandler);
            }
            // Same retry loop as add, using Delegate.Remove, so concurrent subscribe and
            // unsubscribe calls cannot lose each other's changes.
            remove
            {
                EventHandler previousHandler;
                EventHandler txTextChanged = this.TXTextChanged;
                do
                {
                    previousHandler = txTextChanged;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(previousHandler, value);
                    txTextChanged = System.Threading.Interlocked.CompareExchange(ref this.TXTextChanged, newHandler, previousHandler);
                }
                while (txTextChanged != previousHandler);
            }
        } // TextControlChanged

        /// Handles the TextChanged event of the textControl1 control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void textControl1_TextChanged(object sender, EventArgs e)
        {
            // Forwards the text control as the sender, not this control. Subscribers that need the
            // DescriptionControl must capture it themselves.
            if (this.TXTextChanged != null)
                this.TXTextChanged(sender, e);
        } // textControl1_TextChanged

        /// Fills the text.
        /// The default text.
        /// The root path.
        /// Type of the string stream.
        void FillText(string defaultText, string rootPath, TXTextControl.StringStreamType stringStreamType = TXTextControl.StringStreamType.PlainText)
        {
            // Resolves the source into content for the text control. Any exception is logged and
            // swallowed, and the view is still fitted and focused afterwards.
            try
            {
                if (this.source == null)
                {
                    this.textControl1.Load(defaultText, stringStreamType);
                    this._filename = string.Empty;
                } // if
                else
                {
                    TextSourceType descriptionSourceType;
                    DocumentReference documentReference;
                    string filename = string.Empty;
                    TXTextControl.StreamType streamType;

                    // When the test configuration is used and a definition exists, the type and
                    // file come from the definition's reference document. If the test
                    // configuration is set but there is no definition, the source's own TextSource
                    // and TextReference are used instead.
                    if (this.source.UseTestConfiguration && this.source.Definition != null)
                    {
                        descriptionSourceType = this.source.Definition.SourceType.ToTextSourceType();
                        if (descriptionSourceType == TextSourceType.ReferenceDocument ||
                            descriptionSourceType == TextSourceType.DetectionReferenceDocument)
                        {
                            if (this._diagnostic != null)
                            {
                                documentReference = this._diagnostic.DocumentReferences.FindReferenceById(this.source.Definition.ReferenceDocumentID);
                                if (documentReference != null)
                                    filename = documentReference.Filename;
                            } // if
                        } // if
                    } // if
                    else
                    {
                        descriptionSourceType = this.source.TextSource;
                        filename = this.source.TextReference;
                    } // else
                    switch (descriptionSourceType)
                    {
                        case TextSourceType.Default:
                            this.textControl1.Load(defaultText, stringStreamType);
                            this._filename = string.Empty;
                            break;
                        case TextSourceType.File:
                        case TextSourceType.ReferenceDocument:
                        case TextSourceType.DetectionReferenceDocument:

                            // The stream type is chosen from the file extension
                            // case-insensitively. Unknown extensions fall back to PlainText; for
                            // example "DOCX" becomes "docx" and selects WordprocessingML, while
                            // "md" loads as plain text.
                            streamType = TXTextControl.StreamType.PlainText;
                            if (!string.IsNullOrEmpty(filename))
                            {
                                string value = InfoFiles.GetExtension(filename);
                                if (value != null)
                                {
                                    switch (value.ToLower())
                                    {
                                        case "htm":
                                        case "html":
                                            streamType = TXTextControl.StreamType.HTMLFormat;
                                            break;
                                        case "rtf":
                                            streamType = TXTextControl.StreamType.RichTextFormat;
                                            break;
                                        case "doc":
                                            streamType = TXTextControl.StreamType.MSWord;
                                            break;
                                        case "docx":
                                            streamType = TXTextControl.StreamType.WordprocessingML;
                                            break;
                                        case "txt":
                                            streamType = TXTextControl.StreamType.PlainText;
                                            break;
                                    }
                                }

                                // Relative names are combined with rootPath before the existence
                                // check. A missing file empties the editor and resets _filename.
                                filename = Path.Combine(rootPath, filename);
                                if (streamType != TXTextControl.StreamType.AdobePDF && File.Exists(filename))
                                {
                                    // The file is reloaded only when its path differs from the
                                    // loaded one or the current text is shorter than 100
                                    // characters. The second condition lets a short or placeholder
                                    // text be replaced even when the path matches.
                                    if (this.textControl1.Text.Length < 100 || this._filename != filename)
                                    {
                                        this.Enabled = true;
                                        // Emptying and refreshing before loading means a failing
                                        // Load leaves an empty view, not the previous document.
                                        this.textControl1.Load(string.Empty, TXTextControl.StreamType.PlainText);
                                        this.textControl1.Refresh();
                                        this.textControl1.Load(filename, streamType);
                                        this._filename = filename;
                                        this._streamType = streamType;
                                    } // if
                                } // if
                                else
                                {
                                    this.textControl1.Load(string.Empty, TXTextControl.StreamType.PlainText);
                                    this._filename = string.Empty;
                                } // else
                            } // if
                            else
                            {
                                this.textControl1.Load(string.Empty, TXTextControl.StreamType.PlainText);
                                this._filename = string.Empty;
                            } // else
                            break;
                        case TextSourceType.Specified:
                            // Specified text is stored in TX's internal binary format, see
                            // GetBytes. A null or empty array clears the editor.
                            if (this.source.SpecifedText != null && this.source.SpecifedText.Length > 0)
                                this.textControl1.Load(this.source.SpecifedText, TXTextControl.BinaryStreamType.InternalUnicodeFormat);
                            else
                                this.textControl1.Clear();
                            this._filename = string.Empty;
                            break;
                        default:
                            this.textControl1.Load(defaultText, TXTextControl.StringStreamType.PlainText);
                            this._filename = string.Empty;
                            break;
                    } // switch
                } // else
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            TXTextControl.TXTextControlEx.AutoFitView(this.textControl1);
            this.textControl1.Focus();
        } // FillText

        public void HandlePdfPageCountChanged(object sender, System.EventArgs e)
        {
            // Raised by the PDF view when its document's page count is known. The page-down button
            // is then re-evaluated, because CurrentPage was set to 1 before the count arrived.
            this.PageCount = this.pdfViewBox.PageCount;
            this.TSButton_PageDown.Enabled = (this.currentPage < this.pageCount);
        } // HandlePdfPageCountChanged

        /// Handles the TextChanged event of the TSTextBox_SearchText control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void TSTextBox_SearchText_TextChanged(object sender, System.EventArgs e)
        {
            // Any edit to the search term drops the highlights of the previous search.
            this.pdfViewBox.ClearMatches();
        } // TSTextBox_SearchText_TextChanged

        /// Handles the Click event of the TSButton_Find control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void TSButton_Find_Click(object sender, System.EventArgs e)
        {
            // Old matches are cleared even when the new term is empty, so an empty search just
            // removes the highlights.
            this.pdfViewBox.ClearMatches();
            string txt = this.TSTextBox_SearchText.Text;
            if (string.IsNullOrEmpty(txt))
                return;
            this.pdfViewBox.Search(txt);
            // After Search the PDF view may have moved to a match, so the toolbar's page state is
            // synced from it.
            this.CurrentPage = this.pdfViewBox.CurrentPage;
        } // TSButton_Find_Click

        /// Handles the Click event of the tsZoomOut control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void tsZoomOut_Click(object sender, EventArgs e)
        {
            // Each click divides the zoom by 1.5: 1.0 becomes about 0.667, then 0.444. Zoom in
            // multiplies instead, 1.0 becoming 1.5 and then 2.25.
            this.pdfViewBox.Zoom /= 1.5;
            this.SetZoomValue();
        } // tsZoomOut_Click

        /// Handles the Click event of the tsZoomIn control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void tsZoomIn_Click(object sender, EventArgs e)
        {
            this.pdfViewBox.Zoom *= 1.5;
            this.SetZoomValue();
        } // tsZoomIn_Click

        /// Sets the zoom value.
        void SetZoomValue()
        {  
            // settingZoom is true only while the zoom text is rewritten below.
            this.settingZoom = true;
            // The text always carries the "Zoom level: " prefix. The zoom box handlers remove it
            // before parsing, so for example Zoom 1.5 shows as "Zoom level: 1.5".
            this.TSTextBox_ZoomPct.Text = string.Format("Zoom level: {0}", this.pdfViewBox.Zoom);
            this.settingZoom = false;
            this.SetZoomModeControls();
        } // SetZoomValue

        bool settingZoom;

        /// Handles the Click event of the ZoomMenu controls.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void ZoomMenu_Click(object sender, System.EventArgs e)
        {
            Telerik.WinControls.UI.RadMenuItem tst = sender as Telerik.WinControls.UI.RadMenuItem;
            if (tst == null)
                return;

            // Menu texts such as "125%" become "125" and are parsed as a percentage, giving zoom
            // factor 1.25 in Custom mode. "Page Fit" and "Width Fit" select the fit modes, and any
            // other text only refreshes the display.
            string txt = tst.Text.TrimEnd(new char[] {'%'}).Trim();

            double pct;

            if (double.TryParse(txt, out pct))
            {
                // The percentage number is converted to a zoom factor before it is assigned.
                this.pdfViewBox.Zoom = pct / 100.0;
                this.SetZoomMode(O2S.Components.PDFView4NET.PDFZoomMode.Custom);
            } // if
            else if (txt == "Page Fit")
                this.SetZoomMode(O2S.Components.PDFView4NET.PDFZoomMode.FitPage);
            else if (txt == "Width Fit")
                this.SetZoomMode(O2S.Components.PDFView4NET.PDFZoomMode.FitWidth);
            this.SetZoomValue();
        } // ZoomMenu_Click

        /// <summary>
        /// Zoom mode changes go through this single helper; the toolbar toggles are updated
        /// afterwards by SetZoomValue.
        /// </summary>
        void SetZoomMode( PDFZoomMode zoomMode)
        {
            this.pdfViewBox.ZoomMode = zoomMode;
        } // SetZoomMode

        /// Handles the KeyDown event of the TSTextBox_ZoomPct control.
        /// The source of the event.
        /// The KeyEventArgs instance containing the event data.
        void TSTextBox_ZoomPct_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the typed value. The prefix is removed and the remaining number is
            // assigned to Zoom as it stands, so "Zoom level: 2" sets a factor of 2. Text that does
            // not parse is ignored.
            if (e.KeyCode != System.Windows.Forms.Keys.Enter)
                return;
            double pct;
            if (!double.TryParse(this.TSTextBox_ZoomPct.Text.Replace("Zoom level: ", ""), out pct))
                return;
            this.pdfViewBox.Zoom = pct;
            this.SetZoomValue();
         } // TSTextBox_ZoomPct_KeyDown

        /// Handles the Leave event of the TSTextBox_ZoomPct control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void TSTextBox_ZoomPct_Leave(object sender, EventArgs e)
        {
            // Same parse and assignment as on Enter, applied when focus leaves the zoom box.
            double pct;
            if (!double.TryParse(this.TSTextBox_ZoomPct.Text.Replace("Zoom level: ", ""), out pct))
                return;
            this.pdfViewBox.Zoom = pct;
            this.SetZoomValue();
        } // TSTextBox_ZoomPct_Leave

        /// Handles the Click event of the TSButton_FitWidth control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void TSButton_FitWidth_Click(object sender, EventArgs e)
        {
            // Selecting a fit mode lets the PDF view compute the zoom. SetZoomValue then shows the
            // resulting factor and updates the toggles.
            this.SetZoomMode(O2S.Components.PDFView4NET.PDFZoomMode.FitWidth);
            this.SetZoomValue();
        } // TSButton_FitWidth_Click

        /// Handles the Click event of the TSButton_FitPage control.
        /// The source of the event.
        /// The EventArgs instance containing the event data.
        void TSButton_FitPage_Click(object sender, EventArgs e)
        {
            this.SetZoomMode(O2S.Components.PDFView4NET.PDFZoomMode.FitPage);
            this.SetZoomValue();
        } // TSButton_FitPage_Click

        /// <summary>
        /// Turns off both fit toggles, both fit menu items, and the checked state of every menu
        /// item in the zoom drop-down.
        /// </summary>
        void ClearZoomMenuChecks()
        {
            this.ZoomMenu_FitWidth.ToggleState = Telerik.WinControls.Enumerations.ToggleState.Off;
            this.TSButton_FitWidth.ToggleState = Telerik.WinControls.Enumerations.ToggleState.Off;
            this.ZoomMenu_FitPage.ToggleState = Telerik.WinControls.Enumerations.ToggleState.Off;
            this.TSButton_FitPage.ToggleState = Telerik.WinControls.Enumerations.ToggleState.Off;
            foreach (RadItem item in this.TSButton_ZoomMenu.Items)
            {
                Telerik.WinControls.UI.RadMenuItem tst = item as Telerik.WinControls.UI.RadMenuItem;
                if (tst == null)
                    continue;
                tst.IsChecked = false;
            } // foreach
        } // ClearZoomMenuChecks

        /// <summary>
        /// Mirrors the PDF view's zoom mode in the toolbar. Custom turns both fit buttons off and
        /// checks the menu item whose text equals the zoom box text; each fit mode checks only its
        /// own button and menu item. Other modes leave the toggles unchanged.
        /// </summary>
        void SetZoomModeControls()
        {
            string s = this.TSTextBox_ZoomPct.Text;
            switch (this.pdfViewBox.ZoomMode)
            {
                case O2S.Components.PDFView4NET.PDFZoomMode.Custom:
                    this.ExplicitSetButtons(ToggleState.Off, ToggleState.Off);
                    foreach (RadItem item in this.TSButton_ZoomMenu.Items)
                    {
                        Telerik.WinControls.UI.RadMenuItem tst = item as Telerik.WinControls.UI.RadMenuItem;
                        if (tst == null)
                            continue;
                        if (tst.Text == s)
                            tst.ToggleState = ToggleState.On;
                        else
                            tst.ToggleState = ToggleState.Off;
                    } // foreach
                    break;
                case O2S.Components.PDFView4NET.PDFZoomMode.FitWidth:
                    this.ExplicitSetButtons(ToggleState.Off, ToggleState.On);
                    foreach (RadItem item in this.TSButton_ZoomMenu.Items)
                    {
                        Telerik.WinControls.UI.RadMenuItem tst = item as Telerik.WinControls.UI.RadMenuItem;
                        if (tst == null)
                            continue;
                        if (tst == this.ZoomMenu_FitWidth)
                            tst.ToggleState = ToggleState.On;
                        else
                            tst.ToggleState = ToggleState.Off;
                    } // foreach
                    break;
                case O2S.Components.PDFView4NET.PDFZoomMode.FitPage:
                    this.ExplicitSetButtons(ToggleState.On, ToggleState.Off);
                    foreach (RadItem item in this.TSButton_ZoomMenu.Items)
                    {
                        Telerik.WinControls.UI.RadMenuItem tst = item as Telerik.WinControls.UI.RadMenuItem;
                        if (tst == null)
                            continue;
                        if (tst == this.ZoomMenu_FitPage)
                            tst.ToggleState = ToggleState.On;
                        else
                            tst.ToggleState = ToggleState.Off;
                    } // foreach
                    break;
            } // switch

        } // SetZoomModeControls

        bool explicitSet;

        /// <summary>
        /// explicitSet is true only around these two assignments, so the ToggleStateChanging
        /// handlers accept changes made here and cancel the rest.
        /// </summary>
        void ExplicitSetButtons(ToggleState fitPage, ToggleState fitWidth)
        {
            this.explicitSet = true;
            this.TSButton_FitPage.ToggleState = fitPage;
            this.TSButton_FitWidth.ToggleState = fitWidth;
            this.explicitSet = false;
        } // ExplicitSetButtons

        /// <summary>
        /// Set while TSButton_FitPage_ToggleStateChanged adjusts the fit-width button. While it is
        /// set, fit-page toggle changes are cancelled.
        /// </summary>
        bool settingFitPageToggle;
        void TSButton_FitPage_ToggleStateChanging(object sender, StateChangingEventArgs args)
        {
            if (this.settingFitPageToggle)
            {
                args.Cancel = true;
                return;
            }
            // Outside ExplicitSetButtons every toggle change is cancelled, so the toggle shows the
            // PDF view's zoom mode rather than the user's click.
            if (!this.explicitSet)
                args.Cancel = true;
        } // TSButton_FitPage_ToggleStateChanging

        /// <summary>
        /// Set while TSButton_FitWidth_ToggleStateChanged adjusts the fit-page button. While it is
        /// set, fit-width toggle changes are cancelled.
        /// </summary>
        bool settingFitWidthToggle;
        void TSButton_FitWidth_ToggleStateChanging(object sender, StateChangingEventArgs args)
        {
            if (this.settingFitWidthToggle)
            {
                args.Cancel = true;
                return;
            }
            if (!this.explicitSet)
                args.Cancel = true;
        } // TSButton_FitWidth_ToggleStateChanging

        /// <summary>
        /// Keeps the two fit toggles exclusive: when fit page changes while fit width is on, fit
        /// width is switched off.
        /// </summary>
        void TSButton_FitPage_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            this.settingFitPageToggle = true;
            if (this.TSButton_FitWidth.ToggleState == ToggleState.On)
            {
                this.TSButton_FitWidth.ToggleState = ToggleState.Off;
            } // if
            this.settingFitPageToggle = false;
        } // TSButton_FitPage_ToggleStateChanged

        /// <summary>
        /// The mirror of the fit-page handler: when fit width changes while fit page is on, fit
        /// page is switched off.
        /// </summary>
        void TSButton_FitWidth_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            this.settingFitWidthToggle = true;
            if (this.TSButton_FitPage.ToggleState == ToggleState.On)
            {
                this.TSButton_FitPage.ToggleState = ToggleState.Off;
            } // if
            this.settingFitWidthToggle = false;
        } // TSButton_FitWidth_ToggleStateChanged

        /// Clean up any resources being used.
        /// true if managed resources should be disposed; otherwise, false.
        protected override void Dispose(bool disposing)
        {
            // The text control and the PDF view are unsubscribed from this control's handlers
            // before they are disposed, so no event can reach a disposed owner during teardown.
            // They are then removed from Controls.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                } // if
                if (this.textControl1 != null && !this.textControl1.IsDisposed)
                {
                    this.textControl1.HypertextLinkClicked -= new TXTextControl.HypertextLinkEventHandler(this.textControl1_HypertextLinkClicked);
                    this.textControl1.TextChanged -= new System.EventHandler(this.textControl1_TextChanged);
                    this.textControl1.Dispose();
                    this.Controls.Remove(this.textControl1);
                } // if
                // References to the diagnostic and the source are dropped so the disposed control
                // no longer holds them.
                if (this._diagnostic != null)
                    this._diagnostic = null;
                if (this.pdfViewBox != null && !this.pdfViewBox.IsDisposed)
                {
                    this.pdfViewBox.PageCountChanged -= new System.EventHandler(this.HandlePdfPageCountChanged);
                    this.pdfViewBox.Dispose();
                    this.Controls.Remove(this.pdfViewBox);
                } // if
                if (this.source != null)
                    this.source = null;
            } // if

            base.Dispose(disposing);
        } // Dispose

        #region Component Designer generated code

        /// <summary>
        /// Designer container for components created in InitializeComponent, disposed first in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// Initializes the component.
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DescriptionControl));
            this.commandBar1 = new Telerik.WinControls.UI.RadCommandBar();
            this.rowElement1 = new Telerik.WinControls.UI.CommandBarRowElement();
            this.toolStrip1 = new Telerik.WinControls.UI.CommandBarStripElement();
            this.tsZoomOut = new Telerik.WinControls.UI.CommandBarButton();
            this.tsZoomIn = new Telerik.WinControls.UI.CommandBarButton();
            this.TSTextBox_ZoomPct = new Telerik.WinControls.UI.CommandBarTextBox();
            this.TSButton_ZoomMenu = new Telerik.WinControls.UI.CommandBarDropDownButton();
            this.ZoomMenu_10 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_25 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_50 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_75 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_100 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_125 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_150 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_200 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_400 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_800 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_1600 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_2400 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_3200 = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_6400 = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripSeparator6 = new Telerik.WinControls.UI.RadMenuSeparatorItem();
            this.ZoomMenu_FitPage = new Telerik.WinControls.UI.RadMenuItem();
            this.ZoomMenu_FitWidth = new Telerik.WinControls.UI.RadMenuItem();
            this.toolStripSeparator5 = new Telerik.WinControls.UI.CommandBarSeparator();
            this.TSButton_FitWidth = new Telerik.WinControls.UI.CommandBarToggleButton();
            this.TSButton_FitPage = new Telerik.WinControls.UI.CommandBarToggleButton();
            this.toolStripSeparator2 = new Telerik.WinControls.UI.CommandBarSeparator();
            this.TSButton_PageUp = new Telerik.WinControls.UI.CommandBarButton();
            this.TSButton_PageDown = new Telerik.WinControls.UI.CommandBarButton();
            this.TSTextBox_Page = new Telerik.WinControls.UI.CommandBarTextBox();
            this.TSLabel_PageCount = new Telerik.WinControls.UI.CommandBarLabel();
            this.toolStripSeparator3 = new Telerik.WinControls.UI.CommandBarSeparator();
            this.TSTextBox_SearchText = new Telerik.WinControls.UI.CommandBarTextBox();
            this.TSButton_Find = new Telerik.WinControls.UI.CommandBarButton();
            this.textControl1 = new TXTextControl.TextControl();
            this.pdfViewBox = new PDFViewBox();
            ((System.ComponentModel.ISupportInitialize)(this.commandBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // commandBar1
            // 
            this.commandBar1.Location = new System.Drawing.Point(0, 0);
            this.commandBar1.Margin = new System.Windows.Forms.Padding(0);
            this.commandBar1.Name = "commandBar1";
            this.commandBar1.Rows.AddRange(new Telerik.WinControls.UI.CommandBarRowElement[] {
            this.rowElement1});
            this.commandBar1.Size = new System.Drawing.Size(799, 200);
            this.commandBar1.TabIndex = 0;
            this.commandBar1.ThemeName = "EDVTheme";
            // 
            // rowElement1
            // 
            this.rowElement1.AutoSize = true;
            this.rowElement1.MinSize = new System.Drawing.Size(65, 65);
            this.rowElement1.Name = "rowElement1";
            this.rowElement1.Strips.AddRange(new Telerik.WinControls.UI.CommandBarStripElement[] {
            this.toolStrip1});
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = true;
            this.toolStrip1.Grip.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            this.toolStrip1.Items.AddRange(new Telerik.WinControls.UI.RadCommandBarBaseItem[] {
            this.tsZoomOut,
            this.tsZoomIn,
            this.TSTextBox_ZoomPct,
            this.TSButton_ZoomMenu,
            this.toolStripSeparator5,
            this.TSButton_FitWidth,
            this.TSButton_FitPage,
            this.toolStripSeparator2,
            this.TSButton_PageUp,
            this.TSButton_PageDown,
            this.TSTextBox_Page,
            this.TSLabel_PageCount,
            this.toolStripSeparator3,
            this.TSTextBox_SearchText,
            this.TSButton_Find});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.OverflowButton.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            this.toolStrip1.StretchHorizontally = true;
            this.toolStrip1.StretchVertically = true;
            this.toolStrip1.Text = "";
            ((Telerik.WinControls.UI.RadCommandBarGrip)(this.toolStrip1.GetChildAt(0))).Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            ((Telerik.WinControls.UI.RadCommandBarOverflowButton)(this.toolStrip1.GetChildAt(2))).Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            // 
            // tsZoomOut
            // 
            this.tsZoomOut.DrawImage = true;
            this.tsZoomOut.DrawText = false;
            this.tsZoomOut.Image = null;
            this.tsZoomOut.ImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.tsZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsZoomOut.Margin = new System.Windows.Forms.Padding(4);
            this.tsZoomOut.MaxSize = new System.Drawing.Size(5, 11);
            this.tsZoomOut.MinSize = new System.Drawing.Size(11, 11);
            this.tsZoomOut.Name = "tsZoomOut";
            this.tsZoomOut.Padding = new System.Windows.Forms.Padding(3);
            this.tsZoomOut.SmallImage = ((System.Drawing.Image)(resources.GetObject("tsZoomOut.SmallImage")));
            this.tsZoomOut.Text = "Zoom out";
            this.tsZoomOut.ToolTipText = "Zoom out";
            this.tsZoomOut.Click += new System.EventHandler(this.tsZoomOut_Click);
            // 
            // tsZoomIn
            // 
            this.tsZoomIn.DrawImage = true;
            this.tsZoomIn.DrawText = false;
            this.tsZoomIn.Image = null;
            this.tsZoomIn.ImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.tsZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsZoomIn.Margin = new System.Windows.Forms.Padding(4);
            this.tsZoomIn.MaxSize = new System.Drawing.Size(5, 11);
            this.tsZoomIn.MinSize = new System.Drawing.Size(11, 11);
            this.tsZoomIn.Name = "tsZoomIn";
            this.tsZoomIn.Padding = new System.Windows.Forms.Padding(3);
            this.tsZoomIn.SmallImage = ((System.Drawing.Image)(resources.GetObject("tsZoomIn.SmallImage")));
            this.tsZoomIn.Text = "Zoom in";
            this.tsZoomIn.ToolTipText = "Zoom in";
            this.tsZoomIn.Click += new System.EventHandler(this.tsZoomIn_Click);
            // 
            // TSTextBox_ZoomPct
            // 
            this.TSTextBox_ZoomPct.BorderBoxStyle = Telerik.WinControls.BorderBoxStyle.SingleBorder;
            this.TSTextBox_ZoomPct.Name = "TSTextBox_ZoomPct";
            this.TSTextBox_ZoomPct.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TSTextBox_ZoomPct_KeyDown);
            // 
            // TSButton_ZoomMenu
            // 
            this.TSButton_ZoomMenu.AutoSize = false;
            this.TSButton_ZoomMenu.Bounds = new System.Drawing.Rectangle(0, 0, 47, 44);
            this.TSButton_ZoomMenu.DrawImage = false;
            this.TSButton_ZoomMenu.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_ZoomMenu.Image")));
            this.TSButton_ZoomMenu.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.ZoomMenu_10,
            this.ZoomMenu_25,
            this.ZoomMenu_50,
            this.ZoomMenu_75,
            this.ZoomMenu_100,
            this.ZoomMenu_125,
            this.ZoomMenu_150,
            this.ZoomMenu_200,
            this.ZoomMenu_400,
            this.ZoomMenu_800,
            this.ZoomMenu_1600,
            this.ZoomMenu_2400,
            this.ZoomMenu_3200,
            this.ZoomMenu_6400,
            this.toolStripSeparator6,
            this.ZoomMenu_FitPage,
            this.ZoomMenu_FitWidth});
            this.TSButton_ZoomMenu.Margin = new System.Windows.Forms.Padding(0, 9, 0, 8);
            this.TSButton_ZoomMenu.MaxSize = new System.Drawing.Size(47, 44);
            this.TSButton_ZoomMenu.MinSize = new System.Drawing.Size(47, 44);
            this.TSButton_ZoomMenu.Name = "TSButton_ZoomMenu";
            this.TSButton_ZoomMenu.Text = "";
            this.TSButton_ZoomMenu.ToolTipText = "";
            // 
            // ZoomMenu_10
            // 
            this.ZoomMenu_10.Name = "ZoomMenu_10";
            this.ZoomMenu_10.Text = "10%";
            this.ZoomMenu_10.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_25
            // 
            this.ZoomMenu_25.Name = "ZoomMenu_25";
            this.ZoomMenu_25.Text = "25%";
            this.ZoomMenu_25.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_50
            // 
            this.ZoomMenu_50.Name = "ZoomMenu_50";
            this.ZoomMenu_50.Text = "50%";
            this.ZoomMenu_50.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_75
            // 
            this.ZoomMenu_75.Name = "ZoomMenu_75";
            this.ZoomMenu_75.Text = "75%";
            this.ZoomMenu_75.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_100
            // 
            this.ZoomMenu_100.Name = "ZoomMenu_100";
            this.ZoomMenu_100.Text = "100%";
            this.ZoomMenu_100.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_125
            // 
            this.ZoomMenu_125.Name = "ZoomMenu_125";
            this.ZoomMenu_125.Text = "125%";
            this.ZoomMenu_125.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_150
            // 
            this.ZoomMenu_150.Name = "ZoomMenu_150";
            this.ZoomMenu_150.Text = "150%";
            this.ZoomMenu_150.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_200
            // 
            this.ZoomMenu_200.Name = "ZoomMenu_200";
            this.ZoomMenu_200.Text = "200%";
            this.ZoomMenu_200.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_400
            // 
            this.ZoomMenu_400.Name = "ZoomMenu_400";
            this.ZoomMenu_400.Text = "400%";
            this.ZoomMenu_400.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_800
            // 
            this.ZoomMenu_800.Name = "ZoomMenu_800";
            this.ZoomMenu_800.Text = "800%";
            this.ZoomMenu_800.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_1600
            // 
            this.ZoomMenu_1600.Name = "ZoomMenu_1600";
            this.ZoomMenu_1600.Text = "1600%";
            this.ZoomMenu_1600.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_2400
            // 
            this.ZoomMenu_2400.Name = "ZoomMenu_2400";
            this.ZoomMenu_2400.Text = "2400%";
            this.ZoomMenu_2400.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_3200
            // 
            this.ZoomMenu_3200.Name = "ZoomMenu_3200";
            this.ZoomMenu_3200.Text = "3200%";
            this.ZoomMenu_3200.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_6400
            // 
            this.ZoomMenu_6400.Name = "ZoomMenu_6400";
            this.ZoomMenu_6400.Text = "6400%";
            this.ZoomMenu_6400.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ZoomMenu_FitPage
            // 
            this.ZoomMenu_FitPage.Name = "ZoomMenu_FitPage";
            this.ZoomMenu_FitPage.Text = "Page Fit";
            this.ZoomMenu_FitPage.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // ZoomMenu_FitWidth
            // 
            this.ZoomMenu_FitWidth.Name = "ZoomMenu_FitWidth";
            this.ZoomMenu_FitWidth.Text = "Width Fit";
            this.ZoomMenu_FitWidth.Click += new System.EventHandler(this.ZoomMenu_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.DisplayName = null;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.VisualSeparator = false;
            // 
            // TSButton_FitWidth
            // 
            this.TSButton_FitWidth.Image = null;
            this.TSButton_FitWidth.ImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.TSButton_FitWidth.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSButton_FitWidth.Margin = new System.Windows.Forms.Padding(4);
            this.TSButton_FitWidth.MaxSize = new System.Drawing.Size(5, 11);
            this.TSButton_FitWidth.MinSize = new System.Drawing.Size(11, 11);
            this.TSButton_FitWidth.Name = "TSButton_FitWidth";
            this.TSButton_FitWidth.Padding = new System.Windows.Forms.Padding(3);
            this.TSButton_FitWidth.SmallImage = ((System.Drawing.Image)(resources.GetObject("TSButton_FitWidth.SmallImage")));
            this.TSButton_FitWidth.Text = "Fit width";
            this.TSButton_FitWidth.Click += new System.EventHandler(this.TSButton_FitWidth_Click);
            // 
            // TSButton_FitPage
            // 
            this.TSButton_FitPage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TSButton_FitPage.Image = null;
            this.TSButton_FitPage.ImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.TSButton_FitPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSButton_FitPage.Margin = new System.Windows.Forms.Padding(4);
            this.TSButton_FitPage.MaxSize = new System.Drawing.Size(5, 11);
            this.TSButton_FitPage.MinSize = new System.Drawing.Size(11, 11);
            this.TSButton_FitPage.Name = "TSButton_FitPage";
            this.TSButton_FitPage.Padding = new System.Windows.Forms.Padding(3);
            this.TSButton_FitPage.SmallImage = ((System.Drawing.Image)(resources.GetObject("TSButton_FitPage.SmallImage")));
            this.TSButton_FitPage.Text = "Fit page";
            this.TSButton_FitPage.ToggleState = Telerik.WinControls.Enumerations.ToggleState.On;
            this.TSButton_FitPage.Click += new System.EventHandler(this.TSButton_FitPage_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.DisplayName = null;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.VisualSeparator = false;
            // 
            // TSButton_PageUp
            // 
            this.TSButton_PageUp.DrawImage = true;
            this.TSButton_PageUp.DrawText = false;
            this.TSButton_PageUp.Image = null;
            this.TSButton_PageUp.ImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.TSButton_PageUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSButton_PageUp.Margin = new System.Windows.Forms.Padding(4);
            this.TSButton_PageUp.MaxSize = new System.Drawing.Size(5, 11);
            this.TSButton_PageUp.MinSize = new System.Drawing.Size(11, 11);
            this.TSButton_PageUp.Name = "TSButton_PageUp";
            this.TSButton_PageUp.Padding = new System.Windows.Forms.Padding(3);
            this.TSButton_PageUp.SmallImage = ((System.Drawing.Image)(resources.GetObject("TSButton_PageUp.SmallImage")));
            this.TSButton_PageUp.Text = "Page up";
            this.TSButton_PageUp.ToolTipText = "Page up";
            this.TSButton_PageUp.Click += new System.EventHandler(this.TSButton_PageUp_Click);
            // 
            // TSButton_PageDown
            // 
            this.TSButton_PageDown.DrawImage = true;
            this.TSButton_PageDown.DrawText = false;
            this.TSButton_PageDown.Image = null;
            this.TSButton_PageDown.ImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.TSButton_PageDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSButton_PageDown.Margin = new System.Windows.Forms.Padding(4);
            this.TSButton_PageDown.MaxSize = new System.Drawing.Size(5, 11);
            this.TSButton_PageDown.MinSize = new System.Drawing.Size(11, 11);
            this.TSButton_PageDown.Name = "TSButton_PageDown";
            this.TSButton_PageDown.Padding = new System.Windows.Forms.Padding(3);
            this.TSButton_PageDown.SmallImage = ((System.Drawing.Image)(resources.GetObject("TSButton_PageDown.SmallImage")));
            this.TSButton_PageDown.Text = "Paeg Down";
            this.TSButton_PageDown.ToolTipText = "Paeg Down";
            this.TSButton_PageDown.Click += new System.EventHandler(this.TSButton_PageDown_Click);
            // 
            // TSTextBox_Page
            // 
            this.TSTextBox_Page.Name = "TSTextBox_Page";
            this.TSTextBox_Page.Text = "";
            this.TSTextBox_Page.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TSTextBox_Page.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TSTextBox_Page_KeyDown);
            // 
            // TSLabel_PageCount
            // 
            this.TSLabel_PageCount.AutoSize = true;
            this.TSLabel_PageCount.Name = "TSLabel_PageCount";
            this.TSLabel_PageCount.Text = "of 30";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.VisualSeparator = false;
            // 
            // TSTextBox_SearchText
            // 
            this.TSTextBox_SearchText.Name = "TSTextBox_SearchText";
            this.TSTextBox_SearchText.Text = "";
            // 
            // TSButton_Find
            // 
            this.TSButton_Find.DrawImage = false;
            this.TSButton_Find.DrawText = true;
            this.TSButton_Find.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_Find.Image")));
            this.TSButton_Find.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TSButton_Find.Margin = new System.Windows.Forms.Padding(4);
            this.TSButton_Find.MaxSize = new System.Drawing.Size(5, 11);
            this.TSButton_Find.MinSize = new System.Drawing.Size(11, 11);
            this.TSButton_Find.Name = "TSButton_Find";
            this.TSButton_Find.Padding = new System.Windows.Forms.Padding(3);
            this.TSButton_Find.Text = "Search";
            this.TSButton_Find.Click += new System.EventHandler(this.TSButton_Find_Click);
            // 
            // textControl1
            // 
            this.textControl1.EditMode = TXTextControl.EditMode.ReadOnly;
            this.textControl1.Location = new System.Drawing.Point(3, 71);
            this.textControl1.Name = "textControl1";
            this.textControl1.Size = new System.Drawing.Size(490, 491);
            this.textControl1.TabIndex = 78;
            this.textControl1.ViewMode = TXTextControl.ViewMode.Draft;
            this.textControl1.HypertextLinkClicked += new TXTextControl.HypertextLinkEventHandler(this.textControl1_HypertextLinkClicked);
            this.textControl1.TextChanged += new System.EventHandler(this.textControl1_TextChanged);
            // 
            // pdfViewBox
            // 
            this.pdfViewBox.Diagnostic = null;
            this.pdfViewBox.Location = new System.Drawing.Point(3, 121);
            this.pdfViewBox.Name = "pdfViewBox";
            this.pdfViewBox.PageCount = 0;
            this.pdfViewBox.Size = new System.Drawing.Size(490, 492);
            this.pdfViewBox.TabIndex = 0;
            this.pdfViewBox.Zoom = 1D;
            this.pdfViewBox.ZoomMode = O2S.Components.PDFView4NET.PDFZoomMode.Custom;
            this.pdfViewBox.PageCountChanged += new System.EventHandler(this.HandlePdfPageCountChanged);
            // 
            // DescriptionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pdfViewBox);
            this.Controls.Add(this.commandBar1);
            this.Controls.Add(this.textControl1);
            this.Name = "DescriptionControl";
            ((System.ComponentModel.ISupportInitialize)(this.commandBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        } // InitializeComponent

        private Telerik.WinControls.UI.RadCommandBar commandBar1;
        private Telerik.WinControls.UI.CommandBarRowElement rowElement1;
        private Telerik.WinControls.UI.CommandBarStripElement toolStrip1;
        private Telerik.WinControls.UI.CommandBarButton TSButton_PageUp;
        private Telerik.WinControls.UI.CommandBarButton TSButton_PageDown;
        private Telerik.WinControls.UI.CommandBarTextBox TSTextBox_Page;
        private Telerik.WinControls.UI.CommandBarLabel TSLabel_PageCount;
        /// <summary>
        /// The designer starts the editor as ReadOnly in Draft view and wires its link and
        /// text-changed events to this class.
        /// </summary>
        private TextControl textControl1;
        /// <summary>
        /// The designer starts the PDF view in Custom zoom mode at factor 1 and subscribes
        /// HandlePdfPageCountChanged to its PageCountChanged event.
        /// </summary>
        private PDFViewBox pdfViewBox;
        private Telerik.WinControls.UI.CommandBarTextBox TSTextBox_SearchText;
        private Telerik.WinControls.UI.CommandBarButton TSButton_Find;
        private Telerik.WinControls.UI.CommandBarSeparator toolStripSeparator2;
        private Telerik.WinControls.UI.CommandBarSeparator toolStripSeparator3;
        /// <summary>
        /// Internal rather than private, so other types in the assembly can reach the zoom buttons.
        /// </summary>
        internal Telerik.WinControls.UI.CommandBarButton tsZoomOut;
        internal Telerik.WinControls.UI.CommandBarButton tsZoomIn;
        private Telerik.WinControls.UI.CommandBarTextBox TSTextBox_ZoomPct;
        private Telerik.WinControls.UI.CommandBarDropDownButton TSButton_ZoomMenu;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_10;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_25;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_50;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_75;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_100;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_125;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_150;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_200;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_400;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_800;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_1600;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_2400;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_3200;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_6400;
        private Telerik.WinControls.UI.RadMenuSeparatorItem toolStripSeparator6;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_FitPage;
        private Telerik.WinControls.UI.RadMenuItem ZoomMenu_FitWidth;
        private Telerik.WinControls.UI.CommandBarToggleButton TSButton_FitWidth;
        private Telerik.WinControls.UI.CommandBarToggleButton TSButton_FitPage;
        private Telerik.WinControls.UI.CommandBarSeparator toolStripSeparator5;
        #endregion

        /// <summary>
        /// Replaces the default layout with DoLayout. It always returns false, meaning the parent
        /// does not need another layout pass. It skips work when the container is not a
        /// DescriptionControl, has not been loaded, or has no command bar yet.
        /// </summary>
        class CustomLayoutEngine : LayoutEngine
        {
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                DescriptionControl ctl = container as DescriptionControl;
                if (ctl == null)
                    return false;
                if (!ctl.isLoaded)
                    return false;
                if (ctl.commandBar1 == null)
                    return false;
                ctl.DoLayout();
                return false;
            } // Layout
        } // CustomLayoutEngine
    } // class DescriptionControl
} // namespace EVRALIX.Project.Info
