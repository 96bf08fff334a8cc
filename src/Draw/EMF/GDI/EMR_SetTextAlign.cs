/*
 * Reads the single 32-bit alignment value of an EMR_SETTEXTALIGN record and, when played, copies
 * it onto the EMFImage's text alignment, where later text drawing can read it.
 */
using EVRALIX.Draw;
using EVRALIX.Draw.EMF.GDI;
using System;
using System.Runtime.InteropServices;
namespace EVRALIX.Draw.EMF.GDI
{
	internal class EMR_SetTextAlign : EMFRecord
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.EMR_SETTEXTALIGN;
			}
		}

		// TA_* flags of SetTextAlign; Middle and Ignore are the vertical-text (VTA_*) centre and bottom.
		public const int TextAlignDefault = 0, TextAlignTopEdge = 0, TextAlignUpdateCp = 1, TextAlignRight = 2, TextAlignIgnore = 2,
			TextAlignCenter = 6, TextAlignMiddle = 6, TextAlignBaseline = 24, TextAlignRtlReading = 256;

		public int TextAlignment
		{
			get;
			set;
		}

		[DllImport("gdi32.dll")]
		private static extern uint SetTextAlign(IntPtr hdc, uint fMode);

		public EMR_SetTextAlign(EMFReader reader, int maximumPosition)
		{
			this.TextAlignment = (int)reader.ReadUInt32();
			// 12 is the 8-byte record header plus the 4-byte alignment field; any bytes the record
			// declares past that are skipped, so the reader stays lined up with the next record.
			int position = 12;
			if (position < maximumPosition)
			{
				reader.Skip(maximumPosition - position);
			}
		}

		public override void Play(EMFImage image)
		{
			// The flags are stored raw and unchecked, so a combined value such as 30 (baseline 24
			// plus centre 6) passes through as is.
			image.TextAligment = this.TextAlignment;
		}

		public override string ToString()
		{
			return "EMR_SETTEXTALIGN, TextAlignment:" + this.TextAlignment.ToString();
		}
	}
}
