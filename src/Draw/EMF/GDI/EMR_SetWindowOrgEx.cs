/*
 * Reads the point of an EMR_SETWINDOWORGEX record and, when played, sets it as the EMFImage's
 * window origin.
 */
using EVRALIX.Draw;
using EVRALIX.Draw.EMF.GDI;
using System.Drawing;
namespace EVRALIX.Draw.EMF.GDI
{
	internal class EMR_SetWindowOrgEx : EMFRecord
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.EMR_SETWINDOWORGEX;
			}
		}

		public Point WindowOrigin
		{
			get;
			set;
		}

		public EMR_SetWindowOrgEx(EMFReader reader, int maximumPosition)
		{
			this.WindowOrigin = reader.ReadPoint();
			// The 8-byte header plus two 32-bit coordinates make 16, and any surplus bytes are
			// skipped.
			int position = 16;
			if (position < maximumPosition)
			{
				reader.Skip(maximumPosition - position);
			}
		}

		public override void Play(EMFImage image)
		{
			image.WindowOrigin = this.WindowOrigin;
		}

		public override string ToString()
		{
			return string.Concat("EMR_SETWINDOWORGEX, X: ", this.WindowOrigin.X, " Y: ", this.WindowOrigin.Y);
		}
	}
}
