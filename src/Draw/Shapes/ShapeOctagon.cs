using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.Shapes
{
    internal class ShapeOctagon : Shape
    {
        // Properties
        public override ShapeType ShapeType
        {
            get
            {
                return ShapeType.Octagon;
            }
        }
        public override Rectangle ShapeBounds
        {
            get
            {
                return shapeBounds;
            }
            set
            {
                // Height is forced to equal width, so an octagon is always drawn in a square.
                base.ShapeBounds = new Rectangle(0, 0, value.Width, value.Width);
            }
        }
        public override Rectangle Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                base.Bounds = new Rectangle(value.Left, value.Top, value.Width, value.Width);
            }
        }
        public ShapeOctagon()
        {

        }
        // Path Creation Methods
        protected override void CreatePath()
        {
            Point[] pts;
            int p1, p2;

            // For a regular octagon the width is side x (1 + 2 / sqrt 2) = side x 2.414, and each
            // corner cut is side / sqrt 2; width 100 gives side 41 and cut 29.
            double side = bounds.Width / 2.414;

            double hypotenuse = side / 1.414;

            path = new GraphicsPath(FillMode.Alternate);

            pts = new Point[8];

            // The corners are cut at p1 and p2 along every edge, so a width of 100 places them at
            // 29 and 70.
            p1 = (int)hypotenuse;
            p2 = (int)(hypotenuse + side);

            pts[0] = new Point(p1, 0);
            pts[1] = new Point(p2, 0);
            pts[2] = new Point(shapeBounds.Width, p1);
            pts[3] = new Point(shapeBounds.Width, p2);
            pts[4] = new Point(p2, shapeBounds.Width);
            pts[5] = new Point(p1, shapeBounds.Width);
            pts[6] = new Point(0, p2);
            pts[7] = new Point(0, p1);

            path.AddPolygon(pts);
        }
        protected override void CreateTextBox()
        {
            int radius;
            Rectangle rect = Bounds;

            // The text box is a centred square 2 / 3.414 of the width wide; width 100 gives 58.
            radius = (int)(rect.Width * (2 / 3.414));
            TextBox = new System.Drawing.RectangleF
            ((shapeBounds.Width - radius) / 2,
            (shapeBounds.Height - radius) / 2,
            (radius),
            (radius));
        }
    }
}
