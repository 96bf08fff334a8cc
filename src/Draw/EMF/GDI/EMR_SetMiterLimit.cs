using System;

namespace EVRALIX.Draw.EMF.GDI
{
	/// <summary>
	/// <para>Sets the limit for the length of miter joins for the plug-in device context.</para>
	/// </summary>
	internal class EMR_SetMiterLimit : EMFRecord
	{
		/// <summary>
		/// <para>Gets the kind of record.</para>
		/// </summary>
		/// <value></value>
		public override RecordType RecordType
		{
			get { return (RecordType)ResourceArrays.GetInt32Element(84); }
		}

		/// <summary>
		/// <para>Gets or sets the miter limit.</para>
		/// </summary>
		/// <value>The miter limit.</value>
		public uint MiterLimit { get; set; }

		/// <summary>
		/// <para>Initializes a new instance of the <see cref="EMR_SetMiterLimit"/> class.</para>
		/// </summary>
		/// <param name="reader">The reader the new record is to be read from.</param>
		/// <param name="size">The original record size.</param>
		public EMR_SetMiterLimit(EMFReader reader, int size)
		{
			// The value is kept as an unsigned integer, exactly as it was read.
			MiterLimit = reader.ReadUInt32();
            // The consumed length comes from a lookup. Any excess is skipped to stay aligned.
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
			// This stores the limit on the image only, and pens created later can use it.
			image.MiterLimit = MiterLimit;
		}

        /// <summary>
        /// <para>Returns a <see cref="System.String"/> that represents this instance.</para>
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override String ToString()
		{
			uint miterLimit = MiterLimit;
			return "(SETMITERLIMIT) " + miterLimit.ToString();
		}
	}
}
