using System.Linq;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYLINETO structure. 
    /// The EMR_POLYLINETO record draws one or more line segments starting from the 
    /// current position and ending at points specified by the Points member. 
    /// </summary>
    internal class EMR_PolyLineTo : EMR_PolyLine
    {
        /// <summary>
        /// EMR_POLYLINETO RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYLINETO; } }

        /// <summary>
        /// Creates the EMF_PolyLineTo record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_PolyLineTo(EMFReader rdr, int maxBytes, EMFImage owner)
            : base(rdr, maxBytes, owner) { }
    }
}
