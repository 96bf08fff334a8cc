using System.Linq;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYLINETO16 structure. 
    /// The EMR_POLYLINETO16 record draws one or more line segments by connecting the 
    /// points in the specified array with lines, using the current position as the 
    /// starting point for the first line. 
    /// </summary>
    internal class EMR_PolyLineTo16 : EMR_PolyLine16
    {
        /// <summary>
        /// EMR_POLYLINETO16 RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYLINETO16; } }

        /// <summary>
        /// Creates the EMF_PolyLineTo16 record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_PolyLineTo16(EMFReader rdr, int maxBytes, EMFImage owner) : 
            base(rdr, maxBytes, owner){}
    }
}
