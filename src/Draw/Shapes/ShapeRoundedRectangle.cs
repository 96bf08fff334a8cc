using System;
using System.Drawing;

namespace EVRALIX.Draw.Shapes
{
    internal class ShapeRoundedRectangle : ShapeRectangle
    {
        public override ShapeType ShapeType => ShapeType.RoundedRectangle;

        /// <summary>Corner arcs a quarter of the shorter side across.</summary>
        private int Corner => Math.Max(1, Math.Min(shapeBounds.Width, shapeBounds.Height) / 4);

        protected override void CreatePath()
        {
            path = GraphicUtil.CreateRoundedRectPath(0, 0, shapeBounds.Width, shapeBounds.Height, Corner, Corner, RectangleCorners.All);
        }

        protected override void CreateTextBox()
        {
            // Inset by half a corner, so the text stays clear of the arcs.
            TextBox = new RectangleF(Corner / 2f, Corner / 2f, shapeBounds.Width - Corner, shapeBounds.Height - Corner);
        }
    }
}
