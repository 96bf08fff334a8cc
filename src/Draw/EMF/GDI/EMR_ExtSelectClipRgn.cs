using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_ExtSelectClipRgn : EMFRecord
    {
        [DllImport("gdi32.dll")]
        private static extern int ExtSelectClipRgn(IntPtr hdc, IntPtr hrgn, int fnMode);
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_EXTSELECTCLIPRGN;
            }
        }
        public RegionMode RegionMode { get; set; }
        public Region Region { get; set; }
        public bool SetToDefault { get; set; }

        public EMR_ExtSelectClipRgn(EMFReader es, int size)
        {
            int rgnDataSize = es.Read_UINT32();
            this.RegionMode = (RegionMode)es.Read_UINT32();
            SetToDefault = RegionMode == RegionMode.RGN_COPY;
            int position = 16;
            // The declared region size is clamped to the bytes the record actually has, so a
            // damaged size cannot read into the next record.
            if (rgnDataSize > size - position)
                rgnDataSize = size - position;
            if (rgnDataSize > 0)
            {
                this.Region = new Region();
                RegionData rgnData = this.Region.GetRegionData();
                rgnData.Data = ReadToEnd(es, rgnDataSize);
                try
                {
                    // With RGN_COPY the default clip is restored, so the region bytes are read
                    // only to stay aligned and are not parsed.
                    if (RegionMode != RegionMode.RGN_COPY)
                        this.Region = new Region(rgnData);
                }
                catch(Exception e)
                {
                    Logger.ErrorMessage(e);
                }
                position = position + rgnDataSize;
            }
            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }

        public override void Play(EMFImage img)
        {
            // SetToDefault clears the clip entirely rather than applying Region.
            if (!SetToDefault)
                img.Graphics.SetClip(Region, CombineMode.Replace);
            else
                img.Graphics.ResetClip();
        }

        public override string ToString()
        {
            if (!SetToDefault)
                return string.Format("ExtSelectClipRgn (RegionMode={0})", this.RegionMode.ToString());
            else
                return "ExtSelectClipRgn (SetToDefault)";
        }
    }

}
