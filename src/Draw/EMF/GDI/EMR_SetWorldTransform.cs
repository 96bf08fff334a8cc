/*
 * Reads the six-value XFORM of an EMR_SETWORLDTRANSFORM record as a Matrix and, when played,
 * combines it with the transform on the EMFImage's Graphics.
 */
using EVRALIX.Draw;
using EVRALIX.Draw.EMF.GDI;
using System;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
namespace EVRALIX.Draw.EMF.GDI
{
	internal class EMR_SetWorldTransform : EMFRecord
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.EMR_SETWORLDTRANSFORM;
			}
		}

		public Matrix Transform
		{
			get;
			set;
		}

		[DllImport("gdi32.dll")]
		private static extern bool SetWorldTransform(IntPtr hdc, [In] ref XFORM lpXform);

		public EMR_SetWorldTransform(EMFReader reader, int maximumPosition)
		{
			this.Transform = reader.ReadXform();
			// The 8-byte header plus six 4-byte floats (eM11, eM12, eM21, eM22, eDx, eDy) make 32.
			int position = 32;
			if (position < maximumPosition)
			{
				reader.Skip(maximumPosition - position);
			}
		}

		public override void Play(EMFImage image)
		{
			// The order matters: the Graphics transform is refreshed first, and Prepend then makes
			// this matrix act on drawing coordinates before that refreshed transform.
			image.UpdateGraphicsTransform();
			image.Graphics.MultiplyTransform(this.Transform, MatrixOrder.Prepend);
		}

		public override string ToString()
		{
			return "EMR_SETWORLDTRANSFORM, Transform:" + DslUtilities.FormatMatrix(this.Transform);
		}
	}
}
