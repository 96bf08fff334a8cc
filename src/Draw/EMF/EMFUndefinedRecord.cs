using System;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF
{
    /// <summary>
    /// <para>Undefined record types.</para>
    /// </summary>
    internal class EMFUndefinedRecord : EMFRecord
    {
        /// <summary>
        /// <para>Gets the kind of record.</para>
        /// </summary>
        /// <value></value>
        public override RecordType RecordType
        {
            get { return RecordType.Undefined; }
        }

        /// <summary>
        /// <para>Gets or sets the record that this record was meant to be.</para>
        /// </summary>
        /// <value>The should be.</value>
        public RecordType ShouldBe { get; set; }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EMFUndefinedRecord"/> class.</para>
        /// </summary>
        /// <param name="type">The record type the integer defines.</param>
        /// <param name="reader">The source</param>
        /// <param name="size">The size of the record</param>
        public EMFUndefinedRecord(RecordType type, EMFReader reader, int size)
        {
            // The type this record claims to be is kept only so that ToString can report it. Play
            // ignores it.
            ShouldBe = type;
            // The bytes already taken from the record come from a lookup, not from the reader. The
            // skip below must use that same count.
            var read = ResourceArrays.GetInt32Element(25);

            // Skipping the unread rest keeps the reader on the start of the next record. When
            // nothing is left, no bytes are read.
            if (read < size)
            {
                reader.ReadBytes(size - read);
            }
        }

        /// <summary>
        /// <para>Creates a GDI drawn image.</para>
        /// </summary>
        /// <param name="image">The image to draw the record into.</param>
        public override void Play(EMFImage image)
        {
            // Do Nothing
        }

        /// <summary>
        /// <para>Returns a <see cref="System.String"/> that represents this instance.</para>
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override String ToString()
        {
            // This reports the claimed type between two looked-up strings. Undefined records never
            // change the image.
            return StringResolver.GetString(19509) + ShouldBe.ToString() + StringResolver.GetString(17444);
        }
    }
}
