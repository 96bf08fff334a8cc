using System.Drawing;
using EVRALIX.Common;

namespace EVRALIX.Controls
{
    public enum VisualAppearance { Standard, Buttons }

    /// <summary>The background colour a VisualStyle gives to panels and splitters.</summary>
    public static class Appearance
    {
        public static Color GetColor(VisualStyle style) { return TitleBar.GetBackColor(style); }
    }

    /// <summary>A tab control drawn in the colours of a VisualStyle.</summary>
    public class TabControl : System.Windows.Forms.TabControl
    {
        private VisualStyle style;

        public VisualStyle Style
        {
            get { return style; }
            set { style = value; BackColor = EVRALIX.Controls.Appearance.GetColor(value); }
        }

        public VisualStyle VisualStyle { get { return Style; } set { Style = value; } }

        public new VisualAppearance Appearance
        {
            get { return base.Appearance == System.Windows.Forms.TabAppearance.Normal ? VisualAppearance.Standard : VisualAppearance.Buttons; }
            set { base.Appearance = value == VisualAppearance.Standard ? System.Windows.Forms.TabAppearance.Normal : System.Windows.Forms.TabAppearance.Buttons; }
        }

        public bool MediaPlayerColors1 { get; set; }
        public bool OfficeColors1 { get; set; }
        public bool Professional2007Colors1 { get; set; }
        public MediaPlayerStyle MediaPlayerButtonStyle { get; set; }
        public bool ResizeControlsToFit { get; set; }
        public bool ShowClose { get; set; }

        public TabPageCollection Tabs { get { return TabPages; } }

        protected override void OnControlAdded(System.Windows.Forms.ControlEventArgs e)
        {
            base.OnControlAdded(e);
            TabPage page = e.Control as TabPage;
            if (page != null && page.Image != null) page.Image = page.Image;
        }
    }

    /// <summary>A tab page with an image on its tab; the gradient colours are kept for the designer code.</summary>
    public class TabPage : System.Windows.Forms.TabPage
    {
        private Image image;

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                System.Windows.Forms.TabControl owner = Parent as System.Windows.Forms.TabControl;
                if (owner != null && value != null)
                {
                    if (owner.ImageList == null) owner.ImageList = new System.Windows.Forms.ImageList();
                    owner.ImageList.Images.Add(value);
                    ImageIndex = owner.ImageList.Images.Count - 1;
                }
            }
        }

        public Color ImageColor { get; set; }
        public Color LinearGradientColor2 { get; set; }
        public Color LinearGradientColor3 { get; set; }
        public Color RadialGradientColor1 { get; set; }
        public Color RadialGradientColor2 { get; set; }
        public Color RadialGradientColor3 { get; set; }
        public bool ScaleIndependentSize { get; set; }
        public Color TabBackColor { get; set; }
        public Color TabBorderColor { get; set; }
        public Color TabForeColor { get; set; }
    }
}
