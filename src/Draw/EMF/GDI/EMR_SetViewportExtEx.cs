/*
 * Reads the width and height of an EMR_SETVIEWPORTEXTEX record and, when played, stores them as
 * the EMFImage's viewport size, unchanged and with no check for zero or negative values.
 */
using EVRALIX.Draw;
using EVRALIX.Draw.EMF.GDI;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
namespace EVRALIX.Draw.EMF.GDI
{
	internal class EMR_SetViewportExtEx : EMFRecord
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.EMR_SETVIEWPORTEXTEX;
			}
		}

		public Size ViewportExtent
		{
			get;
			set;
		}

		[DllImport("gdi32.dll")]
		private static extern bool SetViewportExtEx(IntPtr hdc, int nXExtent, int nYExtent, IntPtr lpSize);

		public EMR_SetViewportExtEx(EMFReader reader, int maximumPosition)
		{
			this.ViewportExtent = reader.ReadSize();
			// The 8-byte header plus a 4-byte width and a 4-byte height make 16; anything past
			// that in the declared record size is skipped.
			int position = 16;
			if (position < maximumPosition)
			{
				reader.Skip(maximumPosition - position);
			}
		}

		public override void Play(EMFImage image)
		{
			image.ViewportSize = this.ViewportExtent;
		}

		public override string ToString()
		{
			return string.Concat("EMR_SETVIEWPORTEXTEX, Width:", this.ViewportExtent.Width, " Height:", this.ViewportExtent.Height);
		}
	}
}
