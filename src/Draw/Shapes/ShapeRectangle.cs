using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.Shapes
{
    internal class ShapeRectangle : Shape
    {
        public override ShapeType ShapeType => ShapeType.Rectangle;

        protected override void CreatePath()
        {
            path = new GraphicsPath();
            path.AddRectangle(new Rectangle(Point.Empty, shapeBounds.Size));
        }

        protected override void CreateTextBox()
        {
            TextBox = new RectangleF(PointF.Empty, shapeBounds.Size);
        }
    }
}
