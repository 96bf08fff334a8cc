/*
 * Reads the width and height of an EMR_SETWINDOWEXTEX record and, when played, stores them as the
 * EMFImage's window size, with no check for zero or negative values.
 */
using EVRALIX.Draw;
using EVRALIX.Draw.EMF.GDI;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
namespace EVRALIX.Draw.EMF.GDI
{
	internal class EMR_SetWindowExtEx : EMFRecord
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.EMR_SETWINDOWEXTEX;
			}
		}

		public Size WindowExtent
		{
			get;
			set;
		}

		[DllImport("gdi32.dll")]
		private static extern bool SetWindowExtEx(IntPtr hdc, int nXExtent, int nYExtent, IntPtr lpSize);

		public EMR_SetWindowExtEx(EMFReader reader, int maximumPosition)
		{
			this.WindowExtent = reader.ReadSize();
			// The 8-byte header plus two 32-bit extent values make 16; any declared bytes beyond
			// that are skipped to stay aligned.
			int position = 16;
			if (position < maximumPosition)
			{
				reader.Skip(maximumPosition - position);
			}
		}

		public override void Play(EMFImage image)
		{
			image.WindowSize = this.WindowExtent;
		}

		public override string ToString()
		{
			return string.Concat("EMR_SETWINDOWEXTEX, Width: ", this.WindowExtent.Width, " Height: ", this.WindowExtent.Height);
		}
	}
}
