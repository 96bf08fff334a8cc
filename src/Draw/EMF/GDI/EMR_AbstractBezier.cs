/*
 * Replays cubic Bezier records as chained segments: each group of three points after the start
 * adds one curve. The segments are built into a local path for stroking and also appended to the
 * image's open path if any. The ...To variants start from the current position, and the last end
 * point becomes the new current position.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI
{
    internal abstract class EMR_AbstractBezier : EMR_AbstractShape
    {
        public override void Play(EMFImage image)
        {
            GraphicsPath newPath = new GraphicsPath();
            GraphicsPath path;
            int i;
            if (Points.Length != 0)
            {
                newPath = new GraphicsPath();
                path = newPath;
            }
            else
            {
                return;
            }

            Point[] cp;
            Point startPoint;
            // PolyBezierTo types start from the current position, truncated to integers, so every
            // stored point is a control or end point.
            if (GetType() == typeof(EMR_PolyBezierTo) || GetType() == typeof(EMR_PolyBezierTo16))
            {
                cp = new Point[Points.Length + 1];
                cp[0] = new Point((int)image.CurrentPosition.X, (int)image.CurrentPosition.Y);
                startPoint = cp[0];

                for (i = 0; i < Points.Length; i++)
                {
                    cp[i + 1] = Points[i];
                }
            }
            else
            {
                cp = Points;
                startPoint = cp[0];
            }

            // The point count minus one must be a multiple of three so that j + 2 stays in range.
            // For example, 7 points give segments at j = 1 and j = 4, each starting at the
            // previous segment's end.
            for (int j = 1; j < cp.Length; j += 3)
            {
                path.AddBezier(startPoint, cp[j], cp[j + 1], cp[j + 2]);
                if (image.Path != null)
                {
                    image.Path.AddBezier(startPoint, cp[j], cp[j + 1], cp[j + 2]);
                }

                startPoint = cp[j + 2];
            }

            // Strokes only when no path is being recorded; while a path is open the curves are
            // only collected.
            if (image.CurrentPen != null && image.Path == null)
            {
                Pen p = image.GetRop2Pen();
                try
                {
                    image.Graphics.DrawPath(p, path);
                }
                finally
                {
                    if (p != null)
                    {
                        p.Dispose();
                    }
                }
            }

            // With a single non-To point no segment is added, and the current position becomes
            // that point.
            image.CurrentPosition = startPoint;
        }

        public override string ToString()
        {
            return string.Format("{0} elements", Points.Length);
        }
    }
}
