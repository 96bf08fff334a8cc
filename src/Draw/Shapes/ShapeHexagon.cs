/*
 * Builds a hexagon shape whose outline depends on an orientation value. The ShapeBounds and Bounds
 * setters tie one side of the box to the other with 2 x cos 30 (about 1.732): for orientation 0
 * the width follows the height, and otherwise the height follows the width. CreatePath then places
 * six corners inside that box. Setting HexOrientation through its property rebuilds the path,
 * including when the value is read from XML.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.Shapes
{
    internal class ShapeHexagon : Shape, EVRALIX.Xml.IXmlReader
    {
        // Properties
        // Defines orientation of hexagon.
        public HexOrientation HexOrientation
        {
            get
            {
                return Orientation2;
            }
            // The setter rebuilds the path from the current shapeBounds but does not resize the
            // box, so the box keeps the proportions set for the previous orientation until
            // ShapeBounds or Bounds is set again.
            set
            {
                Orientation2 = value;
                CreatePath();
            }
        }
        public override ShapeType ShapeType
        {
            get
            {
                return ShapeType.Hexagon;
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
                if (Orientation2 == 0)
                {
                    // A height of 100 gives a width of (int)(200 x 0.866) = 173, matching the
                    // corner positions worked out in CreatePath.
                    base.ShapeBounds = new Rectangle(0, 0, (int)(2 * value.Height * (System.Math.Cos(0.523598775598299d))),
                                                            value.Height);
                }
                else
                {
                    // A width of 100 gives a height of 173, and the position is reset to (0, 0).
                    base.ShapeBounds = new System.Drawing.Rectangle(0, 0, value.Width, (int)(2 * value.Width * (System.Math.Cos(0.523598775598299d))));
                }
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
                if (Orientation2 == 0)
                {
                    // This uses the same sizing as ShapeBounds but keeps the location.
                    base.Bounds = new Rectangle(value.Left, value.Top, (int)(2 * value.Height * (System.Math.Cos(0.523598775598299d))), value.Height);
                }
                else
                {
                    base.Bounds = new System.Drawing.Rectangle(value.Left, value.Top, value.Width, (int)(2 * value.Width * (System.Math.Cos(0.523598775598299d))));
                }
            }
        }

        // Fields
        public HexOrientation Orientation2;

        public ShapeHexagon()
        {

        }

        // Methods
        public override void InitializeDefaults()
        {
            base.InitializeDefaults();
            // Assigning the field directly after the base defaults builds no path here.
            Orientation2 = HexOrientation.PointsSideways;
        }

        // Path Creation Methods
        protected override void CreatePath()
        {
            Point[] pts;

            path = new GraphicsPath(FillMode.Alternate);

            pts = new Point[6];

            // Orientation 0 has flat top and bottom edges, with points at the left and right
            // middles.
            if (Orientation2 == 0)
            {
                int hypotenuse;
                int ewidth;

                // cos 60 / sin 60 is about 0.577, a third of the fitted width (2 x cos 30 = 1.732), so
                // a height of 100 places the top edge corners at x = 57 and 114 of 173.
                hypotenuse = (int)(shapeBounds.Height * (System.Math.Cos(1.0471975511966d)) / System.Math.Sin(1.0471975511966d));
                ewidth = 2 * hypotenuse;

                pts[0] = new Point(hypotenuse, 0);
                pts[1] = new Point(ewidth, 0);
                pts[2] = new Point(shapeBounds.Width, shapeBounds.Height / 2);
                pts[3] = new Point(ewidth, shapeBounds.Height);
                pts[4] = new Point(hypotenuse, shapeBounds.Height);
                pts[5] = new Point(0, shapeBounds.Height / 2);
            }
            else if ((byte)Orientation2 == 1)
            {
                int hypotenuse;
                int eheight;

                // For the other orientation the same factor sets the side corners from the width;
                // width 100 puts them at y = 57 and 114 of 173.
                hypotenuse = (int)(shapeBounds.Width * (System.Math.Cos(1.0471975511966d)) / System.Math.Sin(1.0471975511966d));
                eheight = 2 * hypotenuse;

                // Orientation 1 has points at the top and bottom middles, with flat left and right
                // edges.
                pts[0] = new Point(shapeBounds.Width / 2, 0);
                pts[1] = new Point(shapeBounds.Width, hypotenuse);
                pts[2] = new Point(shapeBounds.Width, eheight);
                pts[3] = new Point(shapeBounds.Width / 2, shapeBounds.Height);
                pts[4] = new Point(0, eheight);
                pts[5] = new Point(0, hypotenuse);
            }
            else
            {
                // Any other orientation value leaves the newly created path with no figure.
                return;
            }

            path.AddPolygon(pts);
        }
        protected override void CreateTextBox()
        {
            double factor = System.Math.Cos(0.523598775598299d);

            // The square's side is cos 30 times Bounds.Height, while its position comes from
            // shapeBounds; for a 173 by 100 box the side is 86 and the square sits at (43, 7).
            double area = factor * this.Bounds.Height;

            int radius = (int)(((area)));

            TextBox = new System.Drawing.RectangleF
            ((shapeBounds.Width - radius) / 2,
            (shapeBounds.Height - radius) / 2,
            (radius),
            (radius));
        }

        bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            // Base node names are tried first, so a name the base class handles never reaches the
            // orientation case.
            if (base.Import(reader, NodeName))
            {
                return true;
            }

            if (NodeName == "HexOrientation")
            {
                // The value goes through the property so the path is rebuilt with the new
                // orientation.
                this.HexOrientation = HexOrientationClass.ParseHexOrientation(reader.ReadElementContentAsString());
                return true;
            }

            return false;
        }
    }
}
