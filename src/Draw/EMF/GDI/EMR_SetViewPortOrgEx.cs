/*
 * Reads the point of an EMR_SETVIEWPORTORGEX record and, when played, assigns it as the EMFImage's
 * viewport origin, replacing any earlier value.
 */
using EVRALIX.Draw;
using EVRALIX.Draw.EMF.GDI;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
namespace EVRALIX.Draw.EMF.GDI
{
	internal class EMR_SetViewPortOrgEx : EMFRecord
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.EMR_SETVIEWPORTORGEX;
			}
		}

		public Point ViewportOrigin
		{
			get;
			set;
		}

		[DllImport("gdi32.dll")]
		private static extern bool SetViewportOrgEx(IntPtr hdc, int X, int Y, out Point lpPoint);

		public EMR_SetViewPortOrgEx(EMFReader reader, int maximumPosition)
		{
			this.ViewportOrigin = reader.ReadPoint();
			// 16 is the 8-byte header plus two 32-bit coordinates; if the record declares more
			// bytes than that, the rest is skipped so the next record starts at its own offset.
			int position = 16;
			if (position < maximumPosition)
			{
				reader.Skip(maximumPosition - position);
			}
		}

		public override void Play(EMFImage image)
		{
			image.ViewportOrigin = this.ViewportOrigin;
		}

		public override string ToString()
		{
			return string.Concat("EMR_SETVIEWPORTORGEX, X:", this.ViewportOrigin.X, " Y:", this.ViewportOrigin.Y);
		}
	}
}
