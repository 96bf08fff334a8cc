using System;

namespace EVRALIX.Draw.EMF.GDI
{
	/// <summary>
	/// <para>Sets the current ICM mode for the plug-in device context.</para>
	/// </summary>
	internal class EMR_SetICMMode : EMFRecord
	{
        /// <summary>
        /// <para>Gets the kind of record.</para>
        /// </summary>
        /// <value></value>
        public override RecordType RecordType
		{
            get { return (RecordType)ResourceArrays.GetInt32Element(16); }
        }

        /// <summary>
        /// <para>Gets or sets the sets the ICM mode.</para>
        /// </summary>
        /// <value>The ICM mode.</value>
        public ICMMode ICMMode { get; set; }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EMR_SetICMMode"/> class.</para>
        /// </summary>
        /// <param name="reader">The reader the new record is to be read from.</param>
        /// <param name="size">The original record size.</param>
        public EMR_SetICMMode(EMFReader reader, int size)
        {
            // The mode is cast without any range check, so unknown values are kept as they are.
            ICMMode = (ICMMode)reader.ReadInt32();
            // The consumed length comes from a lookup. Extra bytes in size are skipped.
            var read = ResourceArrays.GetInt32Element(80);
            if (read < size)
            {
                reader.ReadBytes(size - read);
            }
		}

        /// <summary>
        /// <para>Creates a GDI drawn image.</para>
        /// </summary>
        /// <param name="image">The image.</param>
        public override void Play(EMFImage image)
        {
            // This only stores the mode on the image for later records to read. Nothing is drawn.
            image.ICMMode = ICMMode;
        }

        /// <summary>
        /// <para>Returns a <see cref="System.String"/> that represents this instance.</para>
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override String ToString()
		{
            return "(SetICMMODE) " + ICMMode.ToString();
		}
	}
}
