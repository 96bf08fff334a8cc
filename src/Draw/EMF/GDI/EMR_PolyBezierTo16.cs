using System.Linq;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYBEZIERTO16 structure. 
    /// The EMR_POLYBEZIERTO16 record draws one or more Bézier curves by using the 
    /// points in the specified array, using the current position as the 
    /// starting point for the first curve. 
    /// This record is used to draw curves with max-16 bit coordinates.
    /// </summary>
    internal class EMR_PolyBezierTo16 : EMR_PolyBezier16
    {
        /// <summary>
        /// EMR_POLYBEZIERTO16 RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYBEZIERTO16; } }

        /// <summary>
        /// Creates the EMF_PolyBezierTo16 record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_PolyBezierTo16(EMFReader rdr, int maxBytes, EMFImage owner) : 
            base(rdr, maxBytes, owner){}
    }
}
