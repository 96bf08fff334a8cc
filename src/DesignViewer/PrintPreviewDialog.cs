/*
 * Shows a print preview of the design with a toolbar for printing, page setup and zoom. The
 * constructor builds a PrintDocument whose PrintPage handler renders the design into an oversized
 * bitmap and scales it onto the page. Zoom is driven by the Method property: setting it to a new
 * value calls ZoomByMethod, which updates the two toggle buttons and, for the fit modes, computes
 * the zoom from the control size and the paper size. Resizing and the print and page setup dialogs
 * reapply the current mode, while the zoom buttons and the zoom text box switch to ByPercent.
 */
using EVRALIX.Project.Design;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Views;
using EVRALIX.Utility;
using EVRALIX.Workbench;
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.WinControls.Enumerations;
using System.Drawing;

namespace DesignViewer
{
    /// <summary>
    /// PDF print preview window.
    /// </summary>
    public class PrintPreviewDialog : RadForm
    {
        #region Properties

        /// <summary>
        /// Supplies the design, session and view mode used to build the layout when each page is
        /// printed.
        /// </summary>
        public DesignViewerController Controller { get; private set; }

        /// <summary>
        /// Design painted onto each page and used to build the page's ViewDetails.
        /// </summary>
        public HierData Design { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a print preview dialog that shows the given design ready to print.
        /// </summary>
        /// <param name="design">The design to preview and print.</param>
        /// <param name="controller">The controller that owns the design and session.</param>
        public PrintPreviewDialog(HierData design, DesignViewerController controller)
        {
            InitializeComponent();
            Design = design;
            PrintDocument doc = new PrintDocument();
            // Margins are in hundredths of an inch, so 50 on each side is half an inch.
            doc.DefaultPageSettings.Margins = new Margins(50, 50, 50, 50);
            doc.PrintPage += new PrintPageEventHandler(this.Document_PrintPage);
            // Assigning the document lets the preview control generate its pages through
            // Document_PrintPage.
            printPreviewControl1.Document = doc;
            Controller = controller;
        }

        #endregion

        #region Event Handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The method field starts as ByPercent, so this assignment is a real change and runs
            // the first FitExtents zoom.
            this.Method = ZoomMethod.FitExtents;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Calls ZoomByMethod directly because the Method setter returns early when the mode is
            // unchanged, and fit modes must follow the new control size.
            ZoomByMethod();
        }

        void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            ViewDetails viewDetails = new ViewDetails(Design);
            // PageBounds is in hundredths of an inch, so a Letter page of 850 x 1100 gives a 5100
            // x 6600 pixel bitmap, later drawn back into the page bounds.
            Size size = new Size(6 * e.PageBounds.Width, 6 * e.PageBounds.Height);

            float dpiX = 0, dpiY = 0;
            // dpiX and dpiY start at 0 and are filled in by the helper before painting.
            DpiHelper.GetDpi(this, DpiType.Effective, ref dpiX, ref dpiY);

            using (Bitmap raster = new Bitmap(size.Width, size.Height))
            using (Graphics g = Graphics.FromImage(raster))
            {
                // A new layout is built for every page, sized to the bitmap and drawing into its
                // Graphics.
                layout = new DesignViewLayout(Controller.Design, null, Controller.Session, viewDetails, size, Controller.Session.ViewMode);
                layout.AlignTop = true;
                layout.AlignLeft = true;
                layout.Graphics = g;
                layout.MinimumMargin = new Padding(0, 0, 0, 0);
                // Fits the layout zoom to the bitmap only after the alignment, Graphics and zero
                // margin have been set.
                layout.FitZoomToView();
                Design.PaintAll(layout, Color.White, dpiX, dpiY);
                // Scales the bitmap down into the full page bounds before the bitmap and its
                // Graphics are disposed.
                e.Graphics.DrawImage(raster, e.PageBounds);
            }
        }
        #endregion

        #region ControlManipulation

