// Stand-in for Telerik WinControls RadForm, RadLabel, RadPictureBox and RadButton: the WinForms Form, Label,
// PictureBox and Button, with a
// ThemeName that does nothing and the ISupportInitialize that designer code calls.
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadForm : Form, ISupportInitialize
    {
        public RadForm()
        {
            this.ElementTree = new ComponentElementTree(this);
        }

        public ComponentElementTree ElementTree { get; }
        public RootRadElement RootElement => this.ElementTree.RootElement;
        public string ThemeName { get; set; }
        public bool ShowItemToolTips { get; set; }
        public bool AutoSizeInPopup { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadLabel : Label, ISupportInitialize
    {
        public RadLabel()
        {
            this.AutoSize = true;
        }

        public string ThemeName { get; set; }
        public System.Drawing.ContentAlignment TextAlignment { get { return this.TextAlign; } set { this.TextAlign = value; } }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadPictureBox : PictureBox, ISupportInitialize
    {
        public string ThemeName { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RadButton : Button, ISupportInitialize
    {
        public string ThemeName { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
