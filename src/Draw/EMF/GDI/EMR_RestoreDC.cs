using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
	/// <summary>
	/// Defines the EMR_RestoreDC structure.
	/// </summary>
	/// <remarks>
    /// The EMR_RestoreDC record restores a device context (DC) to the specified state. 
    /// The DC is restored by popping state information off a stack created by 
    /// earlier EMR_SaveDC records. 
	/// </remarks>
    internal class EMR_RestoreDC : EMFRecord
	{
        #region External

        /// <summary>
        /// Restores a device context (DC) to the specified state. 
        /// </summary>
        /// <param name="hdc">The DC to be restored.</param>
        /// <param name="nSavedDC">Specifies the instance of the state to 
        /// be restored. The state to be restored is indicated by a positive 
        /// number, which specifies an instance of the state, or by a negative 
        /// number, which is relative to the current instance.</param>
        [DllImport("gdi32.dll")]
        static extern bool RestoreDC(IntPtr hdc, int nSavedDC);

        #endregion

        #region Public Properties

        /// <summary>
        /// EMR_RESTOREDC RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_RESTOREDC; } }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the EMR_RestoreDC record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        public EMR_RestoreDC(EMFReader rdr, int maxBytes)
        {
            // This record holds the header and a saved-state index. The index is skipped, and Play
            // always pops the most recent saved state, whatever index the record gives.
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
            // Every restore pops one entry from the image's stack. The pushes and pops from SaveDC
            // and RestoreDC records must come in matching order, or later records draw with the
            // wrong state.
            image.PopDeviceContext();
        }

        /// <summary>
        /// Returns a string representation of the record.
        /// </summary>
        /// <returns>String representation of the given Record.</returns>
        public override string ToString()
        {
            return "EMR_RestoreDC";
        }

        #endregion

    }
}
