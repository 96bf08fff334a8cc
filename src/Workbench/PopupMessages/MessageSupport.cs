using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Common;
using EVRALIX.Utility;

namespace EVRALIX.Workbench.PopupMessages
{
    /// <summary>Screen scaling of a control: its DPI over the 96 DPI the messages are laid out at.</summary>
    internal static class Support
    {
        public static SizeF GetDPIScalingFactor(Control control)
        {
            using (Graphics g = control.CreateGraphics())
                return new SizeF(g.DpiX / 96f, g.DpiY / 96f);
        }
    }

    /// <summary>Icons the message dialogs show.</summary>
    internal static class DefaultIcons
    {
        public static Icon Information => SystemIcons.Information;
    }

    /// <summary>A message box with an icon, the caption as title and the text, and the buttons asked for.</summary>
    internal class IconMessageBox : Form
    {
        public IconMessageBox(string caption, string text, Icon icon, MessageBoxButtons buttons)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(10) };
            layout.Controls.Add(new PictureBox { Image = icon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
            layout.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(400, 0) }, 1, 0);
            var buttonPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            foreach (DialogResult result in ButtonResults(buttons))
            {
                var button = new Button { Text = result.ToString(), DialogResult = result };
                buttonPanel.Controls.Add(button);
                if (AcceptButton == null) AcceptButton = button;
            }
            layout.Controls.Add(buttonPanel, 0, 1);
            layout.SetColumnSpan(buttonPanel, 2);
            Controls.Add(layout);
        }

        private static DialogResult[] ButtonResults(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.Cancel, DialogResult.OK };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Cancel, DialogResult.Retry };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort };
                default: return new[] { DialogResult.OK };
            }
        }

        public void InitializeDialogStyle(VisualStyle visualStyle) { }

        public DialogResult ShowDialogWorkbench() => ShowDialog();

        public DialogResult ShowDialogWorkbench(IWin32Window owner) => ShowDialog(owner);
    }

    /// <summary>Text justification to and from its saved name.</summary>
    internal static class JustificationConverter
    {
        public static TextJustification Parse(string value)
        {
            TextJustification result;
            return Enum.TryParse(value, false, out result) ? result : TextJustification.Left;
        }
    }

    /// <summary>Measuring and drawing of message text, line by line, with a justification.</summary>
    internal static class GraphicsUtility
    {
        /// <summary>Measures the lines of text (split at line breaks): one line's height and each line's width.</summary>
        public static void MeasureString(Graphics g, string text, Font font, ref float lineHeight, ref List<float> lineWidths)
        {
            lineWidths = new List<float>();
            lineHeight = font.GetHeight(g);
            foreach (string line in SplitLines(text))
                lineWidths.Add(g.MeasureString(line, font, PointF.Empty, StringFormat.GenericTypographic).Width);
        }

        /// <summary>Draws the measured lines from (x, y) down, each placed across width by the justification.</summary>
        public static void DrawVerticallyAlignedString(Graphics g, string text, Font font, Brush brush, float x, float y, float width, TextJustification justification, float lineHeight, List<float> lineWidths)
        {
            string[] lines = SplitLines(text);
            for (int i = 0; i < lines.Length; i++)
            {
                float lineWidth = lineWidths != null && i < lineWidths.Count ? lineWidths[i] : g.MeasureString(lines[i], font).Width;
                float offset = 0;
                switch (justification)
                {
                    case TextJustification.Center: case TextJustification.LeftCenter: case TextJustification.BaselineCenter: case TextJustification.FillCenter:
                        offset = (width - lineWidth) / 2; break;
                    case TextJustification.Right: case TextJustification.RightCenter:
                        offset = width - lineWidth; break;
                }
                g.DrawString(lines[i], font, brush, x + Math.Max(0, offset), y + i * lineHeight, StringFormat.GenericTypographic);
            }
        }

        /// <summary>Draws text wrapped inside the area, aligned by the justification, scaled and offset.</summary>
        public static void DrawString(Graphics g, RectangleF area, Font font, Brush brush, string text, TextJustification justification, float scale, float offsetX, float offsetY)
        {
            using (var format = new StringFormat())
            {
                format.Alignment = justification == TextJustification.Center || justification == TextJustification.FillCenter ? StringAlignment.Center
                    : justification == TextJustification.Right || justification == TextJustification.RightCenter ? StringAlignment.Far : StringAlignment.Near;
                var rect = new RectangleF(area.X * scale + offsetX, area.Y * scale + offsetY, area.Width * scale, area.Height * scale);
                g.DrawString(text ?? string.Empty, font, brush, rect, format);
            }
        }

        private static string[] SplitLines(string text) => (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
    }
}
