using System;
using System.Drawing;
using EVRALIX.Common;

namespace EVRALIX.Controls
{
    public enum VisualAppearance { Standard, Buttons }

    public enum Animation { None, Vertical, Horizontal }

    public enum CurveBorderShape { None, All }

    public enum TabPageAnimationType { None, EaseIn, EaseOut }

    public enum TabItemSizeMode { Normal, Fixed, FillToRight }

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

        public bool MultiRow { get { return Multiline; } set { Multiline = value; } }

        public int SelectedTabIndex { get { return SelectedIndex; } set { SelectedIndex = value; } }

        public TabItemSizeMode ItemSizeMode
        {
            get { return SizeMode == System.Windows.Forms.TabSizeMode.Fixed ? TabItemSizeMode.Fixed : SizeMode == System.Windows.Forms.TabSizeMode.FillToRight ? TabItemSizeMode.FillToRight : TabItemSizeMode.Normal; }
            set { SizeMode = value == TabItemSizeMode.Fixed ? System.Windows.Forms.TabSizeMode.Fixed : value == TabItemSizeMode.FillToRight ? System.Windows.Forms.TabSizeMode.FillToRight : System.Windows.Forms.TabSizeMode.Normal; }
        }

        public Point ItemPadding { get { return Padding; } set { Padding = value; } }

        /// <summary>Tab switching is not animated; these settings are kept for the designer code.</summary>
        public Animation Animation { get; set; }
        public TabPageAnimationType EasingType { get; set; }
        public int EasingSpeed { get; set; }
        public CurveBorderShape CurveBorderShape { get; set; }
        public int CurveRadius { get; set; }
        public bool AutoFill { get; set; }
        public bool AutoHeightPerTab { get; set; }
        public bool AutoHideArrows { get; set; }
        public bool ShowBorder { get; set; }
        public bool ShowFocusRect { get; set; }
        public bool ShowHeaderLine { get; set; }
        public bool ShowTabButton { get; set; }
        public bool ShowTabPreview { get; set; }

        public Color NormalStateColor { get; set; }
        public Color SelectedStateColor { get; set; }
        public Color TabStateColor { get; set; }
        public Color SelectedTextColor { get; set; }
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleCenter;
        public bool TextVisible { get; set; } = true;
        public bool ShowTabImage { get; set; } = true;

        /// <summary>Draws an owner-drawn tab: its fill, image and text in the state colours.</summary>
        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= TabPages.Count) return;
            System.Windows.Forms.TabPage page = TabPages[e.Index];
            bool selected = e.Index == SelectedIndex;
            Color fill = selected ? SelectedStateColor : (NormalStateColor.IsEmpty ? TabStateColor : NormalStateColor);
            using (Brush b = new SolidBrush(fill.IsEmpty ? BackColor : fill)) e.Graphics.FillRectangle(b, e.Bounds);
            Rectangle r = e.Bounds;
            if (ShowTabImage && ImageList != null && page.ImageIndex >= 0 && page.ImageIndex < ImageList.Images.Count)
            {
                Image image = ImageList.Images[page.ImageIndex];
                e.Graphics.DrawImage(image, r.Left + 2, r.Top + (r.Height - image.Height) / 2);
                r = new Rectangle(r.Left + image.Width + 4, r.Top, Math.Max(0, r.Width - image.Width - 4), r.Height);
            }
            if (!TextVisible) return;
            Color text = selected && !SelectedTextColor.IsEmpty ? SelectedTextColor : ForeColor;
            System.Windows.Forms.TextRenderer.DrawText(e.Graphics, page.Text, Font, r, text,
                System.Windows.Forms.TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.EndEllipsis);
        }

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
        public Image MouseOverImage { get; set; }
        public Image NormalStateBackImage { get; set; }
        public Image SelectedStateBackImage { get; set; }
        public Color NormalStateColor { get; set; }
        public Color SelectedStateColor { get; set; }
        public Point TextPosition { get; set; }
        public Color TabBackColor { get; set; }
        public Color TabBorderColor { get; set; }
        public Color TabForeColor { get; set; }
    }
}
