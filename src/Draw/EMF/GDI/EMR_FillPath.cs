/*
 * Fills the path being built on the image with the current brush, then drops that path. The bounds
 * read at parse time are not used during playback.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_FillPath : EMFRecord
    {
        [DllImport("gdi32.dll")]
        private static extern bool FillPath(IntPtr hdc);
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_FILLPATH;
            }
        }
        public Rectangle Bounds { get; set; }

        public EMR_FillPath(EMFReader es, int size)
        {
            Bounds = es.Read_Rectl();
            int position = 24;
            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }

        public override void Play(EMFImage img)
        {
            GraphicsPath path = img.Path;
            if (path == null)
                return;
            // Open figures are closed before filling, and this changes the path object held by the
            // image.
            path.CloseAllFigures();
            // With no current brush nothing is drawn, but the path is still cleared below.
            if (img.CurrentBrush != null)
                img.Graphics.FillPath(img.CurrentBrush, img.Path);
            // Clearing the path means a later fill or stroke record finds null and returns without
            // drawing.
            img.Path = null;
        }

        public override string ToString()
        {
            return "FillPath";
        }
    }
}
