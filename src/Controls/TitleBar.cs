using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EVRALIX.Common;

namespace EVRALIX.Controls
{
    public enum GradientColoring { None, Centered, BottomUp }

    public enum ArrowButton { None, Up, Down }

    public delegate void FontUpClickedHandler(object sender, EventArgs e);

    public delegate void FontDownClickedHandler(object sender, EventArgs e);

    /// <summary>A caption band: text on a plain or gradient fill in the colours of a VisualStyle, with an optional up/down arrow.</summary>
    public class TitleBar : Control
    {
        private VisualStyle style;
        private GradientColoring gradient;
        private StringAlignment alignment = StringAlignment.Near;
        private ArrowButton arrow;
        private bool hidden;

        public TitleBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public VisualStyle Style { get { return style; } set { style = value; Invalidate(); } }
        public VisualStyle VisualStyle { get { return Style; } set { Style = value; } }
        public VisualStyle DisplayStyle { get { return Style; } set { Style = value; } }

        public GradientColoring GradientColoring { get { return gradient; } set { gradient = value; Invalidate(); } }
        public GradientColoring Gradient { get { return GradientColoring; } set { GradientColoring = value; } }
        public GradientColoring HorizontalContentAlignment { get { return GradientColoring; } set { GradientColoring = value; } }

        public StringAlignment StringAlignment { get { return alignment; } set { alignment = value; Invalidate(); } }
        public StringAlignment TextAlign { get { return StringAlignment; } set { StringAlignment = value; } }
        public StringAlignment TextAlignment { get { return StringAlignment; } set { StringAlignment = value; } }
        public StringAlignment SplitButtonAllignment { get; set; }

        /// <summary>The arrow drawn at the right end (Up: the panel below is open, Down: closed).</summary>
        public ArrowButton Lid_Closer { get { return arrow; } set { arrow = value; Invalidate(); } }

        public Color Lid_DownColor { get; set; }
        public Color AlternativeGradientEndColor { get; set; }
        public bool ShowBorder { get; set; }

        public bool HideTitleBar
        {
            get { return hidden; }
            set { hidden = value; Visible = !value; }
        }

        public static Color GetBackColor(VisualStyle style)
        {
            return StyledGrid.GetColor(style, OfficeStyle.Silver);
        }

        /// <summary>The title font size for a body font size: one step larger.</summary>
        public static float GetTitleFontSize(float bodySize)
        {
            return bodySize + 1f;
        }

        protected Rectangle TextBounds { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = ClientRectangle;
            if (r.Width <= 0 || r.Height <= 0) return;
            Color back = BackColor.IsEmpty || BackColor == SystemColors.Control ? GetBackColor(style) : BackColor;
            Color end = AlternativeGradientEndColor.IsEmpty ? ControlPaint.Dark(back, 0.1f) : AlternativeGradientEndColor;
            if (gradient == GradientColoring.None)
            {
                using (Brush b = new SolidBrush(back)) e.Graphics.FillRectangle(b, r);
            }
            else
            {
                float angle = gradient == GradientColoring.BottomUp ? 270f : 90f;
                using (LinearGradientBrush b = new LinearGradientBrush(r, back, end, angle)) e.Graphics.FillRectangle(b, r);
            }
            if (ShowBorder) ControlPaint.DrawBorder(e.Graphics, r, ControlPaint.Dark(back), ButtonBorderStyle.Solid);
            Rectangle text = TextBounds.IsEmpty ? r : TextBounds;
            if (arrow != ArrowButton.None)
            {
                int s = Math.Min(8, r.Height / 2), x = r.Right - s - 6, y = r.Top + (r.Height - s / 2) / 2;
                Point[] tri = arrow == ArrowButton.Up
                    ? new[] { new Point(x, y + s / 2), new Point(x + s, y + s / 2), new Point(x + s / 2, y) }
                    : new[] { new Point(x, y), new Point(x + s, y), new Point(x + s / 2, y + s / 2) };
                using (Brush b = new SolidBrush(Lid_DownColor.IsEmpty ? ForeColor : Lid_DownColor)) e.Graphics.FillPolygon(b, tri);
                text.Width -= s + 8;
            }
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
                | (alignment == StringAlignment.Center ? TextFormatFlags.HorizontalCenter : alignment == StringAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left);
            TextRenderer.DrawText(e.Graphics, Text, Font, text, ForeColor, flags);
        }
    }

    /// <summary>A title bar whose height follows its font, with A- and A+ buttons at the right that ask for a smaller or larger font.</summary>
    public class FontSizedTitleBar : TitleBar
    {
        public event FontUpClickedHandler FontUpClicked;
        public event FontDownClickedHandler FontDownClicked;

        public float FontSize
        {
            get { return Font.Size; }
            set { Font = new Font(Font.FontFamily, value, Font.Style); }
        }

        private Rectangle DownButton { get { return new Rectangle(Width - 2 * Height, 0, Height, Height); } }
        private Rectangle UpButton { get { return new Rectangle(Width - Height, 0, Height, Height); } }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Height = Font.Height + 4;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextBounds = new Rectangle(0, 0, Math.Max(0, Width - 2 * Height), Height);
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, "A-", Font, DownButton, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(e.Graphics, "A+", Font, UpButton, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (UpButton.Contains(e.Location)) { FontUpClicked?.Invoke(this, EventArgs.Empty); return; }
            if (DownButton.Contains(e.Location)) { FontDownClicked?.Invoke(this, EventArgs.Empty); return; }
            base.OnMouseClick(e);
        }
    }
}
