using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI
{
	/// <summary>
	/// <para>Strokes the outline of the current path by using the 
	/// current pen.</para>
	/// </summary>
	internal class EMR_StrokePath : EMFRecord
	{
		/// <summary>
		/// <para>Gets the kind of record.</para>
		/// </summary>
		/// <value></value>
		public override RecordType RecordType
		{
			get { return (RecordType)ResourceArrays.GetInt32Element(15); }
		}

		/// <summary>
		/// <para>Gets or sets the bounds.</para>
		/// </summary>
		/// <value>The bounds.</value>
		public Rectangle Bounds { get; set; }

		/// <summary>
		/// <para>Initializes a new instance of the <see cref="EMR_StrokePath"/> class.</para>
		/// </summary>
		/// <param name="reader">The reader the new record is to be read from.</param>
		/// <param name="size">The original record size.</param>
		public EMR_StrokePath(EMFReader reader, int size)
		{
			// Bounds is kept only for ToString. Play strokes the whole path.
			Bounds = reader.ReadRectangle();
            var read = ResourceArrays.GetInt32Element(47);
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
            // With no open path there is nothing to stroke, and the record does nothing.
            if (image.Path == null) return;
            // The ROP2 pen is disposed in finally, even when DrawPath throws.
            var pen = image.GetRop2Pen();
            try
            {
                image.Graphics.DrawPath(pen, image.Path);
            }
            finally
            {
                if (pen != null) pen.Dispose();
            }
            // The path is cleared after stroking, so later line records draw directly instead of
            // adding to it.
            image.Path?.Reset();
            image.Path = null;
        }

        /// <summary>
        /// <para>Returns a <see cref="System.String"/> that represents this instance.</para>
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override String ToString()
		{
			return "(STROKEPATH) " + Bounds.ToString();
		}
	}
}
