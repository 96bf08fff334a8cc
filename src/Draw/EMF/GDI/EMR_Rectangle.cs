using System;
using System.Linq;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMF Rectangle record.
    /// The EMR_RECTANGLE record draws a rectangle. 
    /// The rectangle is outlined by using the current pen and filled by using the 
    /// current brush.
    /// </summary>
    internal class EMR_Rectangle : EMFRecord
    {
        #region external

        /// <summary>
        /// Draws a rectangle
        /// </summary>
        /// <param name="hdc">device context</param>
        /// <param name="nLeftRect">Left point coordinate</param>
        /// <param name="nTopRect">Top point coordinate</param>
        /// <param name="nRightRect">Right point coordinate</param>
        /// <param name="nBottomRect">Bottom point coordinate</param>
        [DllImport("gdi32.dll")]
        static extern bool Rectangle(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

        #endregion

        #region Public Properties

        /// <summary>
        /// EMR_RECTANGLE RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_RECTANGLE; } }

        /// <summary>
        /// The co-ordinates bounding box
        /// </summary>
        public Rectangle Box { get; set; }

        #endregion
        
        #region Constructors

        /// <summary>
        /// Creates the EMR_Rectangle record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_Rectangle(EMFReader rdr, int maxBytes, EMFImage owner)
        {
            // Both corners go into the image extent so the rectangle counts toward the drawing's
            // size.
            Box = rdr.ReadBox();
            owner.IncludePoint(new Point(Box.Left, Box.Top));
            owner.IncludePoint(new Point(Box.Right, Box.Bottom));
            // The record is the 8-byte header plus four 32-bit box edges; anything beyond that is
            // skipped.
            int pos = 8 + 16;  //8 is the base record;  16 is 4 32bit values.
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }

        /// <summary>
        /// Implements the draw action to be performed against the internal GDI system.
        /// </summary>
        /// <param name="graphic">The EMF Image.</param>
        public override void Play(EMFImage graphic)
        {
            // A null brush means no fill; only the outline, if any, is drawn.
            if (graphic.CurrentBrush != null)
            {
                // A solid white brush is not filled, so areas drawn beneath this rectangle stay
                // visible. Any other brush fills Box.
                if (graphic.CurrentBrush as SolidBrush != null && ((SolidBrush)graphic.CurrentBrush).Color == System.Drawing.Color.White)
                {
                }
                else
                {
                    graphic.Graphics.FillRectangle(graphic.CurrentBrush, Box);
                }
            }
            // The pen from GetRop2Pen is disposed after use, because it is made for this one draw.
            if (graphic.CurrentPen != null)
            {
                using (Pen pen = graphic.GetRop2Pen())
                {
                    graphic.Graphics.DrawRectangle(pen, Box);
                }
            }
        }

        /// <summary>
        /// Returns a string representation of the record.
        /// </summary>
        /// <returns>String representation of the given Record.</returns>
        public override string ToString()
        {
            return "EMR_Rectangle\nBox = " + Box.ToString();
        }

        #endregion

    }
}
