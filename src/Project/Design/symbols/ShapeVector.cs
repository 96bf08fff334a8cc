/*
 * Places the points of a symbol's shape, defined on a 0–60 grid, inside a screen rectangle for
 * drawing. The static ComputeBounds methods write the rectangle, scale factors and flip and
 * rotation flags into shared static fields. GetHorizontalPosition and GetVerticalPosition then
 * read that state to map each point of Coordinates. A bounds method must therefore run before
 * positions are read, and every ShapeVector sees the most recent bounds computed by any caller.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Types;

namespace EVRALIX.Project.Design.symbols
{
    public abstract class ShapeVector
    {
        /// <summary>
        /// Shared across all instances: written by the bounds methods and read by the position
        /// methods.
        /// </summary>
        protected static float BoundsLeft, BoundsTop, BoundsRight, BoundsBottom;
        /// <summary>
        /// Symbol size over 60, for example a width of 120 at zoom 1 gives 2.0.
        /// </summary>
        protected static double scalex = 1.0, scaley = 1.0;

        protected static bool isHorzFlipped = false;
        protected static bool isVertFlipped = false;
        protected static bool isRotated = false;
        public abstract VectorType ShapeType2 { get; }

        public abstract bool IsImage { get; }

        public Coordinates Coordinates { get; protected set; }

        //constructor
        public ShapeVector()
        {
            InitializeCoordinates();
        }

        /// <summary>
        /// Runs from the base constructor, so an override executes before the subclass constructor
        /// body.
        /// </summary>
        public virtual void InitializeCoordinates()
        {
            this.Coordinates = new Coordinates();
        }

        public abstract void Draw(Graphics g, ObjectAppearance A);

        public virtual bool IsFilled
        {
            get { return false; }
        }
        #region shape rect

        /// <summary>
        /// This method produces an offset into which ssymbol coordinates in svb
        /// file can be processed.
        /// </summary>
        public static RectangleF ComputeBoundsFromLayout(int left,
                                                        int top,
                                                        int right,
                                                        int bottom,
                                                        DesignViewLayout layout)
        {
            Point vp = layout.ViewOffset;
            Point sp = layout.ScrollPosition;
            Padding margins = layout.ActualMargin;
            double znv = layout.Zoom;

            //offsets */
            int xoffset = sp.X + vp.X;
            // Subtracting scroll plus view offset turns document coordinates into view
            // coordinates.
            int yoffset = sp.Y + vp.Y;

            // The horizontal shift comes from the right margin and the vertical shift from the top
            // margin.
            int xmov = margins.Right;
            int ymov = margins.Top;
            // Example: left 100, xoffset 20, zoom 1.5, right margin 10 gives (int)(80*1.5)+10 =
            // 130; the cast truncates before the margin is added.
            BoundsLeft = (int)((left - xoffset) * znv) + xmov;
            BoundsTop = (int)((top - yoffset) * znv) + ymov;
            BoundsRight = (int)((right - xoffset) * znv) + xmov;
            BoundsBottom = (int)((bottom - yoffset) * znv) + ymov;

            //symbol's width and height. this is done because the infostructure 
            //does not provide an explicit width and height
            scalex = (right - left) * znv / 60;
            scaley = (bottom - top) * znv / 60;
            // The flags are reset so that callers without a symbol get unflipped, unrotated
            // placement.
            isHorzFlipped = false;
            isVertFlipped = false;
            isRotated = false;
            return new RectangleF(BoundsLeft, BoundsTop, (BoundsRight - BoundsLeft), (BoundsBottom - BoundsTop));
        }

        /// <summary>
        /// Same computation with zero offsets, zero margins and zoom 1, so the bounds equal the
        /// input coordinates.
        /// </summary>
        public static RectangleF ComputeBounds(int left,
                                                        int top,
                                                        int right,
                                                        int bottom)
        {
            Point vpoint, scroll;
            Padding margins;
            vpoint = scroll = Point.Empty;
            margins = default(Padding);
            double znv = 1.0;

            //offsets */
            int xoffset = scroll.X + vpoint.X;
            int yoffset = scroll.Y + vpoint.Y;

            int xmov = margins.Right;
            int ymov = margins.Top;
            BoundsLeft = (int)((left - xoffset) * znv) + xmov;
            BoundsTop = (int)((top - yoffset) * znv) + ymov;
            BoundsRight = (int)((right - xoffset) * znv) + xmov;
            BoundsBottom = (int)((bottom - yoffset) * znv) + ymov;

            //symbol's width and height. this is done because the infostructure 
            //does not provide an explicit width and height
            scalex = (right - left) * znv / 60;
            scaley = (bottom - top) * znv / 60;
            isHorzFlipped = false;
            isVertFlipped = false;
            isRotated = false;
            return new RectangleF(BoundsLeft, BoundsTop, (BoundsRight - BoundsLeft), (BoundsBottom - BoundsTop));
        }


        public static RectangleF ComputeAppearanceBoundsFromLayout(ObjectAppearance A,
                                                        DesignViewLayout layout)
        {
            // The right and bottom edges are the placement plus the symbol's width and height.
            RectangleF d = ComputeBoundsFromLayout(A.Placement.X,
                            A.Placement.Y, A.Placement.X + A.Symbol.Width,
                            A.Placement.Y + A.Symbol.Height, layout);

            // These are set after the bounds call, because that call resets all three flags to
            // false.
            isHorzFlipped = A.Symbol.IsFlipHorizontal;
            isVertFlipped = A.Symbol.IsFlipVertical;
            // Only a rotation of exactly 90 counts; any other value is drawn unrotated.
            isRotated = A.Symbol.Rotation == 90;

            return d;
        }

        public static RectangleF ComputeAppearanceBounds(ObjectAppearance A)
        {
            RectangleF d = ComputeBounds(A.Placement.X,
                            A.Placement.Y,
                            A.Placement.X + A.Symbol.Width,
                            A.Placement.Y + A.Symbol.Height);

            isHorzFlipped = A.Symbol.IsFlipHorizontal;
            isVertFlipped = A.Symbol.IsFlipVertical;
            isRotated = A.Symbol.Rotation == 90;

            return d;
        }

        #endregion

        #region shape points processing
        public float GetHorizontalPosition(int i)
        {
            Point p = Coordinates.GetItemSafe(i);
            float retX = p.X;
            float retY = p.Y;
            if (isRotated)
            {
                // Under rotation, x is taken from 60 minus y, the quarter-turn partner of the
                // vertical mapping.
                retX = 60 - retY;
            }

            if (isHorzFlipped == true)
            {
                // The flip mirrors across the grid after any rotation.
                retX = 60 - retX;
            }

            // Example: x 30 with bounds 100 to 220 gives 100 + 15 + 30*120/60 = 175; the 15 is
            // added after scaling, so zoom and size do not change it.
            return (float)(BoundsLeft + ((15 + (retX * (BoundsRight - BoundsLeft)) / 60)));
        }



        public float GetVerticalPosition(int i)
        {
            Point p = Coordinates.GetItemSafe(i);
            float retX = p.X;
            float retY = p.Y;
            if (isRotated)
            {
                // Under rotation, y takes the point's x unmirrored, pairing with x = 60 - y.
                retY = retX;
            }

            if (isVertFlipped == true)
            {
                retY = 60 - retY;
            }

            // Example: y 60 with bounds 50 to 110 gives 50 + 15 + 60*60/60 = 125.
            return (float)(BoundsTop + ((15 + (retY * (BoundsBottom - BoundsTop)) / 60)));
        }



        #endregion
    }



}
