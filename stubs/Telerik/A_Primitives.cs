// Stand-in for Telerik WinControls primitives (FillPrimitive, BorderPrimitive, TextPrimitive): elements of a
// RadControl's tree, painted with System.Drawing and TextRenderer over the control's client area.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Telerik.WinControls.Primitives
{
    public class FillPrimitive : RadElement
    {
        public Color BackColor2 { get; set; }
        public GradientStyles GradientStyle { get; set; }

        protected override void PaintElement(Graphics g, Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            using (Brush brush = this.GradientStyle == GradientStyles.Linear
                ? (Brush)new LinearGradientBrush(bounds, this.BackColor, this.BackColor2, LinearGradientMode.Vertical)
                : new SolidBrush(this.BackColor))
            {
                g.FillRectangle(brush, bounds);
            }
        }
    }

    /// <summary>Draws the bottom edge (the only edge given a colour by the callers) at its width.</summary>
    public class BorderPrimitive : RadElement
    {
        public BorderBoxStyle BoxStyle { get; set; }
        public float LeftWidth { get; set; }
        public float TopWidth { get; set; }
        public float RightWidth { get; set; }
        public float BottomWidth { get; set; }
        public Color BottomColor { get; set; }
        public Color BottomShadowColor { get; set; }

        protected override void PaintElement(Graphics g, Rectangle bounds)
        {
            if (this.BottomWidth <= 0f)
            {
                return;
            }

            using (SolidBrush brush = new SolidBrush(this.BottomColor))
            {
                g.FillRectangle(brush, bounds.Left, bounds.Bottom - this.BottomWidth, bounds.Width, this.BottomWidth);
            }
        }
    }

    public class TextPrimitive : RadElement
    {
        public Font Font { get; set; }
        public bool AutoEllipsis { get; set; }
        public bool UseMnemonic { get; set; }
        public ContentAlignment Alignment { get; set; }

        protected override void PaintElement(Graphics g, Rectangle bounds)
        {
            if (this.BackColor.A != 0)
            {
                using (SolidBrush brush = new SolidBrush(this.BackColor))
                {
                    g.FillRectangle(brush, bounds);
                }
            }

            int a = (int)this.Alignment;
            TextFormatFlags flags = TextFormatFlags.SingleLine
                | ((a & 0x070) != 0 ? TextFormatFlags.VerticalCenter : (a & 0x700) != 0 ? TextFormatFlags.Bottom : TextFormatFlags.Top)
                | ((a & 0x222) != 0 ? TextFormatFlags.HorizontalCenter : (a & 0x444) != 0 ? TextFormatFlags.Right : TextFormatFlags.Left)
                | (this.AutoEllipsis ? TextFormatFlags.EndEllipsis : 0)
                | (this.UseMnemonic ? 0 : TextFormatFlags.NoPrefix);
            TextRenderer.DrawText(g, this.Text, this.Font ?? Control.DefaultFont, bounds, SystemColors.ControlText, flags);
        }
    }
}
