using System.Linq;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYBEZIERTO structure. 
    /// The EMR_POLYBEZIERTO record draws one or more Bézier curves by using the 
    /// points in the specified array and the current Bézier cursor. 
    /// The figure begins by using the current Bézier cursor as the beginning point. 
    /// If the current mapping mode is not MM_TEXT, the curve is transformed according 
    /// to the current mapping mode.
    /// </summary>
    internal class EMR_PolyBezierTo : EMR_PolyBezier
    {
        /// <summary>
        /// EMR_POLYBEZIERTO RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYBEZIERTO; } }

        /// <summary>
        /// Creates the EMF_PolyBezierTo record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_PolyBezierTo(EMFReader rdr, int maxBytes, EMFImage owner) 
            : base(rdr, maxBytes, owner) { }
    }
}
