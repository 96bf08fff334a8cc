using System.IO;
using System.Linq;
using System.Drawing;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Represents an EMR_POLYPOLYGON structure. 
    /// The EMR_POLYPOLYGON record draws a series of closed polygons. 
    /// Each polygon is outlined using the current pen, 
    /// and filled using the current polygon fill mode.
    /// </summary>
    internal class EMR_PolyPolygon : EMR_AbstractPolyPolygon
    {
        /// <summary>
        /// EMR_POLYPOLYGON RecordType
        /// </summary>
        public override RecordType RecordType { get { return RecordType.EMR_POLYPOLYGON; } }

        /// <summary>
        /// Creates the EMF_PolyPolygon record.
        /// Constructor
        /// </summary>
        /// <param name="rdr">The EMFReader to create this record from.</param>
        /// <param name="maxBytes">Max available bytes left.</param>
        /// <param name="owner">The EMFImage that owns this record.</param>
        public EMR_PolyPolygon(EMFReader rdr, int maxBytes, EMFImage owner)
        {
            // The fixed part is 32 bytes: header 8, box 16, polygon count 4 and total point count
            // 4.
            Bounds = rdr.ReadBox();
            int many = rdr.ReadInt32();
            // Each polygon has a 4-byte length entry, so the count is limited by the bytes after
            // the fixed 32.
            if (many < 0 || many > (maxBytes - 32) / 4)
                throw new InvalidDataException("Polygon count exceeds record size.");
            // The total is read only to move past it; each polygon's own length is checked below
            // instead.
            rdr.ReadInt32();  //Total point count.
            int[] lengths = new int[many];
            for (int i = 0; i < many; i++)
            {
                lengths[i] = rdr.ReadInt32();
            }
            // pos now points past the length table; each polygon's points follow in order.
            int pos = 32 + many * 4;
            Points = new Point[many][];
            for (int i = 0; i < many; i++)
            {
                // Checked against the bytes still left, so lengths that add up past the record are
                // caught. With maxBytes 72 and two polygons, pos is 40 and the first may hold up
                // to 4 points.
                if (lengths[i] < 0 || lengths[i] > (maxBytes - pos) / 8)
                    throw new InvalidDataException("Point count exceeds record size.");
                Points[i] = rdr.ReadPointArray(lengths[i]);
                pos += lengths[i] * 8;
                owner.IncludePoints(Points[i]);
            }

            // Any bytes past the last polygon are read off to stay aligned on the next record.
            if (pos < maxBytes)  //Make sure all bytes were read.
                rdr.ReadByteArray(maxBytes - pos);
        }
    }
}
