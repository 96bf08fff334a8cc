/*
 * Parses an extended pen record into an object index and a LogPenEx, with an optional pattern
 * bitmap; Play does nothing. The four offset and size fields read first locate the bitmap inside
 * the record.
 */
using EVRALIX.Draw.EMF.GDI.BitmapRecords;

namespace EVRALIX.Draw.EMF.GDI
{
    internal class EMR_ExtCreatePen : EMFRecord
    {
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_EXTCREATEPEN;
            }
        }
        public int Index { get; set; }
        public LogPenEx Pen { get; set; }

        public EMR_ExtCreatePen(EMFReader es, int size)
        {
            Index = es.Read_UINT32();
            int offBmi = es.Read_UINT32();
            int bmiSize = es.Read_UINT32();
            int offBits = es.Read_UINT32();
            int bitmapSize = es.Read_UINT32();
            Pen = new LogPenEx(es);
            // 28 is the 8-byte header plus five DWORDs; the pen structure adds its own RecordSize.
            int position = 28 + Pen.RecordSize;
            // The bitmap is loaded only if bytes remain and either size is nonzero. ReadImage
            // advances position by ref, so the final skip covers only what it did not read.
            if (position < size && (bmiSize > 0 || bitmapSize > 0))
                Pen.PatternImage = EMFImageLoader.ReadImage(es, offBmi, bmiSize, offBits, bitmapSize, size, ref position);
            else
                Pen.PatternImage = null;
            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }

        public override void Play(EMFImage img)
        {
        }

        public override string ToString()
        {
            return string.Format("CreatePen {0}", Pen.ToString());
        }
    }
}
