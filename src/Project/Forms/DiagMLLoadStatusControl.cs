/*
 * Draws a text table of load progress with one row per DatumType: section rows show their
 * DatumStatus name and sub-type rows show their Count. The constructor builds DatumTypeItems,
 * which callers update before the control repaints. The Paint handler walks the array top to
 * bottom, writing each label, filling the gap after it with PaintPeriods and right-aligning the
 * summary when there is room.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.DataConverters.DASH;

namespace EVRALIX.Project.Forms
{
    internal partial class DiagMLLoadStatusControl : UserControl
    {
        public DatumTypeItem[] DatumTypeItems;

        public DiagMLLoadStatusControl()
        {
            InitializeComponent();
            // The array is indexed by the integer value of DatumType, one row per member. The four
            // data sections are top-level rows; the rest are counted sub-type rows below them.
            DatumTypeItems = new DatumTypeItem[(int)DatumType.DiagnosticSteps + 1];
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            // Assumes the members from DesignData to DiagnosticSteps are consecutive; each becomes
            // a sub-type row unless it is one of the four section types.
            for (DatumType datumType = DatumType.DesignData; datumType <= DatumType.DiagnosticSteps; datumType++)
                DatumTypeItems[(int)datumType] = new DatumTypeItem(datumType, datumType != DatumType.DesignData && datumType != DatumType.MaintenanceData
                    && datumType != DatumType.TestData && datumType != DatumType.DiagnosticData);
        }

        private void UserControl1_Paint(object sender, PaintEventArgs e) {
            Size size = this.Size;
            if (size.Width == 0 || size.Height == 0)
                return;
            if (DatumTypeItems.Length == 0)
            {
                return;
            }
            Padding padding = this.Padding;
            int width = size.Width - (padding.Left + padding.Right);
            int right = size.Width - padding.Right;
            SizeF spaceSize = e.Graphics.MeasureString(" ", this.Font);
            int x = padding.Left;
            int y = padding.Top;
            int index = 0;
            while (index < DatumTypeItems.Length)
            {
                DatumTypeItem dt = DatumTypeItems[index];
                if (dt == null)
                {
                    ++index;
                    continue;
                }
                // Sub-type rows get a marker prefix before the attribute text.
                String text = (dt.IsSubType ? "â†³" : "") + dt.DatumType.GetStringValue();
                if (!dt.IsSubType)
                {
                    y += 2;
                    // Section rows get 2 pixels above and below. The separator is drawn only once
                    // y passes 36, so rows near the top have none.
                    if (y > 36)
                        e.Graphics.DrawLine(Pens.LightGray, new Point(x, y), new Point(x + width, y));
                    y += 2;
                }
                e.Graphics.DrawString(text, this.Font, Brushes.Black, x, y);
                SizeF labelSize = e.Graphics.MeasureString(text, this.Font);
                String smary;
                if (!dt.IsSubType)
                  smary = dt.Status.ToString ();
                else
                  smary = dt.Count.ToString ();
                String summary = smary;
                
                SizeF summarySize = e.Graphics.MeasureString(summary, this.Font);
                int space = width - (int) labelSize.Width;
                // If less than one space width remains beside the label, nothing else of the row
                // is drawn and y is not advanced, so the next row reuses that height.
                if (space < spaceSize.Width)
                {
                    ++index;
                    continue;
                }
                int rest = space - (int) summarySize.Width;
                // With a width of 200, a 120-wide label and a 50-wide summary, rest is 30, so only
                // filler is drawn and the summary is left out.
                if (rest <= 36)
                {
                    PaintPeriods(y, x + labelSize.Width, space, spaceSize.Width, e.Graphics);
                }
                else
                {
                    PaintPeriods(y, x + labelSize.Width, rest, spaceSize.Width, e.Graphics);
                    e.Graphics.DrawString(summary, this.Font, Brushes.Black, right - summarySize.Width, y);
                }
                y += (int) labelSize.Height;
                ++index;
            }
        }

        /// <summary>
        /// Stamps the space string across the gap one perwidth step at a time while more than one
        /// step remains: space 80 and perwidth 4 give 19 draws. Drawing stops for rows outside the
        /// display rectangle or when the filler reaches its right edge.
        /// </summary>
        private void PaintPeriods(int top, float left, float space, float perwidth, Graphics g) {
            Rectangle displayRectangle = this.DisplayRectangle;
            if (top < displayRectangle.Top || top > displayRectangle.Bottom)
                return;
            while (space > perwidth)
            {
                if (left <= 0 || left >= displayRectangle.Right) break;
                g.DrawString(" ", Font, Brushes.Black, left, top);
                space -= perwidth;
                left += perwidth;
            }
        }
    }
}
