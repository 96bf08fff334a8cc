/*
 * Static drawing helpers with no shared state: filling and outlining a polygon, the direction of a
 * line in degrees, a closed path for a rectangle with any chosen corners rounded, and a color
 * matrix that turns images gray. Each helper either draws on the caller's Graphics or returns a
 * new object that the caller then owns.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace EVRALIX.Draw
{
    /// <summary>
    /// Graphic utilities
    /// </summary>
    static class GraphicUtil
    {
        /// <summary>
        /// Draws a polygon
        /// </summary>
        public static void FillAndOutlinePolygon(Graphics g, Point[] points, Color fillColor, Color lineColor)
        {
            // The fill is drawn before the outline so the outline stays visible on top, and the
            // brush and pen are disposed as soon as they are used.
            using (SolidBrush brush = new SolidBrush(fillColor))
            {
                g.FillPolygon(brush, points);
            }

            using (Pen pen = new Pen(lineColor))
            {
                g.DrawPolygon(pen, points);
            }
        }

        /// <summary>
        /// Gets the angle of a given line
        /// </summary>
        public static double Distance(PointF p1, PointF p2)
        {
            // Returns the direction from p1 to p2 in degrees, as computed by ComputeAngle.
            return ComputeAngle(p1.X, p1.Y, p2.X, p2.Y);
        }
        /// <summary>
        /// Gets the angle of a given line
        /// </summary>
        public static double ComputeAngle(double p1X, double p1Y, double p2X, double p2Y)
        {
            double length = p2X - p1X;
            double height = p2Y - p1Y;

            double angle;

            // Vertical lines are handled first to avoid dividing by zero; equal points also fall
            // here and give 270 degrees.
            if (p1X == p2X)
            {
                if (p1Y < p2Y)
                {
                    angle = Math.PI / 2.0;
                }
                else
                {
                    angle = 3.0 * Math.PI / 2.0;
                }
            }
            else if (height == 0.0)
            {
                if (length > 0.0)
                {
                    angle = 0.0;
                }
                else
                {
                    angle = Math.PI;
                }
            }
            else if (length < 0.0)
            {
                // Atan only covers -90 to 90 degrees, so leftward lines add pi: (0,0) to (-1,-1)
                // gives 45 plus 180, or 225.
                angle = Math.Atan(height / length) + Math.PI;
            }
            else if (height < 0.0)
            {
                // Rightward lines with negative height add 2 pi to stay positive: (0,0) to (1,-1)
                // gives -45 plus 360, or 315.
                angle = Math.Atan(height / length) + 2.0 * Math.PI;
            }
            else
            {
                angle = Math.Atan(height / length);
            }
            // The result is in degrees, from 0 up to but not including 360.
            angle = angle * 180.0 / Math.PI;

            return angle;
        }

        /// <summary>
        /// Creates a rounded rectangle
        /// </summary>
        public static GraphicsPath CreateRoundedRectPath(int x, int y, int w, int h, int cornerWidth, int cornerHeight, RectangleCorners corners)
        {
            int right = x + w;
            int bottom = y + h;

            // Corner centers lie half a corner size in from each edge; integer division makes an
            // odd cornerWidth of 5 give an offset of 2.
            int xRightCornerCenter = right - cornerWidth / 2;
            int yBottomCornerCenter = bottom - cornerHeight / 2;
            int xLeftCornerCenter = x + cornerWidth / 2;
            int yTopCornerCenter = y + cornerHeight / 2;
            int xRightCornerBegin = right - cornerWidth;
            int yBottomCornerBegin = bottom - cornerHeight;

            GraphicsPath roundedRectanglePath = new GraphicsPath();
            roundedRectanglePath.StartFigure();

            // Each corner is tested as a flag, so any combination may be rounded; a square corner
            // becomes two lines through the corner point, meeting the edges at the same
            // half-corner points.
            if ((RectangleCorners.TopLeft & corners) == RectangleCorners.TopLeft)
            {
                // Arcs run clockwise: this one sweeps from the left side to the top, and the later
                // arcs continue at 270, 0 and 90 degrees.
                roundedRectanglePath.AddArc(x, y, cornerWidth, cornerHeight, 180.0f, 90.0f);
            }
            else
            {
                roundedRectanglePath.AddLine(x, yTopCornerCenter, x, y);
                roundedRectanglePath.AddLine(x, y, xLeftCornerCenter, y);
            }
            roundedRectanglePath.AddLine(xLeftCornerCenter, y, xRightCornerCenter, y);

            if ((RectangleCorners.TopRight & corners) == RectangleCorners.TopRight)
            {
                roundedRectanglePath.AddArc(xRightCornerBegin, y, cornerWidth, cornerHeight, 270.0f, 90.0f);
            }
            else
            {
                roundedRectanglePath.AddLine(xRightCornerCenter, y, right, y);
                roundedRectanglePath.AddLine(right, y, right, yTopCornerCenter);
            }
            roundedRectanglePath.AddLine(right, yTopCornerCenter, right, yBottomCornerCenter);

            if ((RectangleCorners.BottomRight & corners) == RectangleCorners.BottomRight)
            {
                roundedRectanglePath.AddArc(xRightCornerBegin, yBottomCornerBegin, cornerWidth, cornerHeight, 0.0f, 90.0f);
            }
            else
            {
                roundedRectanglePath.AddLine(right, yBottomCornerCenter, right, bottom);
                roundedRectanglePath.AddLine(right, bottom, xRightCornerCenter, bottom);
            }
            roundedRectanglePath.AddLine(xRightCornerCenter, bottom, xLeftCornerCenter, bottom);

            if ((RectangleCorners.BottomLeft & corners) == RectangleCorners.BottomLeft)
            {
                roundedRectanglePath.AddArc(x, yBottomCornerBegin, cornerWidth, cornerHeight, 90.0f, 90.0f);
            }
            else
            {
                roundedRectanglePath.AddLine(xLeftCornerCenter, bottom, x, bottom);
                roundedRectanglePath.AddLine(x, bottom, x, yBottomCornerCenter);
            }
            roundedRectanglePath.AddLine(x, yBottomCornerCenter, x, yTopCornerCenter);

            // Closing joins the left edge back to the start; the caller should dispose the
            // returned path.
            roundedRectanglePath.CloseFigure();
            return roundedRectanglePath;
        }


        /// <summary>
        /// Returns a color transform matrix to convert to grayscale
        /// </summary>
        public static ColorMatrix CreateColorMatrix()
        {
            // Rows 0 to 2 weight red, green and blue by 0.3, 0.6 and 0.1 and write the sum to
            // every channel, so pure red becomes 0.3 gray. Alpha passes through unchanged, and
            // because the weights add up to 1, white stays white.
            float[][] array = {
            new float[]{0.3f, 0.3f, 0.3f, 0, 0},
            new float[]{0.6f, 0.6f, 0.6f, 0, 0},
            new float[]{0.1f, 0.1f, 0.1f, 0, 0},
            new float[]{0, 0, 0, 1, 0},
            new float[]{0, 0, 0, 0, 1}
        };

            return new ColorMatrix(array);
        }
    }
}
