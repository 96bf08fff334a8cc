using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Defines the EMR_SaveDC structure.
    /// </summary>
    /// <remarks>
    /// EMF_SaveDC record saves the current state of a device context (DC) by pushing 
    /// a state onto a stack state.
    /// </remarks>
    internal class EMR_SaveDC : EMFRecord
    {
        #region External

        /// <summary>
        /// Function saves the current state of the specified device context (DC) 
        /// by copying data describing selected objects and graphic modes 
        /// (such as the bitmap, brush, palette, font, pen, region, drawing mode, 
        /// and mapping mode) to context stack.
        /// </summary>
        /// <param name="hdc">HDC of DC.</param>
        [DllImport("gdi32.dll")]
        static extern int SaveDC(IntPtr hdc);

        #endregion

        #region Public Properties

        /// <summary>
        /// EMR_SAVEDC RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_SAVEDC; } }
        
        #endregion
        
        #region Constructors

        /// <summary>
        /// Creates the EMR_SaveDC record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        public EMR_SaveDC(EMFReader rdr, int maxBytes)
        {
            // Only the 8-byte header is expected. Any extra bytes are read and dropped so the next
            // record starts at the right place.
            int pos = 8;
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }

        /// <summary>
        /// Implements the draw action to be performed against the internal GDI system.
        /// </summary>
        /// <param name="image">The EMF Image.</param>
        public override void Play(EMFImage image)
        {
            // Pushes the current state of the image. A later EMR_RestoreDC pops it back, so the
            // records nest like a stack.
            image.PushDeviceContext();
        }

        /// <summary>
        /// Returns a string representation of the record.
        /// </summary>
        /// <returns>String representation of the given Record.</returns>
        public override string ToString()
        {
            return "EMR_SaveDC";
        }
        #endregion
    }
}
