namespace EVRALIX.Controls.DiagnosticFlow
{
    public class NodeLayoutPaintSettingsForm2 : Telerik.WinControls.UI.RadForm
    {
        private System.ComponentModel.IContainer components = null;
        private NodeLayoutPaintSettingsControl2 nodeLayoutPaintSettingsControl1;
        private DesignViewer.Themes.EDVTheme EDVTheme;

        public NodeLayoutPaintSettingsForm2(EVRALIX.Project.ProjectData design, NodeLayoutPaintSettings settings)
        {
            InitializeComponent();
            nodeLayoutPaintSettingsControl1.SetSetting(settings, design);
        }

        protected override void OnStyleChanged(System.EventArgs e)
        {
            base.OnStyleChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.nodeLayoutPaintSettingsControl1 = new NodeLayoutPaintSettingsControl2();
            this.EDVTheme = new DesignViewer.Themes.EDVTheme();
            this.SuspendLayout();

            //
            // NodeLayoutPaintSettingsControl1
            //
            this.nodeLayoutPaintSettingsControl1.BackColor = System.Drawing.Color.Transparent;
            this.nodeLayoutPaintSettingsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nodeLayoutPaintSettingsControl1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nodeLayoutPaintSettingsControl1.Location = new System.Drawing.Point(0, 0);
            this.nodeLayoutPaintSettingsControl1.Name = "nodeLayoutPaintSettingsControl1";
            this.nodeLayoutPaintSettingsControl1.Size = new System.Drawing.Size(650, 475);
            this.nodeLayoutPaintSettingsControl1.TabIndex = 0;

            // 
            // NodeLayoutPaintSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(650, 475);
            this.Controls.Add(nodeLayoutPaintSettingsControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NodeLayoutPaintSettingsForm";
            this.RootElement.ApplyShapeToControl = true;
            this.AutoSizeInPopup = false;
            this.ThemeName = "EDVTheme";
            this.Text = "Node Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

namespace DesignViewer
{
    internal static class EDVSvg
    {
        internal static System.Windows.Forms.ImageList NodeImages = new System.Windows.Forms.ImageList();
        internal static System.Collections.Generic.List<Telerik.WinControls.RadSvgImage> NodeSvgImages =
            new System.Collections.Generic.List<Telerik.WinControls.RadSvgImage>();

        static EDVSvg()
        {
            NodeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            NodeImages.ImageSize = new System.Drawing.Size(63, 63);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosed);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderOpen);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.Component);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.Assembly);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.MOItem);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.Function);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FailureMode);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.Nets);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.Test);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosedTests);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderOpenTests);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.InputFlag);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.OutputFlag);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.BidirectionalFlag);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.Annotations);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.InputPort);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.OutputPort);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.BidirectionalPort);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.ControlPort);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.UnusedPort);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.OpTest);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.UserInitTest);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.ProbeTest);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.SigTest);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.BITTest);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.InspectTest);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.efftest);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.HierTest);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.GroupTest);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FaultGroup);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosed);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosed);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderOpen);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosed);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderOpen);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosed);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderOpen);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosed);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderOpen);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosed);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderOpen);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosed);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderOpen);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderClosed);
            NodeImages.Images.Add(DesignViewer.Properties.Resources.FolderOpen);

            NodeSvgImages = new System.Collections.Generic.List<Telerik.WinControls.RadSvgImage>();
            System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();

            using (System.IO.Stream stream1 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.xlsx.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream1));
            }
            using (System.IO.Stream stream2 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.ai.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream2));
            }
            using (System.IO.Stream stream3 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.css.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream3));
            }
            using (System.IO.Stream stream4 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.csv.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream4));
            }
            using (System.IO.Stream stream5 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.dbf.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream5));
            }
            using (System.IO.Stream stream6 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.mdb.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream6));
            }
            using (System.IO.Stream stream7 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.doc.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream7));
            }
            using (System.IO.Stream stream8 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.eps.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream8));
            }
            using (System.IO.Stream stream9 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.fla.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream9));
            }
            using (System.IO.Stream stream10 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.html.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream10));
            }
            using (System.IO.Stream stream11 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.js.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream11));
            }
            using (System.IO.Stream stream12 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.json.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream12));
            }
            using (System.IO.Stream stream13 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.jsp.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream13));
            }
            using (System.IO.Stream stream14 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.key.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream14));
            }
            using (System.IO.Stream stream15 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.mid.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream15));
            }
            using (System.IO.Stream stream16 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.mp3.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream16));
            }
            using (System.IO.Stream stream17 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.mp3.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream17));
            }
            using (System.IO.Stream stream18 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.mp4.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream18));
            }
            using (System.IO.Stream stream19 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.ogg.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream19));
            }
            using (System.IO.Stream stream20 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.pdf.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream20));
            }
            using (System.IO.Stream stream21 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.svg.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream21));
            }
            using (System.IO.Stream stream22 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.py.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream22));
            }
            using (System.IO.Stream stream23 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.rss.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream23));
            }
            using (System.IO.Stream stream24 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.sql.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream24));
            }
            using (System.IO.Stream stream25 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.sh.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream25));
            }
            using (System.IO.Stream stream26 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.txt.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream26));
            }
            using (System.IO.Stream stream27 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.vsd.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream27));
            }
            using (System.IO.Stream stream28 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.wav.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream28));
            }
            using (System.IO.Stream stream29 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.wma.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream29));
            }
            using (System.IO.Stream stream30 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.wps.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream30));
            }
            using (System.IO.Stream stream31 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.xls.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream31));
            }
            using (System.IO.Stream stream32 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.xml.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream32));
            }
            using (System.IO.Stream stream33 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.xps.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream33));
            }
            using (System.IO.Stream stream34 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.zip.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream34));
            }
            using (System.IO.Stream stream35 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.xlsx.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream35));
            }
            using (System.IO.Stream stream36 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.ai.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream36));
            }
            using (System.IO.Stream stream37 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.bmd.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream37));
            }
            using (System.IO.Stream stream38 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.bmp.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream38));
            }
            using (System.IO.Stream stream39 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.cmd.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream39));
            }
            using (System.IO.Stream stream40 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.doc.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream40));
            }
            using (System.IO.Stream stream41 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.emf.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream41));
            }
            using (System.IO.Stream stream42 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.end.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream42));
            }
            using (System.IO.Stream stream43 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.for.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream43));
            }
            using (System.IO.Stream stream44 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.get.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream44));
            }
            using (System.IO.Stream stream45 = _assembly.GetManifestResourceStream("DesignViewer.svg.NodeSvgFiles.gif.svg"))
            {
                NodeSvgImages.Add(Telerik.WinControls.RadSvgImage.FromStream(stream45));
            }
        }
    }
}
