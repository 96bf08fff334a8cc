using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw
{
    /// <summary>
    /// Builds normalized rectangles from two corners given in any order.
    /// </summary>
    internal class RectangleExtensions
    {
        public static RectangleF ToRectangleF(PointF first, PointF second)
        {
            return ToRectangleF(first.X, first.Y, second.X, second.Y);
        }
        /// <summary>
        /// Sorts each axis so width and height are never negative. Example: (10,5) and (2,8) give
        /// X=2, Y=5, 8x3.
        /// </summary>
        public static RectangleF ToRectangleF(float left, float top, float right, float bottom)
        {
            float x;
            float right2;
            // Equal coordinates take the else branch and give a zero width; the same holds for
            // height.
            if (left < right)
            {
                x = left;
                right2 = right;
            }
            else
            {
                x = right;
                right2 = left;
            }
            float y;
            float bottom2;
            if (top < bottom)
            {
                y = top;
                bottom2 = bottom;
            }
            else
            {
                y = bottom;
                bottom2 = top;
            }
            // right2 - x is always >= 0 because right2 is the larger value.
            return new RectangleF(x, y, right2 - x, bottom2 - y);
        }
        public static Rectangle ToRectangle(int left, int top, int right, int bottom)
        {
            int x;
            int right2;
            if (left < right)
            {
                x = left;
                right2 = right;
            }
            else
            {
                x = right;
                right2 = left;
            }
            int y;
            int bottom2;
            if (top < bottom)
            {
                y = top;
                bottom2 = bottom;
            }
            else
            {
                y = bottom;
                bottom2 = top;
            }
            return new Rectangle(x, y, right2 - x, bottom2 - y);
        }
        public static Rectangle ToRectangle(Point first, Point second)
        {
            return ToRectangle(first.X, first.Y, second.X, second.Y);
        }
    }
}
