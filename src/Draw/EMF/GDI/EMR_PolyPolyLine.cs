using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using EVRALIX.Draw.EMF.GDI;

namespace EVRALIX.Draw.EMF.GDI
{
	/// <summary>
	/// <para>Drawing routine for the record type EMR_POLYPOLYLINE.</para>
	/// <para>Draws a series of line polylines. Each polyline consists of two or more 
	/// connected line segments. These need not be contiguous.</para>
	/// </summary>
	internal class EMR_PolyPolyLine : EMR_AbstractPolyPolyLine
	{
		/// <summary>
		/// <para>Gets the kind of record.</para>
		/// </summary>
		/// <value></value>
		public override RecordType RecordType
		{
			get { return (RecordType)ResourceArrays.GetInt32Element(48); }
		}

		/// <summary>
		/// <para>Initializes a new instance of the <see cref="EMR_PolyPolyLine"/> class.</para>
		/// </summary>
		/// <param name="reader">The reader the new record is to be read from.</param>
		/// <param name="size">The original record size.</param>
		/// <param name="image">The Metafile being constructed</param>
		public EMR_PolyPolyLine(EMFReader reader, int size, EMFImage image)
		{
			Bounds = reader.ReadRectangle();
			var numPolys = reader.ReadInt32();
			// The total point count is read and discarded. Each polyline's own count is validated
			// instead.
			reader.ReadInt32();

			// The number of polylines is bounded by what could fit in the record, so a corrupt
			// count throws instead of allocating a huge array.
			if (numPolys < 0 || numPolys > (size - ResourceArrays.GetInt32Element(11)) / ResourceArrays.GetInt32Element(20))
				throw new InvalidDataException();

			var numPoints = new int[numPolys];
            for (var index = ResourceArrays.GetInt32Element(1); index < numPolys; index += ResourceArrays.GetInt32Element(0))
                numPoints[index] = reader.ReadInt32();

			/* Allocate array of arrays with number of elements of each. */
            var bytesRead = ResourceArrays.GetInt32Element(11) + numPolys * ResourceArrays.GetInt32Element(20);
			// Each polyline gets its own array, sized by its own count.
			Points = new Point[numPolys][];

			int number;
			for (number = ResourceArrays.GetInt32Element(1); number < numPolys; number += ResourceArrays.GetInt32Element(0))
			{
				// Each count is checked against the bytes still unused by the header, the counts
				// and the earlier polylines. A negative count or an overlong count throws.
				if (numPoints[number] < 0 || numPoints[number] > (size - bytesRead) / ResourceArrays.GetInt32Element(25))
					throw new InvalidDataException();

				/* Allocate array for this Points array */
				Points[number] = reader.ReadPointArray(numPoints[number]);
				// The image extents grow by each polyline's points as they are read.
				image.IncludePoints(Points[number]);
                // bytesRead has to track every point. Both the next bound check and the final skip
                // depend on it.
                bytesRead += numPoints[number] * ResourceArrays.GetInt32Element(25);
			}

			/* Advance to required location if not there. */
			if (bytesRead < size)
			{
				// Any trailing bytes are skipped to keep the reader aligned.
				reader.ReadBytes(size - bytesRead);
			}
		}
	}
}
