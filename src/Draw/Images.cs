/*
 * Scales images to fit bounds, rasterizes metafiles and loads images from files. The four-argument
 * ResizeImage fits an image into a box with integer math and GetThumbnailImage. It only enlarges
 * when needToFill is set. ResizeToBounds and the Size overload scale by a float factor in either
 * direction and redraw with bicubic interpolation. ResizeToDefault applies the first method to a
 * 109x12 box.
 */
using System;
using System.CodeDom;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;


namespace EVRALIX.Draw
{
	internal static class Images
    {
        public static Image ResizeImage(Image image, int width, int height, bool needToFill)
        {
            Bitmap bitmap = image as Bitmap;
            if (bitmap != null)
            {
                // Two half-turns leave the pixels in their first orientation, but they act on the
                // caller's image in place, and only when it is a Bitmap.
                image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                image.RotateFlip(RotateFlipType.Rotate180FlipNone);
            }
            int scaledHeight;
            if (!needToFill && image.Width <= width)
            {
                width = image.Width;
            }
            // For a 400x100 image in 109x12 without filling, scaledHeight is 27, which is over 12,
            // so width becomes 48 and the result is 48x12. A 50x10 image keeps its size.
            scaledHeight = image.Height * width / image.Width;
            if (scaledHeight > height)
            {
                width = image.Width * height / image.Height;
            }
            else
            {
                height = scaledHeight;
            }
        return image.GetThumbnailImage(Math.Max(1, width), Math.Max(1, height), null, IntPtr.Zero);
        }
		public static Image ResizeImage(Image image, Size size)
		{
			int width = size.Width;
			int height = size.Height;
			return ResizeToBounds(image, width, height);
		}
		public static Image ResizeToBounds(Image image, int width, int height)
		{
			int sourceWidth = image.Width;
			int sourceHeight = image.Height;

			// The smaller ratio keeps both sides within bounds. 400x100 into 109x12 gives scale
			// 0.12 and 48x12, while 50x10 is enlarged by 1.2 to 60x12.
			float scale = Math.Min((width / (float)sourceWidth), (height / (float)sourceHeight));

			// Truncation can yield 0 for a very thin image, and a zero-sized Bitmap throws, so each side is kept at least 1.
			int newWidth = Math.Max(1, (int)(sourceWidth * scale));

			int newHeight = Math.Max(1, (int)(sourceHeight * scale));
			Bitmap resized = new Bitmap(newWidth, newHeight);

			Graphics graphics = Graphics.FromImage(resized);
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, 0, 0, newWidth, newHeight);
			graphics.Dispose();
			return resized;
		}

		public static Image ResizeToDefault(this Image img)
        {
            return ResizeImage(img, 109, 12, false);
		}

		public static Bitmap RasterizeMetafile(Metafile mf)
        {
            Bitmap bitmap = new Bitmap(mf.Width, mf.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            try
            {
                // The white fill gives transparent areas of the metafile a white background in the
                // bitmap.
                graphics.Clear(Color.White);
                graphics.DrawImage(mf, 0, 0);
            }
            finally
            {
                graphics?.Dispose();
            }
            return bitmap;
        }

        public static void Dispose(Image image) => image?.Dispose();

        /// <summary>The image in the file, copied so that the file is not held open.</summary>
        public static Image LoadFile(string path)
        {
            using (var stream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(path)))
                return ImageUtil.CreateImage(stream);
        }
    }
}
