using System.IO;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYLINE16 structure. 
    /// The EMR_POLYLINE16 record draws a series of line segments by connecting the points 
    /// in the specified array. 
    /// Drawing begins at the first point and ends at the last point. 
    /// This record is used to draw lines with max-16 bit coordinates.
    /// </summary>
    internal class EMR_PolyLine16 : EMR_AbstractPolyLine
    {
        /// <summary>
        /// EMR_POLYLINE16 RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYLINE16; } }

        /// <summary>
        /// Creates the EMF_PolyLine16 record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_PolyLine16(EMFReader rdr, int maxBytes, EMFImage owner)
        {

            // The 28 fixed bytes are the 8-byte header, 16-byte box and 4-byte count.
            Bounds = rdr.ReadBox();
            int count = rdr.ReadInt32();
            // 16-bit points are 4 bytes each, so with maxBytes 48 the limit is (48 - 28) / 4 = 5.
            // The check runs before the read to keep a bad count inside the record.
            if (count < 0 || count > (maxBytes - 28) / 4)
                throw new InvalidDataException("Point count exceeds record size.");
            Points = rdr.Read16BitPoints(count);
            int pos = 28 + count * 4;
            owner.IncludePoints(Points);

            // Reads past trailing bytes so the reader is left at the start of the next record.
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }
    }
}