        /// <summary>
        /// Opens the print options dialog box and prints the document if the user confirms.
        /// </summary>
        private void TSButton_Print_Click(object sender, EventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            pd.Document = printPreviewControl1.Document;
            if (pd.ShowDialog(this) == DialogResult.OK)
            {
                printPreviewControl1.Document.Print();
            }
            // Regenerates the preview and reapplies the zoom whether or not the user printed.
            printPreviewControl1.InvalidatePreview();
            ZoomByMethod();
            pd.Dispose();
        }

        /// <summary>
        /// Shows the Page Setup dialog box.
        /// </summary>
        private void TSButton_PageSettings_Click(object sender, EventArgs e)
        {
            PageSetupDialog psd = new PageSetupDialog();
            psd.Document = printPreviewControl1.Document;
            if (psd.ShowDialog(this) == DialogResult.OK)
            {
                // Paper size or orientation may have changed, so the preview is rebuilt and the
                // fit zoom recomputed.
                printPreviewControl1.InvalidatePreview();
                ZoomByMethod();
            }
        }

        /// <summary>
        /// Current zoom mode; its default value is ByPercent.
        /// </summary>
        private ZoomMethod method;
        public ZoomMethod Method
        {
            get { return this.method; }
            set
            {
                if (method == value) { return; }   // No change

                this.method = value;
                // Setup the toggle buttons to just be repressed
                ZoomByMethod();
            }
        }

        /// <summary>
        /// ByPercent only clears both toggle buttons and keeps the current zoom, while each fit
        /// mode sets its own button on and recomputes the zoom.
        /// </summary>
        private void ZoomByMethod()
        {
            switch (method)
            {
                case ZoomMethod.ByPercent:
                    TSButton_FitExtents.ToggleState = ToggleState.Off;
                    TSButton_FitWidth.ToggleState = ToggleState.Off;
                    break;

                case ZoomMethod.FitWidth:
                    FitWidth();
                    TSButton_FitExtents.ToggleState = ToggleState.Off;
                    TSButton_FitWidth.ToggleState = ToggleState.On;
                    break;
                case ZoomMethod.FitExtents:
                    TSButton_FitExtents.ToggleState = ToggleState.On;
                    TSButton_FitWidth.ToggleState = ToggleState.Off;
                    FitExtents();
                    break;
            }
        }

        /// <summary>
        /// Calculates the 'FitWidth' to set the Zoom property of the printPreviewControl to 
        /// by finding the scale of the bounds of the graphics control to the page width,
        /// sets the zoom property to this calculated 'FitWidth', and updates the zoom text box.
        /// </summary>
        private void FitWidth()
        {
            PageSettings pageSettings = printPreviewControl1.Document.DefaultPageSettings;
            PaperSize paperSize = pageSettings.PaperSize;
            // PaperSize keeps its portrait dimensions, so landscape uses the height as the page
            // width.
            int pageWidth = pageSettings.Landscape ? paperSize.Height : paperSize.Width;

            // With a 597 pixel wide control and an 850 wide page the zoom is 597 / 850, about
            // 0.70.
            double fitWidth = printPreviewControl1.Size.Width / (double)pageWidth;
            printPreviewControl1.Zoom = fitWidth;
            DisplayZoom();
        }

        /// <summary>
        /// Calculates the vertical and horizontal zoom factors to determine the smaller of the two factors 
        /// for the entire page to be visible (so we don't have to scroll at all), and then sets the zoom
        /// for the printPreviewControl to this factor, as well as updates the zoom text box.
        /// </summary>
        private void FitExtents()
        {
            PageSettings pageSettings = printPreviewControl1.Document.DefaultPageSettings;
            PaperSize paperSize = pageSettings.PaperSize;
            int pageWidth = pageSettings.Landscape ? paperSize.Height : paperSize.Width;
            int pageHeight = pageSettings.Landscape ? paperSize.Width : paperSize.Height;

            double widthZoom = printPreviewControl1.Size.Width / (double)pageWidth;
            double heightZoom = printPreviewControl1.Size.Height / (double)pageHeight;

            // For a 597 x 305 control and an 850 x 1100 page, 0.70 by width and about 0.28 by
            // height give 0.28, so the whole page fits.
            printPreviewControl1.Zoom = (widthZoom < heightZoom) ? widthZoom : heightZoom;
            DisplayZoom();
        }

