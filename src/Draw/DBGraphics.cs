/*
 * Keeps an off-screen bitmap with a Graphics that draws into it, so callers draw on Surface and
 * later copy the finished image onto a target with Paint. Resize must succeed with a nonzero size
 * before use; until then Surface is null, HasGraphics is false and Paint draws nothing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw
{
    class DBGraphics
    {
        Graphics graphics = null;
        Bitmap memoryBitmap = null;

        int width = 0;
        int height = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        public DBGraphics()
        {
            width = 0;
            height = 0;
        }

        /// <summary>
        /// Recreates the memory bitmap and its graphics object for the given size
        /// </summary>
        public bool Resize(Graphics g, int newWidth, int newHeight)
        {
            if (memoryBitmap != null)
            {
                memoryBitmap.Dispose();
            }

            memoryBitmap = null;

            if (graphics != null)
            {
                graphics.Dispose();
                graphics = null;
            }

            // The old bitmap and graphics are already disposed here, so a zero size leaves the
            // object empty rather than keeping the previous surface.
            if (newWidth == 0 || newHeight == 0)
            {
                return false;
            }

            width = newWidth;
            height = newHeight;

            memoryBitmap = new Bitmap(newWidth, newHeight);
            graphics = Graphics.FromImage(memoryBitmap);

            return true;
        }

        /// <summary>
        /// Draw
        /// </summary>
        public void Paint(Graphics g)
        {
            if (memoryBitmap != null)
            {
                // Copies the whole bitmap pixel for pixel to the top-left corner of g, using the
                // size from the last successful Resize.
                g.DrawImage(memoryBitmap, new System.Drawing.Rectangle(0, 0, width, height), 0, 0, width, height, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Is there Graphics?
        /// </summary>
        public bool HasGraphics()
        {
            return graphics != null;
        }

        /// <summary>
        /// Gets graphics object
        /// </summary>
        public Graphics Surface
        {
            get { return graphics; }
        }
    }
}
