/*
 * Replays a single polygon by filling it with the current brush using the image's fill mode, then
 * outlining it with the ROP2 pen. An empty point array draws nothing, and neither a path nor the
 * current position is changed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI
{
    internal abstract class EMR_AbstractPolygon : EMR_AbstractShape
    {
        public override void Play(EMFImage image)
        {
            if (Points.Length > 0)
            {
                if (image.CurrentBrush != null)
                {
                    image.Graphics.FillPolygon(image.CurrentBrush, Points, image.PolyFillMode);
                }

                if (image.CurrentPen != null)
                {
                    Pen p = image.GetRop2Pen();
                    try
                    {
                        image.Graphics.DrawPolygon(p, Points);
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
