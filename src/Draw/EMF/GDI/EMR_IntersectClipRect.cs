/*
 * Reads a clip rectangle and, on playback, intersects it with the current clip of the image's
 * Graphics.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_IntersectClipRect : EMFRecord
    {
        [DllImport("gdi32.dll")]
        private static extern int IntersectClipRect(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_INTERSECTCLIPRECT;
            }
        }
        public Rectangle Bounds { get; set; }
        
        public EMR_IntersectClipRect(EMFReader es, int size)
        {
            Bounds = es.Read_Rectl();
            int position = 24;
            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }

        public override void Play(EMFImage img)
        {
            // The rectangle goes through the Graphics transform in effect at this point. The
            // region record, by contrast, swaps in the initial transform before setting its clip.
            img.Graphics.IntersectClip(Bounds);
        }

        public override string ToString()
        {
            return String.Format("IntersectClipRect {0}", Bounds.ToString());
        }
    }
}
