/*
 * Builds an ellipse shape: the path is the ellipse filling the shape's size from the origin, the
 * text box is the middle three fifths, and either rotation swaps width and height.
 */
namespace EVRALIX.Draw.Shapes
{
    internal class ShapeEllipse : Shape
    {
        // Properties
        public override ShapeType ShapeType
        {
            get
            {
                return ShapeType.Ellipse;
            }
        }
        
        public ShapeEllipse()
        {

        }
        
        // Path Creation Methods
        protected override void CreatePath()
        {
            path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddEllipse(new System.Drawing.Rectangle(System.Drawing.Point.Empty, shapeBounds.Size)); // placed at Location by Draw, as the other shapes
        }
        
        protected override void CreateTextBox()
        {
            // The box is inset by a fifth on each side, so a 100 by 50 shape gets a text box at
            // (20, 10) sized 60 by 30.
            TextBox = new System.Drawing.RectangleF(shapeBounds.Width * (1f / 5), shapeBounds.Height * (1f / 5), shapeBounds.Width * (3f / 5), shapeBounds.Height * (3f / 5));
        }

        public override void RotateLeft()
        {
            ShapeBounds = new System.Drawing.Rectangle(0, 0, shapeBounds.Height, shapeBounds.Width);
        }

        public override void RotateRight()
        {
            // This is the same swap as RotateLeft, since a quarter turn either way gives the same
            // outline box.
            ShapeBounds = new System.Drawing.Rectangle(0, 0, shapeBounds.Height, shapeBounds.Width);
        }
    }
}
