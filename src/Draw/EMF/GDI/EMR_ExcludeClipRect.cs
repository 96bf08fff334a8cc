/*
 * Reads an EMF exclude-clip record and, on playback, removes its rectangle from the clip of the
 * image's Graphics. The constructor reads one RECTL and then reads any bytes left in the record,
 * so the reader ends at the record's declared size.
 */
using EVRALIX.Draw.EMF.GDI.BitmapRecords;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_ExcludeClipRect : EMFRecord
    {
        [DllImport("gdi32.dll")]
        private static extern int ExcludeClipRect(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_EXCLUDECLIPRECT;
            }
        }
        public Rectangle Clip { get; set; }

        public EMR_ExcludeClipRect(EMFReader es, int size)
        {
            Clip = es.Read_Rectl();
            // 24 is the 8-byte type and size header plus the 16-byte RECTL.
            int position = 24;
            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }

        public override void Play(EMFImage img)
        {
            img.Graphics.ExcludeClip(Clip);
        }

        public override string ToString()
        {
            return string.Format("ExcludeClipRect ({0})", Clip.ToString());
        }
    }
}
