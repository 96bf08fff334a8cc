/*
 * Reads the fixed header of a text output record and replays its string inside Bounds with the
 * image's font and text colour. Alignment flags from the image's TextAligment value choose the
 * StringFormat. An opaque background mode paints Bounds with the background colour before the text
 * is drawn. The header fields are read in order (bounds, graphics mode, x scale, y scale); EmrText
 * is not read here.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI
{
    internal abstract class EMR_AbstractTextOut : EMFRecord
    {
        public Rectangle Bounds { get; set; }
        public GraphicsMode iGraphicsMode { get; set; }
        public float exScale { get; set; }
        public float eyScale { get; set; }
        public EMRText EmrText { get; set; }

        /// <summary>
        /// Play reads EmrText.Text, so EmrText must be assigned before playback.
        /// </summary>
        public EMR_AbstractTextOut(EMFReader reader, int dataSize)
        {
            Bounds = reader.ReadRectangle();
            iGraphicsMode = (GraphicsMode)reader.ReadInt32();
            exScale = reader.ReadSingle();
            eyScale = reader.ReadSingle();
        }

        public override void Play(EMFImage image)
        {
            RectangleF layoutRectangle = default(RectangleF);
            BackgroundMode backgroundMode = image.BackgroundMode;
            // In opaque mode the whole bounds rectangle is cleared to the background colour first,
            // so the text sits on a solid box.
            if (backgroundMode == BackgroundMode.Opaque)
            {
                SolidBrush p = new SolidBrush(image.BackgroundColor);
                try
                {
                    image.Graphics.FillRectangle(p, Bounds);
                }
                finally
                {
                    if (p != null)
                    {
                        p.Dispose();
                    }
                }
            }

            StringFormat stringFormat = new StringFormat();
            layoutRectangle = new RectangleF(Bounds.Location, Bounds.Size);
            // NoWrap keeps the string on one line even when it is wider than the bounds.
            stringFormat.FormatFlags = StringFormatFlags.NoWrap;
            int i = image.TextAligment;
            // When the TextAlignTopEdge bit is set, layout is vertical. TextAlignMiddle then
            // centres the text, TextAlignIgnore pushes it far, and otherwise it is near.
            // TextAlignDefault picks far line alignment.
            if ((i & EMR_SetTextAlign.TextAlignTopEdge) > 0)
            {
                stringFormat.FormatFlags |= StringFormatFlags.DirectionVertical;
                if ((i & EMR_SetTextAlign.TextAlignMiddle) > 0)
                {
                    stringFormat.Alignment = StringAlignment.Center;
                }
                else if ((i & EMR_SetTextAlign.TextAlignIgnore) > 0)
                {
                    stringFormat.Alignment = StringAlignment.Far;
                }
                else
                {
                    stringFormat.Alignment = StringAlignment.Near;
                }

                if ((i & EMR_SetTextAlign.TextAlignDefault) > 0)
                {
                    stringFormat.LineAlignment = StringAlignment.Far;
                }
                else
                {
                    stringFormat.LineAlignment = StringAlignment.Near;
                }

                if ((i & EMR_SetTextAlign.TextAlignRtlReading) > 0)
                {
                    // Widens the layout box by the cell descent of the font's family and style.
                    layoutRectangle.Width += image.Font.FontFamily.GetCellDescent(image.Font.Style);
                }
            }
            else
            {
                // Without that bit, TextAlignCenter or TextAlignRight set horizontal alignment,
                // with centre winning if both are set. TextAlignBaseline moves the line to the far
                // edge.
                if ((i & EMR_SetTextAlign.TextAlignCenter) > 0)
                {
                    stringFormat.Alignment = StringAlignment.Center;
                }
                else if ((i & EMR_SetTextAlign.TextAlignRight) > 0)
                {
                    stringFormat.Alignment = StringAlignment.Far;
                }
                else
                {
                    stringFormat.Alignment = StringAlignment.Near;
                }

                if ((i & EMR_SetTextAlign.TextAlignBaseline) > 0)
                {
                    stringFormat.LineAlignment = StringAlignment.Far;
                }
                else
                {
                    stringFormat.LineAlignment = StringAlignment.Near;
                }
            }

            // This is checked for both layouts and adds right-to-left direction on top of the
            // flags chosen above.
            if ((i & EMR_SetTextAlign.TextAlignUpdateCp) > 0)
            {
                stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            }

            // The text brush is made from the current text colour and disposed after the single
            // DrawString.
            Brush textBrush = new SolidBrush(image.TextColor);
            try
            {
                // Text is drawn only when the bounds have positive size and end to the right of
                // x = 0.
                if (layoutRectangle.Height > 0f && layoutRectangle.Width > 0f && layoutRectangle.Right > 0f)
                {
                    image.Graphics.DrawString(EmrText.Text, image.Font, textBrush, layoutRectangle, stringFormat);
                }
            }
            finally
            {
                if (textBrush != null)
                {
                    textBrush.Dispose();
                }
            }
        }

        public override string ToString()
        {
            // Works even when EmrText is null, which prints empty angle brackets.
            return string.Format("Text <{0}>", (EmrText == null) ? null : EmrText.ToString());
        }
    }
}
