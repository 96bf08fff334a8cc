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
            // The array is indexed by the integer value of DatumType, so each entry below sits at
            // its own enum value's index. Indices that are not assigned stay null.
            DatumTypeItems = new DatumTypeItem[85];
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            // The order of assignment does not matter. Paint walks the array by index, so enum
            // order decides the order of rows on screen.
            DatumTypeItems[(int)DatumType.DiscreteErrorFlagA] = new DatumTypeItem(DatumType.DiscreteErrorFlagA, false);
            DatumTypeItems[(int)DatumType.COMMREC_SLAVE_HB_COUNTER] = new DatumTypeItem(DatumType.COMMREC_SLAVE_HB_COUNTER, true);
            DatumTypeItems[(int)DatumType.AIRSPEEDACTUAL] = new DatumTypeItem(DatumType.AIRSPEEDACTUAL, false);
            DatumTypeItems[(int)DatumType.VHERATEOFCLIMB] = new DatumTypeItem(DatumType.VHERATEOFCLIMB, true);
            DatumTypeItems[(int)DatumType.BALT_0500000] = new DatumTypeItem(DatumType.BALT_0500000, false);
            DatumTypeItems[(int)DatumType.BALT_1000000] = new DatumTypeItem(DatumType.BALT_1000000, false);
            DatumTypeItems[(int)DatumType.BALT_0100000] = new DatumTypeItem(DatumType.BALT_0100000, false);
            DatumTypeItems[(int)DatumType.BALT_0000100] = new DatumTypeItem(DatumType.BALT_0000100, false);
            DatumTypeItems[(int)DatumType.LINEARACCELERATIONZ] = new DatumTypeItem(DatumType.LINEARACCELERATIONZ, false);
            DatumTypeItems[(int)DatumType.LINEARACCELERATIONX] = new DatumTypeItem(DatumType.LINEARACCELERATIONX, false);
            DatumTypeItems[(int)DatumType.PitchActuatorShoulderPosition] = new DatumTypeItem(DatumType.PitchActuatorShoulderPosition, false);
            DatumTypeItems[(int)DatumType.NVGPowerFail] = new DatumTypeItem(DatumType.NVGPowerFail, false);
            DatumTypeItems[(int)DatumType.SUPERVISORPADCOUNT4096] = new DatumTypeItem(DatumType.SUPERVISORPADCOUNT4096, false);
            DatumTypeItems[(int)DatumType.InboardElevonWeatherVaneActualPosition] = new DatumTypeItem(DatumType.InboardElevonWeatherVaneActualPosition, false);
            DatumTypeItems[(int)DatumType.H25RadarAltitudeC] = new DatumTypeItem(DatumType.H25RadarAltitudeC, false);
            DatumTypeItems[(int)DatumType.H25RadarAltitudeA] = new DatumTypeItem(DatumType.H25RadarAltitudeA, false);
            DatumTypeItems[(int)DatumType.LEFTFORWARDRADARTEMPUSER] = new DatumTypeItem(DatumType.LEFTFORWARDRADARTEMPUSER, false);
            DatumTypeItems[(int)DatumType.RetractedActuatorPosition] = new DatumTypeItem(DatumType.RetractedActuatorPosition, false);
            DatumTypeItems[(int)DatumType.LRPM] = new DatumTypeItem(DatumType.LRPM, false);
            DatumTypeItems[(int)DatumType.UserOutputPCCFlapsSignals] = new DatumTypeItem(DatumType.UserOutputPCCFlapsSignals, true);
            DatumTypeItems[(int)DatumType.CODECommandWordC4] = new DatumTypeItem(DatumType.CODECommandWordC4, false);
            DatumTypeItems[(int)DatumType.CODECommandWordC3] = new DatumTypeItem(DatumType.CODECommandWordC3, false);
            DatumTypeItems[(int)DatumType.GMUTEMPERATURE] = new DatumTypeItem(DatumType.GMUTEMPERATURE, false);
            DatumTypeItems[(int)DatumType.PCoordinationBandMode] = new DatumTypeItem(DatumType.PCoordinationBandMode, false);
            DatumTypeItems[(int)DatumType.PitchRateActual] = new DatumTypeItem(DatumType.PitchRateActual, false);
            DatumTypeItems[(int)DatumType.DiscreteErrorFlagB] = new DatumTypeItem(DatumType.DiscreteErrorFlagB, false);
            DatumTypeItems[(int)DatumType.SUPERVISORFREE3] = new DatumTypeItem(DatumType.SUPERVISORFREE3, false);
            DatumTypeItems[(int)DatumType.FFD2BUTOVERRIDEFFDXBUT] = new DatumTypeItem(DatumType.FFD2BUTOVERRIDEFFDXBUT, false);
            DatumTypeItems[(int)DatumType.ROLLSERVOIMMEDIATE] = new DatumTypeItem(DatumType.ROLLSERVOIMMEDIATE, false);
            DatumTypeItems[(int)DatumType.AEB] = new DatumTypeItem(DatumType.AEB, false);
            DatumTypeItems[(int)DatumType.VAD_CHANNEL_2_ACQUISITION] = new DatumTypeItem(DatumType.VAD_CHANNEL_2_ACQUISITION, true);
            DatumTypeItems[(int)DatumType.DUAL_VAD_INTEGRITY] = new DatumTypeItem(DatumType.DUAL_VAD_INTEGRITY, false);
            DatumTypeItems[(int)DatumType.WEATHERRADAR] = new DatumTypeItem(DatumType.WEATHERRADAR, false);
            DatumTypeItems[(int)DatumType.MASTERCAUTIONANDAWARENESS] = new DatumTypeItem(DatumType.MASTERCAUTIONANDAWARENESS, true);
            DatumTypeItems[(int)DatumType.CODECommandWordC2] = new DatumTypeItem(DatumType.CODECommandWordC2, false);
            DatumTypeItems[(int)DatumType.FWDBOTPNLFANPRESS] = new DatumTypeItem(DatumType.FWDBOTPNLFANPRESS, false);
            DatumTypeItems[(int)DatumType.AIRSPEEDA__UP] = new DatumTypeItem(DatumType.AIRSPEEDA__UP, false);
            DatumTypeItems[(int)DatumType.FirstRefusalOutcome] = new DatumTypeItem(DatumType.FirstRefusalOutcome, true);
            DatumTypeItems[(int)DatumType.TRANSFERPOSCMDDIRECT_MODE2_UPDATE] = new DatumTypeItem(DatumType.TRANSFERPOSCMDDIRECT_MODE2_UPDATE, false);
            DatumTypeItems[(int)DatumType.CASystemFMCActuatorPosition] = new DatumTypeItem(DatumType.CASystemFMCActuatorPosition, false);
            DatumTypeItems[(int)DatumType.LMCCommandWordA3] = new DatumTypeItem(DatumType.LMCCommandWordA3, false);
            DatumTypeItems[(int)DatumType.DISCRETEERRORFLAGD] = new DatumTypeItem(DatumType.DISCRETEERRORFLAGD, false);
            DatumTypeItems[(int)DatumType.OUTBOARDELEVONWEATHERVANEACTUALPOSITION] = new DatumTypeItem(DatumType.OUTBOARDELEVONWEATHERVANEACTUALPOSITION, false);
            DatumTypeItems[(int)DatumType.ExtendedActuatorPosition] = new DatumTypeItem(DatumType.ExtendedActuatorPosition, false);
            DatumTypeItems[(int)DatumType.ACROBATICMODE] = new DatumTypeItem(DatumType.ACROBATICMODE, false);
            DatumTypeItems[(int)DatumType.ATN_HDG_BUG_SIZE_COMMAND] = new DatumTypeItem(DatumType.ATN_HDG_BUG_SIZE_COMMAND, false);
            DatumTypeItems[(int)DatumType.FFD2JOYSTICKFFDY] = new DatumTypeItem(DatumType.FFD2JOYSTICKFFDY, false);
            DatumTypeItems[(int)DatumType.AIRBORNEEQUIPMENTANOMALYS] = new DatumTypeItem(DatumType.AIRBORNEEQUIPMENTANOMALYS, true);
            DatumTypeItems[(int)DatumType.CODECommandWordC1] = new DatumTypeItem(DatumType.CODECommandWordC1, false);
            DatumTypeItems[(int)DatumType.AIRSPEEDA___DOWN] = new DatumTypeItem(DatumType.AIRSPEEDA___DOWN, false);
            DatumTypeItems[(int)DatumType.ProductRevision] = new DatumTypeItem(DatumType.ProductRevision, false);
            DatumTypeItems[(int)DatumType.GS_LIMITED_RESULT_OF_PO_NO_ERROR_DETECTION] = new DatumTypeItem(DatumType.GS_LIMITED_RESULT_OF_PO_NO_ERROR_DETECTION, false);
            DatumTypeItems[(int)DatumType.PCoordinationOutPCLSTtoMCLST] = new DatumTypeItem(DatumType.PCoordinationOutPCLSTtoMCLST, false);
        }

        /// <summary>
        /// Draws each row top to bottom. It draws the label, then fills toward the right edge with
        /// repeated space strings, then draws the status or count right-aligned.
        /// </summary>
        private void UserControl1_Paint(object sender, PaintEventArgs e) {
            Size size = this.Size;
            // A zero-sized control has nothing to draw.
            if (size.Width == 0 || size.Height == 0)
                return;
            if (DatumTypeItems.Length == 0)
            {
                return;
            }
            Padding padding = this.Padding;
            int width = size.Width - (padding.Left + padding.Right);
            int right = size.Width - padding.Right;
            // The width of one space string is the step of the filler and the smallest gap worth
            // filling.
            SizeF sizeF1 = e.Graphics.MeasureString(" ", this.Font);
            int x = padding.Left;
            int y = padding.Top;
            int index = 0;
            while (index < DatumTypeItems.Length)
            {
                DatumTypeItem dt = DatumTypeItems[index];
                // Sub-type rows get a marker prefix before the label so they read as children of
                // the row above.
                String text = (dt.IsSubType ? "â†³" : "") + dt.DatumType.GetStringValue();
                // Top-level rows get 4 px of extra spacing, with a separator line drawn 2 px into
                // that gap.
                if (!dt.IsSubType)
                {
                    y += 2;
                    // The separator is drawn only once y passes 36, so rows still near the top
                    // edge get no line above them.
                    if (y > 36)
                        e.Graphics.DrawLine(Pens.LightGray, new Point(x, y), new Point(x + width, y));
                    y += 2;
                }
                e.Graphics.DrawString(text, this.Font, Brushes.Black, x, y);
                SizeF sizeF3 = e.Graphics.MeasureString(text, this.Font);
                String smary;
                if (!dt.IsSubType)
                  smary = dt.Status.ToString ();
                else
                  smary = dt.Count.ToString ();
                String str2 = smary;
                
                SizeF sizeF4 = e.Graphics.MeasureString(str2, this.Font);
                // This is the room left after the label across the padded width. For example, a
                // width of 300 and a label of 120 leave 180.
                int space = width - (int) sizeF3.Width;
                // If not even one space fits, the row is skipped and y is not advanced. The next
                // row is then drawn at the same y.
                if (space < sizeF1.Width)
                {
                    ++index;
                    continue;
                }
                // This is what remains once the summary text is also placed. Continuing the
                // example, a summary of 40 leaves 140.
                int rest = space - (int) sizeF4.Width;
                // When 36 px or less would remain, the summary is left out and the filler runs
                // across the whole gap after the label.
                if (rest <= 36)
                {
                    PaintPeriods(y, x + sizeF3.Width, space, sizeF1.Width, e.Graphics);
                }
                else
                {
                    // The filler covers only the remaining gap, so it stops before the
                    // right-aligned summary, which ends at the padded right edge.
                    PaintPeriods(y, x + sizeF3.Width, rest, sizeF1.Width, e.Graphics);
                    e.Graphics.DrawString(str2, this.Font, Brushes.Black, right - sizeF4.Width, (float) y);
                }
                // Rows advance by the measured label height, so row spacing follows the font.
                y += (int) sizeF3.Height;
                ++index;
            }
        }

        /// <summary>
        /// Steps one per-width at a time from left, drawing a space each step, while more than one
        /// step of space remains. A remainder of up to one step is left blank.
        /// </summary>
        private void PaintPeriods(int top, float left, float space, float perwidth, Graphics g) {
            Rectangle displayRectangle = this.DisplayRectangle;
            // Rows whose top lies outside the display rectangle get no filler.
            if (top < displayRectangle.Top || top > displayRectangle.Bottom)
                return;
            while (space > perwidth)
            {
                // Drawing stops at the rectangle's right edge, or when left is not positive.
                if (left <= 0 || left >= displayRectangle.Right) break;
                g.DrawString(" ", Font, Brushes.Black, left, (float) top);
                space -= perwidth;
                left += perwidth;
            }
        }
    }
}
