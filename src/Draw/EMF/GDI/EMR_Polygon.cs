using System.IO;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYGON structure. 
    /// The EMR_POLYGON record draws a polygon consisting of two or more vertices 
    /// connected by straight lines. The polygon is outlined by using the current pen 
    /// and filled by using the current polygon fill mode. The polygon is closed 
    /// automatically by drawing a line from the last vertex to the first.
    /// This record is used to draw polygons with max-32 bit coordinates.
    /// </summary>
    internal class EMR_Polygon : EMR_AbstractPolygon
    {
        /// <summary>
        /// EMR_POLYGON RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYGON; } }

        /// <summary>
        /// Creates the EMF_Polygon record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_Polygon(EMFReader rdr, int maxBytes, EMFImage owner)
        {
            // Header (8), bounding box (16) and point count (4) add up to 28 bytes before the
            // points.
            Bounds = rdr.ReadBox();
            int count = rdr.ReadInt32();
            // Each 32-bit point takes 8 bytes; with maxBytes 60 at most (60 - 28) / 8 = 4 points
            // fit. A negative or larger count is rejected before any point is read.
            if (count < 0 || count > (maxBytes - 28) / 8)
                throw new InvalidDataException("Point count exceeds record size.");
            int pos = 28 + count * 8;
            Points = rdr.ReadPointArray(count);
            owner.IncludePoints(Points);

            // Any bytes left past the last point are read and dropped so the stream stays aligned
            // on the next record.
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }
    }
}
