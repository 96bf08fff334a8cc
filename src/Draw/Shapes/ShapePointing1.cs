using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.Shapes
{
    /// <summary>Pointer (pentagon arrow): a rectangle whose right end comes to a point half the height deep.</summary>
    internal class ShapePointing1 : Shape
    {
        public override ShapeType ShapeType => ShapeType.Pointing1;

        private int Tip => Math.Min(shapeBounds.Height / 2, shapeBounds.Width);

        protected override void CreatePath()
        {
            int w = shapeBounds.Width, h = shapeBounds.Height;
            path = new GraphicsPath(FillMode.Alternate);
            path.AddPolygon(new[] { new Point(0, 0), new Point(w - Tip, 0), new Point(w, h / 2), new Point(w - Tip, h), new Point(0, h) });
        }

        protected override void CreateTextBox()
        {
            TextBox = new RectangleF(0, 0, shapeBounds.Width - Tip, shapeBounds.Height);
        }
    }
}
