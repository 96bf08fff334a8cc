using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
	/// <summary>
	/// Defines the EMR_ScaleViewPortExt Struct
	/// </summary>
	/// <remarks>
    /// The EMR_ScaleViewPortExtEx record modifies the viewport for a device context 
    /// using the ratios formed by the specified multiplicands and divisors. The new 
    /// viewport extent is computed by multiplying the current horizontal and vertical 
    /// extents by the ratios xNum/xDenom and yNum/yDenom, respectively. 
	/// </remarks>
    internal class EMR_ScaleViewPortExtEx : EMFRecord
	{
        #region External

        /// <summary>
        /// Modifies the viewport for a device context using the ratios formed by 
        /// the specified multiplicands and divisors.
        /// </summary>
        /// <param name="hdc">The device context having a new viewport extent.</param>
        /// <param name="Xnum">The amount by which to multiply the current horizontal extent.</param>
        /// <param name="Xdenom">The amount by which to divide the current horizontal extent.</param>
        /// <param name="Ynum">The amount by which to multiply the current vertical extent.</param>
        /// <param name="Ydenom">The amount by which to divide the current vertical extent.</param>
        /// <param name="lpSize">Points to a SIZE structure in which the previous viewport extent 
        /// coordinates will be stored. If this member is IntPtr.Zero,
        /// no previous viewport extent coordinates will be written.</param>
        [DllImport("gdi32.dll")]
        static extern bool ScaleViewportExtEx(IntPtr hdc, int Xnum, int Xdenom, int Ynum, int Ydenom, IntPtr lpSize);

        #endregion

        #region Public Properties

        /// <summary>
        /// EMR_SCALEVIEWPORTEXTEX RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_SCALEVIEWPORTEXTEX; } }

        /// <summary>
        /// The x scale of the viewport.
        /// </summary>
        public float xscale { get; set; }

        /// <summary>
        /// The y scale of the viewport.
        /// </summary>
        public float yscale { get; set; }

        /// <summary>
        /// The amount by which to multiply the current horizontal extent.
        /// </summary>
        public Int32 xnum { get; set; }

        /// <summary>
        /// The amount by which to divide the current horizontal extent.
        /// </summary>
        public Int32 xden { get; set; }

        /// <summary>
        /// The amount by which to multiply the current vertical extent.
        /// </summary>
        public Int32 ynum { get; set; }

        /// <summary>
        /// The amount by which to divide the current vertical extent.
        /// </summary>
        public Int32 yden { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the EMR_ScaleViewPortExtEx record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        public EMR_ScaleViewPortExtEx(EMFReader rdr, int maxBytes)
        {
            // Reads xNum then xDenom and keeps only their ratio. The float cast stops integer
            // division: 3 and 2 give 1.5, not 1. A zero divisor gives infinity or NaN rather than
            // an exception, and the xnum, xden, ynum and yden properties are never set here.
            xscale = (float)rdr.ReadInt32() / rdr.ReadInt32();
            // Same for the vertical ratio: yNum over yDenom.
            yscale = (float)rdr.ReadInt32() / rdr.ReadInt32();

            // The record is the 8-byte header plus four 32-bit values.
            int pos = 8 + 16;
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }

        /// <summary>
        /// Implements the draw action to be performed against the internal GDI system.
        /// </summary>
        /// <param name="image">The EMF Image.</param>
        public override void Play(EMFImage image)
        {
            // Multiplies the current Graphics transform, so scales add up: two records of 2 give a
            // total scale of 4 until the state is restored.
            image.Graphics.ScaleTransform(xscale, yscale);
        }

        /// <summary>
        /// Returns a string representation of the record.
        /// </summary>
        /// <returns>String representation of the given Record.</returns>
        public override string ToString()
        {
            return String.Format("EMR_ScaleViewPortExtEx\r\nxscale={0}\r\nyscale={1}\r\n", xscale, yscale);
        }
        #endregion

    }
}
