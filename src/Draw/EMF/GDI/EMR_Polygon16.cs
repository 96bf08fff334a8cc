using System.IO;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYGON16 structure. 
    /// The EMR_POLYGON16 record draws a polygon consisting of two or more vertices 
    /// connected by straight lines. The polygon is outlined by using the current pen 
    /// and filled by using the current polygon fill mode. The polygon is closed 
    /// automatically by drawing a line from the last vertex to the first.
    /// This record is used to draw polygons with max-16 bit coordinates.
    /// </summary>
    internal class EMR_Polygon16 : EMR_AbstractPolygon
    {
        /// <summary>
        /// EMR_POLYGON16 RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYGON16; } }

        /// <summary>
        /// Creates the EMF_Polygon16 record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_Polygon16(EMFReader rdr, int maxBytes, EMFImage owner)
        {
            // Point data follows the 8-byte header, 16-byte box and 4-byte count, at byte 28.
            Bounds = rdr.ReadBox();
            int count = rdr.ReadInt32();
            // Points here are two 16-bit values, 4 bytes each; maxBytes 36 allows (36 - 28) / 4 =
            // 2 points. The count is checked before the read so it cannot run past the record.
            if (count < 0 || count > (maxBytes - 28) / 4)
                throw new InvalidDataException("Point count exceeds record size.");
            int pos = 28 + count * 4;
            Points = rdr.Read16BitPoints(count);
            owner.IncludePoints(Points);

            // Reads off trailing bytes beyond the points so the next record starts in the right
            // place.
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }
    }
}
