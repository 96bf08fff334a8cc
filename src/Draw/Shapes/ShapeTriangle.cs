using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.Shapes
{
    /// <summary>Isosceles triangle: apex at the top middle, base along the bottom.</summary>
    internal class ShapeTriangle : Shape
    {
        public override ShapeType ShapeType => ShapeType.Triangle;

        protected override void CreatePath()
        {
            path = new GraphicsPath(FillMode.Alternate);
            path.AddPolygon(new[] { new Point(shapeBounds.Width / 2, 0), new Point(shapeBounds.Width, shapeBounds.Height), new Point(0, shapeBounds.Height) });
        }

        protected override void CreateTextBox()
        {
            // The widest part: the lower half, between the midpoints of the slanted sides.
            TextBox = new RectangleF(shapeBounds.Width / 4f, shapeBounds.Height / 2f, shapeBounds.Width / 2f, shapeBounds.Height / 2f);
        }
    }
}
