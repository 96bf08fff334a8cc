using System;
using System.Drawing;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    /// <summary>Font object</summary>
    class LogFont : GDIObject, IDisposable, IEquatable<LogFont>
    {
        /// <summary>Orientation value read from the font record</summary>
        public int Weight;

        private Font font;

        /// <summary>
        /// Size of the font record
        /// </summary>
        public int size
        {
            get;
            set;
        }

        /// <summary>the quality of Font</summary>
        public FontQuality Quality = FontQuality.DraftQuality;

        /// <summary>
        /// Logical font construct
        /// </summary>
        /// <param name="reader"></param>
        public LogFont(EMFReader reader)
        {
            FontStyle style = FontStyle.Regular;
            string name;
            float pointSize;
            bool verticalFont;
            // A negative height is taken as its absolute value, and a height of zero falls back to
            // 12 pixels.
            int height = reader.ReadInt32();
            if (height < 0)
                height = Math.Abs(height);

            if (height == 0)
                height = 12;

            //Int32 Width
            reader.ReadInt32();

            //Int32 Escapement
            reader.ReadInt32();

            //Int32 Orientation
            this.Weight = reader.ReadInt32();

            //Int32 Weight
            if (reader.ReadInt32() > 400)
                style |= FontStyle.Bold;

            //UInt8 Italic
            if (reader.ReadByte() == 1)
                style |= FontStyle.Italic;

            //UInt8 Underline
            if (reader.ReadByte() == 1)
                style |= FontStyle.Underline;

            //UInt8 StrikeOut
            if (reader.ReadByte() == 1)
                style |= FontStyle.Strikeout;

            //UInt8 CharSet
            byte charSet = reader.ReadByte();

            //UInt8 OutPrecision
            reader.ReadByte();

            //UInt8 ClipPrecision
            reader.ReadByte();

            //UInt8 Quality
            this.Quality = (FontQuality)reader.ReadByte();

            //UInt8 PitchAndFamily
            reader.ReadByte();

            //FaceName
            name = reader.ReadTrimmedString(32);
            // The height is used directly as the em size because the font is created with
            // GraphicsUnit.Pixel.
            pointSize = height;
            // Only a value of exactly 2700 in the field stored as Weight turns on vertical text.
            verticalFont = this.Weight == 2700;
            this.font = new Font(name, pointSize, style, GraphicsUnit.Pixel, charSet, verticalFont);
            // 92 bytes is the five Int32 fields (20), the eight UInt8 fields (8) and a
            // 32-character two-byte face name (64): 20 + 8 + 64 = 92.
            this.size = 92;
        }

        /// <summary>
        /// Gets the underlying Font
        /// </summary>
        public Font Font { get { return this.font; } }

        /// <summary>
        /// Constructs a Font object.
        /// </summary>
        /// <param name="fontFamily">
        /// The face name for Logical Font.
        /// </param>
        /// <param name="recordSize">
        /// The size of the Font.
        /// </param>
        /// <param name="fontCharSet"></param>
        public LogFont(string fontFamily, int recordSize, FontCharSet fontCharSet)
        {
            // recordSize is used as the font size in pixels, and the style is always Regular.
            this.font = new Font(fontFamily, recordSize, FontStyle.Regular, GraphicsUnit.Pixel, (byte)fontCharSet);
            this.size = 92;
        }

        /// <summary>
        /// On set this function gets called
        /// </summary>
        /// <param name="image"></param>
        public override void Play(EMFImage image)
        { 
             // Quality values not listed here leave the current TextRenderingHint unchanged.
             switch (this.Quality)
            {
                case FontQuality.DefaultQuality:
                    image.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                    break;
                case FontQuality.DraftQuality:
                    image.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
                    break;
                case FontQuality.ProofQuality:
                    image.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    break;
                case FontQuality.NonAntialiasedQuality:
                    image.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                    break;
                case FontQuality.AntiAliasedQuality:
                    image.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    break;
                case FontQuality.ClearTypeQuality:
                    image.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    break;
                case FontQuality.NaturalQuality:
                    image.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    break;
            }
            // The image receives this same Font instance and is marked as its owner, while this
            // object also disposes the font in Dispose.
            image.Font = this.Font;
            image.OwnsFont = true;
        }

        /// <summary>Returns a string that represents the object</summary>
        public override string ToString()
        {
            return "LogFont " + this.Font.Name + "," + this.Font.Size + "," + this.Font.Style.ToString();
        }

        /// <summary>Indicates whether the this instance and other are equal.</summary>
        /// <returns>true if the value of the other parameter is equal
        /// true if the value of the this instance is same as of the other.</returns>
        /// <see cref="System.IEquatable"/>
        public bool Equals(LogFont other)
        {
            // Font.Equals compares family, size, style, unit and character set, so two separately
            // created fonts with the same settings count as equal.
            return Font.Equals(other.Font);
        }

        /// <summary> 
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary> 
        /// Releases the unmanaged resources used by this instance and optionally disposes of the managed resources.
        /// </summary> 
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {

            if (this.font != null)
            {
                // Any exception from disposing the font is swallowed, so Dispose never throws
                // here.
                try
                {
                    this.font.Dispose();
                }
                catch
                {
                    // Just in case the underlying font handle is invalid.
                }
                this.font = null;
            }

        }
    }
}
