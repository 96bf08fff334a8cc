using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Defines the EMR_SelectClipPath structure.
    /// </summary>
    /// <remarks>
    /// The EMR_SelectClipPath record merges the current clipping region with the current path, and stores the result as the new clipping region. 
    /// </remarks>
    internal class EMR_SelectClipPath : EMFRecord
    {
        #region External

        /// <summary>
        /// Merges the current clipping region with the current path, and stores the 
        /// result as the new clipping region. The current path is then discarded. 
        /// </summary>
        /// <param name="hdc">HDC of DC.</param>
        /// <param name="iMode">Specifies how to combine the current clipping region 
        /// with the current path to form a new clipping region</param>
        [DllImport("gdi32.dll")]
        static extern bool SelectClipPath(IntPtr hdc, int iMode);

        #endregion

        #region Public Properties

        /// <summary>
        /// EMR_SELECTCLIPPATH RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_SELECTCLIPPATH; } }

        /// <summary>
        /// Defines the region mode for the EMR.
        /// </summary>
        public RegionMode RegionMode { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the EMR_SelectClipPath record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        public EMR_SelectClipPath(EMFReader rdr, int maxBytes)
        {
            // The mode is stored but Play does not use it.
            this.RegionMode = (RegionMode)rdr.ReadInt32();
            // Header (8) plus one 32-bit mode value; any trailing bytes are skipped.
            int pos = 8 + 4;
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }

        /// <summary>
        /// Implements the draw action to be performed against the internal GDI system.
        /// </summary>
        /// <param name="image">The EMF Image.</param>
        public override void Play(EMFImage image)
        {
            // The clip is replaced with the image's current path, whatever RegionMode the record
            // gives.
            image.Graphics.SetClip(image.Path);
        }

        /// <summary>
        /// Returns a string representation of the record.
        /// </summary>
        /// <returns>String representation of the given Record.</returns>
        public override string ToString()
        {
            return "EMR_SelectClipPath";
        }
        #endregion

    }
}
