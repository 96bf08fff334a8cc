/*
 * Reads an x/y offset and, on playback, shifts the current clip region of the image's Graphics by
 * that amount.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_OffsetClipRrn : EMFRecord
    {
        [DllImport("gdi32.dll")]
        private static extern int OffsetClipRgn(IntPtr hdc,int nXOffset, int nYOffset);
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_OFFSETCLIPRGN;
            }
        }
        public Point Offset { get; set; }
        public EMR_OffsetClipRrn(EMFReader es, int size)
        {
            Offset = es.Read_PointL();
            int position = 16;
            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }

        public override void Play(EMFImage img)
        {
            // Graphics.Clip hands back a separate Region, so the shift only takes effect once the
            // translated region is assigned back.
            Region cliping = img.Graphics.Clip;
            Point o = Offset;
            cliping.Translate(o.X, o.Y);
            img.Graphics.Clip = cliping;
        }

        public override string ToString()
        {
            return String.Format("OffsetClipRrn {0}", Offset.ToString());
        }
    }
}
