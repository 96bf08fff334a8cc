/*
 * Replays a record holding several polygons, filling and outlining each one in turn without
 * touching any path or the current position.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI
{
    internal abstract class EMR_AbstractPolyPolygon : EMR_AbstractPolyShape
    {
        public override void Play(EMFImage image)
        {
            for (int i = 0; i < Points.Length; i++)
            {
                Point[] polygon = Points[i];
                // Each polygon is filled with the current fill mode before it is outlined, so its
                // outline lies on top. An empty Points array draws nothing.
                if (image.CurrentBrush != null)
                {
                    image.Graphics.FillPolygon(image.CurrentBrush, polygon, image.PolyFillMode);
                }

                if (image.CurrentPen != null)
                {
                    Pen p = image.GetRop2Pen();
                    try
                    {
                        image.Graphics.DrawPolygon(p, polygon);
                    }
                    finally
                    {
                        if (p != null)
                        {
                            p.Dispose();
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            return string.Format("{0} elements", Points.Length);
        }
    }
}
