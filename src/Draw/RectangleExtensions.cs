/*
 * Builds rectangles from two opposite corners given in either order. Each axis is sorted so the
 * result has its origin at the smaller coordinates and a non-negative width and height. The point
 * overloads pass their coordinates to the four-value versions.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw
{
    internal class RectangleExtensions
    {
        public static RectangleF ToRectangleF(PointF first, PointF second)
        {
            return ToRectangleF(first.X, first.Y, second.X, second.Y);
        }
        public static RectangleF ToRectangleF(float left, float top, float right, float bottom)
        {
            float x;
            float maxX;
            // For corners (10, 5) and (2, 8), x = 2 with width 8 and y = 5 with height 3. Equal
            // values take the else branch and give a width of 0.
            if (left < right)
            {
                x = left;
                maxX = right;
            }
            else
            {
                x = right;
                maxX = left;
            }
            float y;
            float maxY;
            if (top < bottom)
            {
                y = top;
                maxY = bottom;
            }
            else
            {
                y = bottom;
                maxY = top;
            }
            // maxX - x is always >= 0 because maxX is the larger value.
            return new RectangleF(x, y, maxX - x, maxY - y);
        }
        /// <summary>
        /// Same ordering as the float version, in integer coordinates, so corners (3, 3) and (1, 7)
        /// give origin (1, 3) and size 2x4.
        /// </summary>
        public static Rectangle ToRectangle(int left, int top, int right, int bottom)
        {
            int x;
            int maxX;
            if (left < right)
            {
                x = left;
                maxX = right;
            }
            else
            {
                x = right;
                maxX = left;
            }
            int y;
            int maxY;
            if (top < bottom)
            {
                y = top;
                maxY = bottom;
            }
            else
            {
                y = bottom;
                maxY = top;
            }
            return new Rectangle(x, y, maxX - x, maxY - y);
        }
        public static Rectangle ToRectangle(Point first, Point second)
        {
            return ToRectangle(first.X, first.Y, second.X, second.Y);
        }
    }
}
