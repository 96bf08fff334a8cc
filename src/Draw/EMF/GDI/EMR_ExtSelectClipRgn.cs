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
            int position = 16;
            // The declared region size is clamped to the bytes the record actually has, so a
            // damaged size cannot read into the next record.
            if (rgnDataSize > size - position)
                rgnDataSize = size - position;
            SetToDefault = RegionMode == RegionMode.RGN_COPY && rgnDataSize <= 0;
            if (rgnDataSize > 0)
            {
                byte[] rgnData = ReadToEnd(es, rgnDataSize);
                // The region bytes are parsed for every mode, including RGN_COPY. They are a GDI
                // RGNDATA, not GDI+ region data: a 32-byte header whose third DWORD is the
                // rectangle count, then that many RECTLs in device units.
                this.Region = new Region(Rectangle.Empty);
                for (int r = 32; r + 16 <= rgnData.Length && r < 32 + 16 * BitConverter.ToInt32(rgnData, 8); r += 16)
                    this.Region.Union(Rectangle.FromLTRB(BitConverter.ToInt32(rgnData, r), BitConverter.ToInt32(rgnData, r + 4), BitConverter.ToInt32(rgnData, r + 8), BitConverter.ToInt32(rgnData, r + 12)));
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
            {
                // The region is in device units, so it is set under the transform playback
                // started with; the clip then stays put when the mapping transform is restored.
                Matrix transform = img.Graphics.Transform;
                img.Graphics.Transform = img.InitialTransform;
                img.Graphics.SetClip(Region, ToCombineMode(RegionMode));
                img.Graphics.Transform = transform;
            }
            else
                img.Graphics.ResetClip();
        }

        private static CombineMode ToCombineMode(RegionMode mode)
        {
            switch ((int)mode)
            {
                case 1: return CombineMode.Intersect;
                case 2: return CombineMode.Union;
                case 3: return CombineMode.Xor;
                case 4: return CombineMode.Exclude;
                default: return CombineMode.Replace;
            }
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
