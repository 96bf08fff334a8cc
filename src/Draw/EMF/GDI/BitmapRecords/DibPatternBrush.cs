using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    /// <summary>DIB Pattern Brush GDI Object</summary>
    class DibPatternBrush : GDIObject, IDisposable, IEquatable<DibPatternBrush>
    {

        /// <summary>Indicates whether the
        /// BmiColors member
        /// of the associated DIB was generated from a logical palette</summary>
        public DIBColors Usage { get; set; }
        /// <summary>The bitmap of the brush</summary>
        public Bitmap Bitmap { get; set; }
        /// <summary>Size of this data structure including, the pattern DIB data</summary>
        public int Size
        {
            get;
            set;
        }

        /// <summary>The header constructor for a DIBPatternBrushPt record</summary>
        /// <param name="reader">The EMFReader used for record parsing</param>
        /// <param name="recordSize">The size of the record</param>
        /// <param name="offset">The initial position in the reader from which data is to be parsed</param>
        public DibPatternBrush(EMFReader reader, int recordSize, ref int offset)
        {
            // Kept so Size can be taken as the bytes this record consumed, measured from here to
            // the end of the image data.
            int startPosition = offset;
            Usage = (DIBColors)reader.ReadInt32();//logical pallete as BITMAPINFO or RGB to identify bits per pixel
            int bitmapInfoOffset = reader.ReadInt32();
            int bitmapInfoSize = reader.ReadInt32();
            int bitsOffset = reader.ReadInt32();
            int bitsSize = reader.ReadInt32();
            // The five Int32 header fields take 20 bytes. Offset has to match the reader position
            // before ReadImage, which uses it as the base for the bitmap offsets.
            offset = offset + 20;
            // ReadImage moves offset past the bitmap data it reads. For example, a start of 8 and
            // an end of 128 give a Size of 120.
            Bitmap = EMFImageLoader.ReadImage(reader, bitmapInfoOffset, bitmapInfoSize, bitsOffset, bitsSize, recordSize, ref offset);
            Size = offset - startPosition;
        }

        /// <summary>Disposes of the record values</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Disposes of the record values</summary>
        protected override void Dispose(bool disposing)
        {
            // Setting Bitmap to null afterwards makes a second Dispose call do nothing.
            if (Bitmap != null)
            {
                Bitmap?.Dispose();
            }
            Bitmap = null;

        }

        /// <summary>
        /// Sets the current brush
        /// </summary>
        /// <param name="image"></param>
        public override void Play(EMFImage image)
        {
            // The TextureBrush is built from this record's Bitmap, so the Bitmap has to stay alive
            // as long as the brush is in use.
            image.CurrentBrush = new TextureBrush(this.Bitmap);
            image.OwnsCurrentBrush = true;
        }
        /// <summary>Returns a string that represents the object</summary>
        public override string ToString()
        {
            return "DibPatternBrush";
        }

        /// <summary>Indicates whether the this instance and other are equal.</summary>
        /// <returns>true if the value of the other parameter is equal
        /// true if the value of the this instance is same as of the other.</returns>
        /// <see cref="System.IEquatable"/>
        public bool Equals(DibPatternBrush other)
        {

            // Usage must match first. Two null bitmaps count as equal, and exactly one null bitmap
            // makes the records unequal.
            bool result = Usage.Equals(other.Usage);
            if (result && this.Bitmap == null && other.Bitmap != null)
                result = false;
            if (result && this.Bitmap != null && other.Bitmap == null)
                result = false;
            if (!result || this.Bitmap == null || other.Bitmap == null)
                return result;

            // Pixel format and size are checked before the pixel loop, so GetPixel on the other
            // bitmap never goes out of range.
            result &= Bitmap.PixelFormat.Equals(other.Bitmap.PixelFormat);
            result &= Bitmap.Size.Equals(other.Bitmap.Size);
            if (!result)
                return false;

            // This compares every pixel, so its cost grows with width times height. It returns at
            // the first pixel that differs.
            for (int w = 0; w < Bitmap.Size.Width; w++)
            {
                for (int h = 0; h < Bitmap.Size.Height; h++)
                {
                    Color myColor = Bitmap.GetPixel(w, h);
                    Color otherColor = other.Bitmap.GetPixel(w, h);
                    if (!myColor.Equals(otherColor))
                        return false;
                }
            }
            return result;
        }
    }
}
