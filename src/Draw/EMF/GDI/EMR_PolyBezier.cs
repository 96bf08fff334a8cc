/*
 * Reads a Bézier record's bounds and points. The point count is clamped to what the record can
 * hold, and the points are passed to the image.
 */
namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_PolyBezier : EMR_AbstractBezier
    {
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_POLYBEZIER;
            }
        }

        public EMR_PolyBezier(EMFReader es, int size, EMFImage img)
        {
            Bounds = es.Read_Rectl();
            int count = es.Read_UINT32();
            // For example, a size of 60 allows (60 - 28) / 8 = 4 points. A negative or larger
            // count is cut down to that.
            int maxCount = size > 28 ? (size - 28) / 8 : 0;
            if (count < 0 || count > maxCount)
                count = maxCount;
            Points = es.Read_PointL(count);
            img.IncludePoints(Points);
            // Each POINTL takes 8 bytes after the 28 fixed ones.
            int position = 28 + count * 8;
            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }
    }
}
