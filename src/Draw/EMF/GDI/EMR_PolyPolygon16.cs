using System.Drawing;
using System.IO;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// <para>Draws a series of closed polygons. Each polygon is outlined by using the current pen,
    /// and filled by using the current polygon fill mode.
    /// The polygons drawn by this function can overlap.
    /// PolyPolygon uses the coordinates with 16-bit values.</para>
    /// </summary>
    internal class EMR_PolyPolygon16 : EMR_AbstractPolyPolygon
    {
        /// <summary>
        /// <para>Gets the kind of record.</para>
        /// </summary>
        /// <value></value>
        public override RecordType RecordType
        {
            get { return (RecordType)ResourceArrays.GetInt32Element(212); }
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EMR_PolyPolygon16"/> class.</para>
        /// </summary>
        /// <param name="reader">The reader the new record is to be read from.</param>
        /// <param name="size">The original record size.</param>
        /// <param name="image">The Metafile being constructed</param>
        public EMR_PolyPolygon16(EMFReader reader, int size, EMFImage image)
        {
            // This record has the same layout as the 16-bit polyline record, but it fills polygons
            // through EMR_AbstractPolyPolygon.
            Bounds = reader.ReadRectangle();
            var numPolys = reader.ReadInt32();
            // The total point count is read and not used.
            reader.ReadInt32();

            // A negative polygon count, or one too large for the record, throws
            // InvalidDataException.
            if (numPolys < 0 || numPolys > (size - ResourceArrays.GetInt32Element(11)) / ResourceArrays.GetInt32Element(20))
                throw new InvalidDataException();

            var numPoints = new int[numPolys];
            for (var index = ResourceArrays.GetInt32Element(1); index < numPolys; index += ResourceArrays.GetInt32Element(0))
                numPoints[index] = reader.ReadInt32();

            /* Allocate array of arrays with number of elements of each. */
            var bytesRead = ResourceArrays.GetInt32Element(11) + numPolys * ResourceArrays.GetInt32Element(20);
            Points = new Point[numPolys][];

            int number;
            for (number = ResourceArrays.GetInt32Element(1); number < numPolys; number += ResourceArrays.GetInt32Element(0))
            {
                // Each polygon's count is checked against the bytes left after the header, the
                // counts and the earlier polygons.
                if (numPoints[number] < 0 || numPoints[number] > (size - bytesRead) / ResourceArrays.GetInt32Element(20))
                    throw new InvalidDataException();

                /* Allocate array for this Points array */
                Points[number] = reader.Read16BitPoints(numPoints[number]);
                // The image extents are widened with every polygon at load time.
                image.IncludePoints(Points[number]);
                // bytesRead must advance by exactly the bytes that Read16BitPoints consumed, so
                // that the later checks and the skip stay correct.
                bytesRead += numPoints[number] * ResourceArrays.GetInt32Element(20);
            }

            /* Advance to required location if not there. */
            if (bytesRead < size)
            {
                // The remainder of the record is consumed so that parsing stays aligned.
                reader.ReadBytes(size - bytesRead);
            }
        }
    }
}
