using System.Drawing;
using System.IO;

namespace EVRALIX.Draw
{
    internal static class ImageUtil
    {
        /// <summary>A bitmap copied from the image in the stream, so it stays valid after the stream is closed.</summary>
        public static Bitmap CreateImage(Stream stream)
        {
            using (Image image = Image.FromStream(stream))
                return new Bitmap(image);
        }

        public static void Dispose(Bitmap bitmap) => bitmap?.Dispose();
    }
}
