using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    /// <summary>
    /// Base class for filters applied to the colors of an image
    /// </summary>
    abstract class ImageColorFilter
    {
        /// <summary>
        /// A filter function.
        /// </summary>
        /// <param name="color">RGB color format.</param>
        /// <returns>Return Value in RGB format.</returns>
        public abstract int AdjustChannel(int color);
        /// <summary>
        /// Color Filter as a color matrix
        /// </summary>
        /// <returns>Returns a ColorMatrix Object</returns>
        public abstract System.Drawing.Imaging.ColorMatrix GetColorMatrix();

        /// <summary>
        /// Apply the filter to the given image NOT in place.
        /// </summary>
        /// <param name="p_image"></param>
        /// <returns></returns>
        public Bitmap ApplyFilter(Bitmap p_image)
        {
            // The result is a new bitmap in the default 32bpp ARGB format. The source is left
            // untouched, and the caller owns the returned bitmap.
            Bitmap tmpImage = new Bitmap(p_image.Width, p_image.Height);
            for (int x = 0; x < p_image.Width; x++)
            {
                for (int y = 0; y < p_image.Height; y++)
                {
                    Color pix = p_image.GetPixel(x, y);
                    int Apixel = pix.ToArgb();
                    // AdjustChannel receives and returns the whole packed 0xAARRGGBB value, not a
                    // single channel.
                    int newArgb = AdjustChannel(Apixel);
                    Color newpix = Color.FromArgb(newArgb);
                    tmpImage.SetPixel(x, y, newpix);
                }
            }
            return tmpImage;

        }

        /// <summary>
        /// Apply the filter to the given image through direct memory access, NOT in place.
        /// </summary>
        /// <param name="p_image"></param>
        /// <returns></returns>
        public unsafe Bitmap ApplyFilterUnsafe(Bitmap p_image)
        {
            Bitmap newbitmap = new Bitmap(p_image.Width, p_image.Height);
            // Both bitmaps are locked as 24bpp, so each pixel is three bytes in B, G, R order. The
            // source alpha is dropped, and every pixel is passed in as opaque.
            int bytesPerPixel = 3;
            BitmapData sourceData = p_image.LockBits(new Rectangle(0, 0, p_image.Width, p_image.Height),
            System.Drawing.Imaging.ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            BitmapData resultData = newbitmap.LockBits(new Rectangle(0, 0, p_image.Width, p_image.Height),
                                    System.Drawing.Imaging.ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (int y = 0; y < p_image.Height; y++)
            {
                // Rows are addressed through Stride because each row is padded to a 4-byte
                // boundary. For example, a width of 5 gives 15 bytes of pixels but a stride of 16.
                byte* sourceRow = (byte*)sourceData.Scan0 + (y * sourceData.Stride);
                byte* resultRow = (byte*)resultData.Scan0 + (y * resultData.Stride);
                for (int x = 0; x < p_image.Width; x++)
                {
                    byte blue = sourceRow[x * bytesPerPixel];
                    byte green = sourceRow[x * bytesPerPixel + 1];
                    byte red = sourceRow[x * bytesPerPixel + 2];
                    Color sourceColor = Color.FromArgb(255, red, green, blue);
                    int sourceARGB = sourceColor.ToArgb();
                    int resultARGB = AdjustChannel(sourceARGB);
                    Color resultColor = Color.FromArgb(resultARGB);
                    resultRow[x * bytesPerPixel] = resultColor.B;
                    resultRow[x * bytesPerPixel + 1] = resultColor.G;
                    resultRow[x * bytesPerPixel + 2] = resultColor.R;
                }
            }
            // Both locks must be released before the bitmaps are used or returned.
            p_image.UnlockBits(sourceData);
            newbitmap.UnlockBits(resultData);
            p_image = newbitmap;
            return p_image;
        }
    }
}
