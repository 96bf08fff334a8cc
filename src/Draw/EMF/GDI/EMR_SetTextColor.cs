/*
 * Reads the COLORREF of an EMR_SETTEXTCOLOR record into a Color and, when played, makes it the
 * EMFImage's current text colour; ToString shows the colour for debugging.
 */
using EVRALIX.Draw;
using EVRALIX.Draw.EMF.GDI;
using System.Drawing;
namespace EVRALIX.Draw.EMF.GDI
{
	internal class EMR_SetTextColor : EMFRecord
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.EMR_SETTEXTCOLOR;
			}
		}

		public Color TextColor
		{
			get;
			set;
		}

		public EMR_SetTextColor(EMFReader reader, int maximumPosition)
		{
			this.TextColor = reader.ReadColorRef();
			// The 8-byte header plus the 4-byte COLORREF make 12; any surplus in the declared
			// record size is skipped.
			int position = 12;
			if (position < maximumPosition)
			{
				reader.Skip(maximumPosition - position);
			}
		}

		public override void Play(EMFImage image)
		{
			image.TextColor = this.TextColor;
		}

		public override string ToString()
		{
			string[] textColor;
			Color color;
			// A known colour prints by its name; any other colour falls back to Color.ToString,
			// which lists its ARGB parts.
			if (this.TextColor.IsKnownColor)
			{
				color = this.TextColor;
				textColor = new string[] { "EMR_SETTEXTCOLOR, TextColor:", color.ToKnownColor().ToString() };
			}
			else
			{
				color = this.TextColor;
				textColor = new string[] { "EMR_SETTEXTCOLOR, TextColor:", color.ToString() };
			}
			return string.Concat(textColor);
		}
	}
}
