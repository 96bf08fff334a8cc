using System.IO;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYLINE structure. 
    /// The EMR_POLYLINE record draws a series of line segments by connecting the points 
    /// in the specified array. Drawing begins at the first point and ends at the last 
    /// point. The figure is not filled or closed. 
    /// </summary>
    internal class EMR_PolyLine : EMR_AbstractPolyLine
    {
        /// <summary>
        /// EMR_POLYLINE RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYLINE; } }

        /// <summary>
        /// Creates the EMF_PolyLine record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_PolyLine(EMFReader rdr, int maxBytes, EMFImage owner)
        {
            // Header, bounding box and count fill the first 28 bytes; points start after them.
            Bounds = rdr.ReadBox();
            int count = rdr.ReadInt32();
            // Each point is two 32-bit values, 8 bytes; maxBytes 44 allows (44 - 28) / 8 = 2
            // points. Out-of-range counts throw before reading.
            if (count < 0 || count > (maxBytes - 28) / 8)
                throw new InvalidDataException("Point count exceeds record size.");
            Points = rdr.ReadPointArray(count);
            owner.IncludePoints(Points);

            // pos marks the end of the point data; any bytes past it are consumed so the stream
            // lines up with the next record.
            int pos = 28 + count * 8;
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }
    }
}
