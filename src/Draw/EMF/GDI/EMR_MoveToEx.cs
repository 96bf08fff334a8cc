/*
 * Reads a move-to point and, on playback, starts a new figure in any open path and stores the
 * point as the image's current position.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_MoveToEx : EMFRecord
    {
        [DllImport("gdi32.dll")]
        private static extern bool MoveToEx(IntPtr hdc, int X, int Y, IntPtr lpPoint);
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_MOVETOEX;
            }
        }
        public Point Offset { get; set; }

        public EMR_MoveToEx(EMFReader es, int size,EMFImage img)
        {
            Offset = es.Read_PointL();
            // The point is passed to the image while the record is parsed, before any playback
            // happens.
            img.IncludePoint(Offset);
            // 16 is the 8-byte header plus the two 4-byte coordinates.
            int position = 16;

            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }

        public override void Play(EMFImage img)
        {
            GraphicsPath path = img.Path;
            if (path != null)
            {
                // Starting a new figure keeps the next segment from joining the previous one.
                path.StartFigure();
            }
            // The position is stored whether or not a path is being built.
            img.CurrentPosition = Offset;
        }

        public override string ToString()
        {
            return String.Format("MoveToEx {0}", Offset.ToString());
        }
    }
}
