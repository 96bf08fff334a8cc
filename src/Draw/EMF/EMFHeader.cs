/*
 * Parses the metafile header record and derives sizes from its fields. The constructor reads the
 * fixed fields, then reads the optional extension fields only when the header is large enough to
 * contain them. Otherwise it fills them with defaults. It then decodes the UTF-16 description if
 * one fits, and skips any remaining bytes so the reader ends at the end of the record. Play draws
 * nothing for this record.
 */
using System;
using System.Text;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace EVRALIX.Draw.EMF
{
    internal class EMFHeader : EMFRecord
    {
        public override RecordType RecordType
        {
            get
            {

                return RecordType.EMR_HEADER;
            }
        }
        public Rectangle Bounds { get; set; }

        public Rectangle Frame { get; set; }

        public FormatSignature Signature { get; set; }

        public uint Version { get; set; }

        public uint DataSize { get; set; }

        public int RecordCount { get; set; }

        public ushort Handles { get; set; }

        public uint PaletteEntries { get; set; }

        public Size DevicePixelSize { get; set; }

        public Size DeviceMillimeters { get; set; }

        public string Description { get; set; }

        public SizeF AdjustedSize { get; set; }

        public bool IsOpenGL { get; set; }

        public Size DeviceMicrometers { get; set; }

        /// <summary>
        /// dataLength is the record's length on the same scale as currentPosition and
        /// descriptionOffset.
        /// </summary>
        public EMFHeader(EMFReader reader, int dataLength)
        {
            uint descriptionLength = default, descriptionOffset = default;
            float adjustedWidth = default, adjustedHeight = default;
            int currentPosition = 0;
            uint metaHeaderSize = 0;
            char[] chars = default;
            int charsTaken = default;
            int charsProduced = default;
            bool completed = default;

            Bounds = reader.readRectangle();
            Frame = reader.readRectangle();
            Signature = (FormatSignature)reader.readUInt32();
            Version = reader.readUInt32();
            DataSize = reader.readUInt32();
            RecordCount = (int)reader.readUInt32();
            Handles = reader.readUint16();
            // Reads and discards the 16-bit field that follows Handles.
            reader.readUint16();
            descriptionLength = reader.readUInt32();
            descriptionOffset = reader.readUInt32();
            PaletteEntries = reader.readUInt32();
            DevicePixelSize = reader.readSizeL();
            DeviceMillimeters = reader.readSizeL();
            // Converts the frame extent into device pixels scaled by ZoomPercent. For example, a
            // frame width of 100 with 1920 pixels across 480 millimetres gives 100 × ZoomPercent ×
            // 1920 / 480, which is 400 × ZoomPercent.
            adjustedWidth = (Frame.Right - Frame.Left) * EMFImage.ZoomPercent * DevicePixelSize.Width / DeviceMillimeters.Width;
            adjustedHeight = (Frame.Bottom - Frame.Top) * EMFImage.ZoomPercent * DevicePixelSize.Height / DeviceMillimeters.Height;
            AdjustedSize = new SizeF(adjustedWidth, adjustedHeight);
            // Positions count 8 bytes ahead of the 80 bytes read above, so offsets from the record
            // can be compared directly.
            currentPosition = 88;
            metaHeaderSize = 88;

            // The description offset marks where the header fields end, but only when the
            // description lies within the record. Otherwise the header is taken as the 88-byte
            // base.
            if (descriptionOffset >= 88 && descriptionOffset + descriptionLength * 2 <= dataLength)
                metaHeaderSize = descriptionOffset;

            if (metaHeaderSize >= 100)
            {
                reader.readUInt32();
                reader.readUInt32();
                // A nonzero value in the third extension field marks the metafile as OpenGL.
                IsOpenGL = reader.readUInt32() > 0;
                currentPosition += 16;
            }
            else
            {
                IsOpenGL = false;
            }

            if (metaHeaderSize >= 108)
            {
                DeviceMicrometers = reader.readSizeL();
                currentPosition += 8;
            }
            else
            {
                // Without the extension, micrometres are derived from millimetres. For example,
                // 320 × 240 mm becomes 320000 × 240000.
                DeviceMicrometers = new System.Drawing.Size(DeviceMillimeters.Width * 1000, DeviceMillimeters.Height * 1000);
            }

            // Skips any padding between the header fields and the description.
            if (currentPosition < descriptionOffset)
            {
                reader.read((int)descriptionOffset - currentPosition);
                currentPosition = (int)descriptionOffset;
            }

            // descriptionLength counts UTF-16 characters, so the description occupies twice that
            // many bytes.
            if (currentPosition + descriptionLength * 2 <= dataLength & descriptionLength > 0)
            {
                byte[] buffer = reader.read((int)descriptionLength * 2);
                chars = new char[(int)descriptionLength];
                Encoding.Unicode.GetDecoder().Convert(buffer, 0, buffer.Length, chars, 0, (int)descriptionLength, false, out charsTaken, out charsProduced, out completed);
                Description = new string(chars);
                // Trailing whitespace and NUL terminators are removed from the decoded text.
                Description = Description.TrimEnd(' ', '\t', '\n', '\r', '\0');
                currentPosition += (int)descriptionLength * 2;
            }

            // Consumes the rest of the record so the next read starts at the following record.
            if (currentPosition < dataLength)
            {
                reader.read(dataLength - currentPosition);
            }
        }

        /// <summary>
        /// Resets both extension values to the defaults the constructor uses when the extensions
        /// are absent.
        /// </summary>
        private void initExt1()
        {
            IsOpenGL = false;
            initExt2();
        }

        private void initExt2()
        {
            DeviceMicrometers = new Size(DeviceMillimeters.Width * 1000, DeviceMillimeters.Height * 1000);
        }

        /// <summary>
        /// A header carries no drawing, so playing it has no effect.
        /// </summary>
        public override void Play(EMFImage img)
        {

        }
    }

}
