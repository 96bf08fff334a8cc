using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Common;

namespace EVRALIX.Controls
{
    /// <summary>A DataGridView coloured after a VisualStyle.</summary>
    public class StyledGrid : DataGridView
    {
        private VisualStyle style;

        public VisualStyle Style
        {
            get { return style; }
            set { style = value; ApplyStyle(); }
        }

        public VisualStyle VisualStyle { get { return Style; } set { Style = value; } }

        public OfficeStyle OfficeStyle { get; set; }
        public OfficeStyle OfficeColors1 { get { return OfficeStyle; } set { OfficeStyle = value; } }

        public MediaPlayerStyle MediaPlayerStyle { get; set; }
        public MediaPlayerStyle MediaPlayerColors1 { get { return MediaPlayerStyle; } set { MediaPlayerStyle = value; } }

        public bool Professional2007Colors1 { get; set; }
        public bool Professional2007Hot1 { get; set; }

        public bool AlternatingRowColors
        {
            get { return !AlternatingRowsDefaultCellStyle.BackColor.IsEmpty; }
            set { AlternatingRowsDefaultCellStyle.BackColor = value ? ControlPaint.Light(SystemColors.ControlLight) : Color.Empty; }
        }

        /// <summary>Paints the cell in full (the tree column adds its indent and glyph) and marks it painted.</summary>
        protected void DrawCellText(DataGridViewCellPaintingEventArgs e)
        {
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            e.Handled = true;
        }

        /// <summary>The selection colour of a style; Silver gives the lighter shade.</summary>
        public static Color GetColor(VisualStyle style, OfficeStyle officeStyle)
        {
            switch (style)
            {
                case VisualStyle.Gray:
                case VisualStyle.Office2007Silver:
                case VisualStyle.Office2010Silver:
                    return officeStyle == OfficeStyle.Silver ? Color.Gainsboro : Color.Silver;
                case VisualStyle.Office2007Black:
                case VisualStyle.Office2010Black:
                case VisualStyle.WorkbenchDark:
                    return officeStyle == OfficeStyle.Silver ? Color.DimGray : Color.FromArgb(64, 64, 64);
                default:
                    return officeStyle == OfficeStyle.Silver ? Color.FromArgb(221, 236, 254) : SystemColors.Highlight;
            }
        }

        private void ApplyStyle()
        {
            BackgroundColor = GetColor(style, OfficeStyle.Silver);
            DefaultCellStyle.SelectionBackColor = GetColor(style, OfficeStyle.Standard);
        }
    }
}
