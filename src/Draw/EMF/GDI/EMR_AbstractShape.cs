/*
 * Base for records carrying one flat point list and a bounding rectangle.
 */
using System.Drawing;

namespace EVRALIX.Draw.EMF.GDI
{
    internal abstract class EMR_AbstractShape : EMFRecord
    {
        public Rectangle Bounds { get; set; }
        public Point[] Points { get; set; }
    }
}
