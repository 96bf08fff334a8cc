/*
 * Replays polyline records by drawing connected lines, appending them to the image's open path if
 * any, and moving the current position to the last stored point. The ...To variants prepend the
 * current position as the first vertex.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI
{
    internal abstract class EMR_AbstractPolyLine : EMR_AbstractShape
    {
        public override void Play(EMFImage image)
        {
            if (Points.Length > 0)
            {
                Point[] pointArray = new Point[Points.Length + 1];
                // For PolyLineTo types the current position, truncated to integers, is prepended
                // so the line continues from where the last record ended.
                if (GetType() == typeof(EMR_PolyLineTo) || GetType() == typeof(EMR_PolyLineTo16))
                {
                    pointArray[0] = new Point((int)image.CurrentPosition.X, (int)image.CurrentPosition.Y);
                    for (int v = 0; v < Points.Length; v++)
                    {
                        pointArray[v + 1] = Points[v];
                    }
                }
                else
                {
                    // Other types use the stored points directly, and the array allocated above is
                    // discarded.
                    pointArray = Points;
                }

                if (image.CurrentPen != null)
                {
                    // Any exception from drawing is swallowed, so the path and current position
                    // below are still updated.
                    try
                    {
                        Pen p = image.GetRop2Pen();
                        try
                        {
                            image.Graphics.DrawLines(p, pointArray);
                        }
                        finally
                        {
                            if (p != null)
                            {
                                p.Dispose();
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // Unlike the Bezier records, lines are both stroked and added to an open path.
                if (image.Path != null)
                {
                    image.Path.AddLines(pointArray);
                }

                image.CurrentPosition = Points[Points.Length - 1];
            }
        }

        public override string ToString()
        {
            return string.Format("{0} elements in array", Points.Length);
        }
    }
}
