/*
 * Base for records carrying several point lists: Points holds one array per polygon.
 */
using System.Drawing;

namespace EVRALIX.Draw.EMF.GDI
{
    internal abstract class EMR_AbstractPolyShape : EMFRecord
    {
        public Rectangle Bounds { get; set; }
        public Point[][] Points { get; set; }
    }
}
