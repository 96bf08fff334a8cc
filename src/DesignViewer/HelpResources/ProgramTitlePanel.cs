using System; 
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

namespace DesignViewer.HelpResources
{
    public class ProgramTitlePanel : UserControl
    {
        private IContainer components;

        public ProgramTitlePanel()
        {
            InitializeComponent();
        }

        #region Public Overrides
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            e.Graphics.Clear(EVRALIX.Draw.DefaultColors.ControlBackground); // Window Background

            float regionWidth;

            // Measure the product name and the copyright text to center the whole text block
            SizeF measureString_Title;
            using (var titleMeasureFont = new Font(Font.FontFamily, Font.Size, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Pixel))
            {
                measureString_Title = e.Graphics.MeasureString(Global.DEFAULT_PRODUCT_NAME, titleMeasureFont);
            }

            SizeF measureString_Copyright;
            using (var copyrightMeasureFont = new Font(Font.FontFamily, Font.Size, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                measureString_Copyright = e.Graphics.MeasureString(Global.EVRALIX_COPYRIGHT, copyrightMeasureFont);
            }

            regionWidth = measureString_Title.Width + measureString_Copyright.Width;

            // For a 400-pixel-wide panel and a 300-pixel block, drawing starts at x = 50. A block
            // wider than the panel gives a negative start.
            float xPos = (Size.Width - regionWidth) / 2f;
            float yPos = 0f;

            using (var titleFont = new Font(Font.FontFamily, Font.Size, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Pixel))
            {
                // Three regions of the product name, each drawn on its own
                CharacterRange[] characterRanges = new CharacterRange[] { new CharacterRange(0, 1), new CharacterRange(1, 1), new CharacterRange(2, Global.DEFAULT_PRODUCT_NAME.Length - 2) };

                StringFormat stringFormatSN = new StringFormat();
                // Trailing spaces count toward a piece's width, so a space ending one piece still
                // separates it from the next.
                stringFormatSN.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
                stringFormatSN.SetMeasurableCharacterRanges(characterRanges);

                // Measuring with the drawing font inside the title's own measured size keeps each
                // region's width matched to the text drawn for it.
                Region[] regions = e.Graphics.MeasureCharacterRanges(Global.DEFAULT_PRODUCT_NAME, titleFont, new RectangleF(0f, 0f, measureString_Title.Width, measureString_Title.Height), stringFormatSN);

                //regions[0] corresponds to the characterRanges[0] Range
                e.Graphics.DrawString(Global.DEFAULT_PRODUCT_NAME.Substring(0, 1), titleFont, SystemBrushes.ControlText, xPos, yPos);
                xPos += regions[0].GetBounds(e.Graphics).Width;

                //regions[1] corresponds to the characterRanges[1] Range
                e.Graphics.DrawString(Global.DEFAULT_PRODUCT_NAME.Substring(1, 1), titleFont, Brushes.Red, xPos, yPos);
                xPos += regions[1].GetBounds(e.Graphics).Width;

                //regions[2] corresponds to the characterRanges[2] Range
                e.Graphics.DrawString(Global.DEFAULT_PRODUCT_NAME.Substring(2), titleFont, SystemBrushes.ControlText, xPos, yPos);
                xPos += regions[2].GetBounds(e.Graphics).Width;
            }

            using (var copyrightFont = new Font(Font.FontFamily, Font.Size, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                e.Graphics.DrawString(Global.EVRALIX_COPYRIGHT, copyrightFont, SystemBrushes.GrayText, xPos, yPos);
            }
        }
        #endregion

        /// <summary>
        /// The designer container is disposed only when disposing is true, that is, on an explicit
        /// Dispose rather than finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
