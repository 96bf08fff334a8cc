/*
 * Draws a group box with a solid single-colour border and a caption painted over it, without
 * calling the base painting. The border's top is lowered by half the caption height so the line
 * runs through the caption's middle. The caption's rectangle is filled with the back colour before
 * the text is drawn, hiding the line beneath it. Dragging over the box also gives it focus.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DesignViewer.HelpResources
{
    public class CustomGroupBox : GroupBox
    {
        private Color _borderColor;
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        public CustomGroupBox()
            : base()
        {
            _borderColor = new Color();
            _borderColor = SystemColors.ControlDarkDark;
            // The border rectangle comes from ClientRectangle, so the whole control is repainted
            // on every resize.
            SetStyle(ControlStyles.ResizeRedraw, true);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rectBorder;
            Size szTextSize = TextRenderer.MeasureText(Text, Font);

            rectBorder = ClientRectangle;

            // For a caption 14 pixels high, the top moves down 7 and the height shrinks by 7, so
            // the bottom edge stays in place.
            rectBorder.Y = ClientRectangle.Y + szTextSize.Height / 2;
            rectBorder.Height = rectBorder.Height - szTextSize.Height / 2;
            ControlPaint.DrawBorder(e.Graphics, rectBorder, _borderColor, ButtonBorderStyle.Solid);

            // With no caption only the border is drawn, and no strip of the line is covered.
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }

            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            Rectangle rectText = ClientRectangle;
            // The caption starts 8 pixels in from the left edge of the box.
            rectText.X = rectText.X + 8;
            rectText.Width = szTextSize.Width;
            rectText.Height = szTextSize.Height;
            e.Graphics.FillRectangle(new SolidBrush(BackColor), rectText);
            TextRenderer.DrawText(e.Graphics, Text, Font, rectText, ForeColor, BackColor);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            Focus();
        }
    }
}