        private void DisplayZoom()
        {
            // A zoom of 0.5 is shown as "Zoom: 50%".
            double zoom = printPreviewControl1.Zoom * 100;
            TSTextBox_Zoom.Text = string.Format("Zoom: {0}%", zoom);
        }

        public enum ZoomMethod
        {
            ByPercent,
            FitWidth,
            FitExtents,
        }

        private void TSButton_FitWidth_Click(object sender, EventArgs e)
        {
            this.Method = ZoomMethod.FitWidth;
        }

        private void TSButton_FitExtents_Click(object sender, EventArgs e)
        {
            this.Method = ZoomMethod.FitExtents;
        }

        private void TSButton_ZoomIn_Click(object sender, EventArgs e)
        {
            // Each click doubles the zoom; switching to ByPercent then clears the fit toggles
            // without changing the new zoom.
            printPreviewControl1.Zoom *= 2;
            DisplayZoom();
            this.Method = ZoomMethod.ByPercent;
        }

        private void TSButton_ZoomOut_Click(object sender, EventArgs e)
        {
            // Halves the zoom, so 1.0 becomes 0.5.
            printPreviewControl1.Zoom *= 1.0 / 2.0;
            this.Method = ZoomMethod.ByPercent;
            DisplayZoom();
        }

        private void TSTextBox_Zoom_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 13)    // Enter code
            {
                ProcessZoomPercent();
            }
            return;
        }

        private void TSTextBox_Zoom_Leave(object sender, EventArgs e)
        {
            ProcessZoomPercent();
        }

        private void ProcessZoomPercent()
        {
            string text = TSTextBox_Zoom.Text;
            double zoom;
            // Trims '%' from both ends, so "150%" parses to 150 and sets a zoom of 1.5; text that
            // fails to parse, zero or negative values leave the zoom unchanged.
            if (double.TryParse(text.Trim(new char[] { '%' }), out zoom) && zoom > 0)   // successful parse
            {
                // Compares before assigning so the mode only drops to ByPercent when the entered
                // value differs from the current zoom.
                bool changed = printPreviewControl1.Zoom != zoom / 100;
                printPreviewControl1.Zoom = zoom / 100;
                // Set the Method property to custom. we do niot need this if the zoom value does not change
                if (changed)
                    Method = ZoomMethod.ByPercent;
            }
            return;
        }
        #endregion

        #region Cleanup

        protected override void Dispose(bool disposing)
        {
            // components is null unless designer components were added to it.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated setup that creates the preview control and the command bar, wires
        /// every toolbar handler and docks the bar above the preview.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintPreviewDialog));
            this.printPreviewControl1 = new System.Windows.Forms.PrintPreviewControl();
            this.commandBar = new Telerik.WinControls.UI.RadCommandBar();
            this.rowElement = new Telerik.WinControls.UI.CommandBarRowElement();
            this.toolStrip1 = new Telerik.WinControls.UI.CommandBarStripElement();
            this.TSButton_Print = new Telerik.WinControls.UI.CommandBarButton();
            this.TSButton_PageSettings = new Telerik.WinControls.UI.CommandBarButton();
            this.toolStripSeparator1 = new Telerik.WinControls.UI.CommandBarSeparator();
            this.TSButton_ZoomIn = new Telerik.WinControls.UI.CommandBarButton();
            this.TSButton_ZoomOut = new Telerik.WinControls.UI.CommandBarButton();
            this.TSLabel_Zoom = new Telerik.WinControls.UI.CommandBarLabel();
            this.TSTextBox_Zoom = new Telerik.WinControls.UI.CommandBarTextBox();
            this.TSButton_FitWidth = new Telerik.WinControls.UI.CommandBarToggleButton();
            this.TSButton_FitExtents = new Telerik.WinControls.UI.CommandBarToggleButton();
            this.EDVTheme = new DesignViewer.Themes.EDVTheme();
            ((System.ComponentModel.ISupportInitialize)(this.commandBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // printPreviewControl1
            // 
            this.printPreviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.printPreviewControl1.Location = new System.Drawing.Point(1, 73);
            this.printPreviewControl1.Name = "printPreviewControl1";
            this.printPreviewControl1.Size = new System.Drawing.Size(597, 305);
            this.printPreviewControl1.TabIndex = 0;
            this.printPreviewControl1.Zoom = 1D;
            // 
            // commandBar
            // 
            this.commandBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.commandBar.Location = new System.Drawing.Point(1, 1);
            this.commandBar.Name = "commandBar";
            this.commandBar.Rows.AddRange(new Telerik.WinControls.UI.CommandBarRowElement[] {
            this.rowElement});
            this.commandBar.Size = new System.Drawing.Size(597, 73);
            this.commandBar.TabIndex = 2;
            // 
            // rowElement
            // 
            this.rowElement.MinSize = new System.Drawing.Size(65, 65);
            this.rowElement.Text = "";
            this.rowElement.Strips.AddRange(new Telerik.WinControls.UI.CommandBarStripElement[] {
            this.toolStrip1});
            // 
            // toolStrip1
            // 
            this.toolStrip1.DisplayName = "Command Bar Strip 1";
            this.toolStrip1.Grip.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            this.toolStrip1.Items.AddRange(new Telerik.WinControls.UI.RadCommandBarBaseItem[] {
            this.TSButton_Print,
            this.TSButton_PageSettings,
            this.toolStripSeparator1,
            this.TSButton_ZoomIn,
            this.TSButton_ZoomOut,
            this.TSLabel_Zoom,
            this.TSTextBox_Zoom,
            this.TSButton_FitWidth,
            this.TSButton_FitExtents});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.OverflowButton.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            this.toolStrip1.StretchHorizontally = true;
            this.toolStrip1.Text = "";
            // 
            // 
            // 
            ((Telerik.WinControls.UI.RadCommandBarGrip)(this.toolStrip1.GetChildAt(0))).Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            ((Telerik.WinControls.UI.RadCommandBarOverflowButton)(this.toolStrip1.GetChildAt(2))).Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            // 
            // TSButton_Print
            // 
            this.TSButton_Print.DisplayStyle = Telerik.WinControls.DisplayStyle.ImageAndText;
            this.TSButton_Print.DrawText = true;
            this.TSButton_Print.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_Print.Image")));
            this.TSButton_Print.ImageAlignment = System.Drawing.ContentAlignment.BottomLeft;
            this.TSButton_Print.Name = "TSButton_Print";
            this.TSButton_Print.Text = "Print";
            this.TSButton_Print.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.TSButton_Print.Click += new System.EventHandler(this.TSButton_Print_Click);
            // 
            // TSButton_PageSettings
            // 
            this.TSButton_PageSettings.DisplayStyle = Telerik.WinControls.DisplayStyle.ImageAndText;
            this.TSButton_PageSettings.DrawText = true;
            this.TSButton_PageSettings.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_PageSettings.Image")));
            this.TSButton_PageSettings.ImageAlignment = System.Drawing.ContentAlignment.BottomLeft;
            this.TSButton_PageSettings.Name = "TSButton_PageSettings";
            this.TSButton_PageSettings.Text = "Page Settings";
            this.TSButton_PageSettings.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.TSButton_PageSettings.Click += new System.EventHandler(this.TSButton_PageSettings_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // TSButton_ZoomIn
            // 
            this.TSButton_ZoomIn.DisplayStyle = Telerik.WinControls.DisplayStyle.ImageAndText;
            this.TSButton_ZoomIn.DrawText = true;
            this.TSButton_ZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_ZoomIn.Image")));
            this.TSButton_ZoomIn.Name = "TSButton_ZoomIn";
            this.TSButton_ZoomIn.Text = "Zoom In";
            this.TSButton_ZoomIn.Click += new System.EventHandler(this.TSButton_ZoomIn_Click);
            // 
            // TSButton_ZoomOut
            // 
            this.TSButton_ZoomOut.DisplayStyle = Telerik.WinControls.DisplayStyle.ImageAndText;
            this.TSButton_ZoomOut.DrawText = true;
            this.TSButton_ZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_ZoomOut.Image")));
            this.TSButton_ZoomOut.Name = "TSButton_ZoomOut";
            this.TSButton_ZoomOut.Text = "Zoom Out";
            this.TSButton_ZoomOut.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.TSButton_ZoomOut.Click += new System.EventHandler(this.TSButton_ZoomOut_Click);
            // 
            // TSLabel_Zoom
            // 
            this.TSLabel_Zoom.DisplayName = "TSLabel_Zoom";
            this.TSLabel_Zoom.Name = "TSLabel_Zoom";
            this.TSLabel_Zoom.Text = "";
            // 
            // TSTextBox_Zoom
            // 
            this.TSTextBox_Zoom.DisplayName = "TSTextBox_Zoom";
            this.TSTextBox_Zoom.Name = "TSTextBox_Zoom";
            this.TSTextBox_Zoom.Text = "Zoom: 100.0%";
            this.TSTextBox_Zoom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TSTextBox_Zoom_KeyDown);
            this.TSTextBox_Zoom.Leave += new System.EventHandler(this.TSTextBox_Zoom_Leave);
            // 
            // TSButton_FitWidth
            // 
            this.TSButton_FitWidth.DisplayStyle = Telerik.WinControls.DisplayStyle.ImageAndText;
            this.TSButton_FitWidth.DrawText = true;
            this.TSButton_FitWidth.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_FitWidth.Image")));
            this.TSButton_FitWidth.Name = "TSButton_FitWidth";
            this.TSButton_FitWidth.Text = "Fit to Width";
            this.TSButton_FitWidth.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.TSButton_FitWidth.Click += new System.EventHandler(this.TSButton_FitWidth_Click);
            // 
            // TSButton_FitExtents
            // 
            this.TSButton_FitExtents.DisplayStyle = Telerik.WinControls.DisplayStyle.ImageAndText;
            this.TSButton_FitExtents.DrawText = true;
            this.TSButton_FitExtents.Image = ((System.Drawing.Image)(resources.GetObject("TSButton_FitExtents.Image")));
            this.TSButton_FitExtents.Name = "TSButton_FitExtents";
            this.TSButton_FitExtents.Text = "Fit to Page";
            this.TSButton_FitExtents.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.TSButton_FitExtents.Click += new System.EventHandler(this.TSButton_FitExtents_Click);
            // 
            // PrintPreviewDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(599, 308);
            this.Controls.Add(this.printPreviewControl1);
            this.Controls.Add(this.commandBar);
            this.MinimizeBox = false;
            this.Name = "PrintPreviewDialog";
            this.ShowIcon = false;
            this.Text = "PDF Print Preview";
            ((System.ComponentModel.ISupportInitialize)(this.commandBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private PrintPreviewControl printPreviewControl1;
        private RadCommandBar commandBar;
        private CommandBarRowElement rowElement;
        private CommandBarStripElement toolStrip1;
        private CommandBarButton TSButton_Print;
        private CommandBarButton TSButton_PageSettings;
        private CommandBarSeparator toolStripSeparator1;
        private CommandBarButton TSButton_ZoomIn;
        private CommandBarButton TSButton_ZoomOut;
        private CommandBarLabel TSLabel_Zoom;
        private CommandBarTextBox TSTextBox_Zoom;
        private CommandBarToggleButton TSButton_FitWidth;
        private CommandBarToggleButton TSButton_FitExtents;
        private DesignViewer.Themes.EDVTheme EDVTheme;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the layout built for the most recently printed page and is replaced on each
        /// PrintPage call.
        /// </summary>
        private DesignViewLayout layout;
        #endregion
    }
}
