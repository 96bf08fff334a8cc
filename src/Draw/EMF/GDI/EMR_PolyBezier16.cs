using System.IO;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYBEZIER16 structure. 
    /// The EMR_POLYBEZIER16 record draws one or more Bézier curves by using the points 
    /// in the specified array. 
    /// This record is used to draw curves with max-16 bit coordinates.
    /// </summary>
    internal class EMR_PolyBezier16 : EMR_AbstractBezier
    {
        /// <summary>
        /// EMR_POLYBEZIER16 RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYBEZIER16; } }

        /// <summary>
        /// Creates the EMF_PolyBezier16 record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_PolyBezier16(EMFReader rdr, int maxBytes, EMFImage owner)
        {

            // The record header is 8 bytes, then the 16-byte bounding box and the 4-byte point
            // count, so point data starts at byte 28.
            Bounds = rdr.ReadBox();
            int count = rdr.ReadInt32();
            // Each 16-bit point takes 4 bytes; with maxBytes 40 the limit is (40 - 28) / 4 = 3
            // points. Checking before reading keeps a bad count from reading past the record.
            if (count < 0 || count > (maxBytes - 28) / 4)
                throw new InvalidDataException("Point count exceeds record size.");
            Points = rdr.Read16BitPoints(count);
            int pos = 28 + count * 4;
            owner.IncludePoints(Points);

            // Skips any padding after the points so the reader ends at the next record.
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }
    }
}
