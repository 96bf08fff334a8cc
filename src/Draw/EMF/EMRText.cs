using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using EVRALIX.Draw.EMF.GDI;

namespace EVRALIX.Draw.EMF
{
    /// <summary>
    /// <para>A recorded text string.</para>
    /// </summary>
    internal class EMRText
    {
        /// <summary>
        /// <para>Gets or sets the reference point in the image the 
        /// text is written against.</para>
        /// </summary>
        /// <value>The ReferencePoint.</value>
        public Point Reference { get; set; }

        /// <summary>
        /// <para>Gets or sets the options used outputting this text.</para>
        /// </summary>
        /// <value>The output options.</value>
        public ExtTextOutOptions Options { get; set; }

        /// <summary>
        /// <para>Gets or sets the bounds the text should be constrained to fit in.</para>
        /// </summary>
        /// <value>The draw area.</value>
        public Rectangle Clip { get; set; }

        /// <summary>
        /// <para>Gets or sets the characters to output.</para>
        /// </summary>
        /// <value>The text.</value>
        public String Text { get; set; }

        /// <summary>
        /// <para>Gets or sets the character deltas.</para>
        /// </summary>
        /// <value>The output DX.</value>
        public List<Int32> OutputDX { get; set; }

        /// <summary>
        /// <para>Creates a new instance of the <see cref="EMRText"/> class.</para>
        /// </summary>
        /// <param name="reader">Where the data is to be read from.</param>
        /// <param name="recordSize">The total record size.</param>
        /// <param name="dataRead">How much information has been read.</param>
        /// <param name="preferedEncoding">The encoding the text is decoded with.</param>
        public EMRText(EMFReader reader, int recordSize, ref int dataRead, EncodingType preferedEncoding)
        {
            // These fields must be read in this order, because the reader is sequential.
            Reference = reader.ReadPoint();
            var characters = reader.ReadInt32();
            var offText = reader.ReadInt32();
            Options = (ExtTextOutOptions)reader.ReadInt32();
            Clip = reader.ReadRectangle();
            var offDX = reader.ReadInt32();

            // The caller passes dataRead in by reference, so it must count every byte consumed.
            // The caller relies on that count to skip the rest of the record.
            dataRead = dataRead + ResourceArrays.GetInt32Element(94); // 32bit values read + Reference read

            // offText is measured from the same origin as dataRead. Padding up to it is skipped.
            // If the text offset is already behind, no bytes are read and the stream is never
            // rewound.
            if (dataRead < offText)
            {
                reader.ReadBytes(offText - dataRead);
                dataRead = offText;
            }

            // For ANSI, one byte is read per character. Zero characters yield an empty string.
            if (preferedEncoding.Equals(EncodingType.ANSI))
            {
                Text = Encoding.GetEncoding(ResourceArrays.GetInt32Element(297)).GetString(reader.ReadBytes(characters));
                dataRead = dataRead + characters;
            }
            else
            {
                // For other encodings, each character takes the looked-up number of bytes.
                // dataRead grows by the same product.
                Text = Encoding.Unicode.GetString(reader.ReadBytes(characters * ResourceArrays.GetInt32Element(2)));
                dataRead = dataRead + (characters * ResourceArrays.GetInt32Element(2));
            }

            // The gap before the DX array is skipped only when offDX is above the lookup value and
            // still ahead of the reader.
            if ((offDX > ResourceArrays.GetInt32Element(1)) && (dataRead < offDX))
            {
                reader.ReadBytes(offDX - dataRead);
                dataRead = offDX;
            }

            OutputDX = new List<int>();
            // Every remaining byte of the record is read as DX values. The count is advanced by a
            // fixed step per value.
            while (dataRead < recordSize)
            {
                OutputDX.Add(reader.ReadInt32());
                dataRead += ResourceArrays.GetInt32Element(20);
            }
        }
    }
}
