/*
 * Creates a solid-filled, solid-outlined frame shape whose two coordinates span from (0, 0) to
 * (257, 257).
 */
using System.Drawing;

namespace EVRALIX.Project.Design.symbols
{
    internal class DefaultVector : SymbolShape
    {
        public DefaultVector()
            : base(ShapeType.Frame, FillType.Solid, OutlineType.Solid)
        {
            this.Coordinates.Add(new Point(0, 0)); 
            this.Coordinates.Add(new Point(257, 257));
        }
    }
}
