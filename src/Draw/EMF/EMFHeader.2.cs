using System;
using System.Drawing;

namespace EVRALIX.Draw.EMF
{
    /// <summary>
    /// Each member is a single bit, so several record kinds can be combined in one value and tested
    /// with a bitwise AND. EMR_UNKNOWN is zero and therefore matches no bit.
    /// </summary>
    [Flags]
    public enum EMFHeaderRecord
    {
        EMR_UNKNOWN = 0x0,
        EMR_HEADER = 0x00000001,
        EMR_EXTTEXTOUTA = 0x00000002,
        EMR_EXTTEXTOUTW = 0x00000004,
        EMR_POLYBEZIER16 = 0x00000008,
        EMR_POLYGON16 = 0x00000010,
        EMR_POLYLINE16 = 0x00000020,
        EMR_POLYBEZIERTO16 = 0x00000040,
        EMR_POLYLINETO16 = 0x00000080,
        EMR_POLYPOLYLINE16 = 0x00000100,
        EMR_POLYPOLYGON16 = 0x00000200,
    }

    /// <summary>
    /// Single-bit flag, kept as [Flags] so more device-context capabilities can be OR-ed in.
    /// </summary>
    [Flags]
    public enum DeviceContext
    {
        /// <summary>
        /// Map mode is not MM_TEXT. The playback device contexts must support all the mapping modes.
        /// </summary>
        MAPPING_MODES = 0x00000001,
    }

    /// <summary>
    /// Each feature is a distinct bit, so any combination can be stored in one value.
    /// </summary>
    [Flags]
    public enum GDIDrawingFeatureFlags
    {
        /// <summary>
        /// Content that uses only the GDI rendering device requires the graphics processing unit (GPU) to composite.
        /// </summary>
        QUANTIZED = 0x00000001,

        /// <summary>
        /// Content that uses only the GDI rendering device requires the processing unit to composite.
        /// </summary>
        NON_QUANTIZED = 0x00000002,

        /// <summary>
        /// Contains only the list of rendering records, no other content or metadata records.
        /// </summary>
        PURE_EMR = 0x00000004,

        /// <summary>
        /// Contains arc direction or xform values denoting clockwise arc direction as default, but they should use the default counterclockwise direction for all arc records.
        /// </summary>
        WIN9XCOMPAT = 0x00000008,

        /// <summary>
        /// Supports DRAWTEXT and DRAWTEXTEX records in address pattern form.
        /// </summary>
        DIGITIZING = 0x00000010,

        /// <summary>
        /// Contains only characters that can be represented in ANSI code pages.
        /// </summary>
        RESTRICTED_UNICODE = 0x00000020,

        /// <summary>
        /// Intended for an intermediate metafile, in which text is desired to be used for building fonts.
        /// </summary>
        INTERMEDIATE_UNICODE = 0x00000040,
    }

    /// <summary>
    /// Holds the fields of the metafile header record that the viewer needs. On playback it sets
    /// the scale and window origin for every record that follows, and registers itself on the
    /// image.
    /// </summary>
    internal class EMFHeader : EMFRecord
    {
        /// <summary>
        /// Frame rectangle read from the header, used as the reference size when scaling and as the
        /// window origin.
        /// </summary>
        private System.Drawing.Rectangle frame;

        public override RecordType RecordType { get { return RecordType.EMR_HEADER; } }

        /// <summary>
        /// Record count read from the header, as stored in the file.
        /// </summary>
        public int Records { get; private set; }
        public int Palettes { get; private set; }

        /// <summary>
        /// Position of this record as passed to the constructor, kept so the header can be located
        /// again.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// s is the record position supplied by the factory. The field reads use fixed offsets on
        /// the reader.
        /// </summary>
        public EMFHeader(EMFReader p, int s)
        {
            Offset = s;
            
            // In the EMF header layout, 0x18 is where the frame rectangle starts.
            frame = p.ReadRectL(0x18);
            
            // In the EMF header layout, 0x34 holds the total number of records.
            Records = p.ReadInt32(0x34);
            Palettes = p.ReadInt32(0x40);
        }



        /// <summary>
        /// Must run before any drawing record. Scale and origin are set on the image here and are
        /// applied to everything played afterwards. A null image is ignored.
        /// </summary>
        public override void Play(EMFImage g)
        {
            if (g == null)
                return;
            double width = g.Width;
            double num = frame.Width;
            // The scale is a ratio of image size to frame size, or the inverse. For example, an
            // image 200 wide with a frame 400 wide gives 0.5. A frame width of zero makes the
            // division infinite.
            float xScale;
            if (width < num)
            {//image is larger than metafile, shrink image
                xScale = (float)((double)g.Width / (double)frame.Width);
            }
            else
            {//image is smaller than metafile, increase image size
                xScale = (float)((double)frame.Width / (double)g.Width);
            }
            // Same ratio as for x, taken from heights. A frame height of zero gives an infinite
            // scale.
            float yScale;
            if (g.Height < frame.Height)
            {
                //image is larger than metafile, shrink image
                yScale = (float)((double)g.Height / (double)frame.Height);
            }
            else
            {
                //image is smaller than metafile, increase image size
                yScale = (float)((double)frame.Height / (double)g.Height);
            }
            // The scale is applied before the window origin. This makes the frame's top-left
            // corner the drawing origin under the new scale.
            g.Scale(xScale, yScale);
            g.SetWindowOrg(frame.X, frame.Y);

            // Published on the image so later records can reach header values during playback.
            g.EMFHeade = this;
        }

    }

}
