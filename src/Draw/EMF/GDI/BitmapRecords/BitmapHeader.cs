
/*
 * Reads a bitmap info header from an EMFReader field by field, in stream order, and derives the
 * image size when the stream stores zero.
 */
namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
	internal class BitmapHeader
	{
		public int HeaderSize
		{
			get;
			set;
		}

		public int Width
		{
			get;
			set;
		}

		public int Height
		{
			get;
			set;
		}

		public short ColorPlanes
		{
			get;
			set;
		}

		public short BitCount
		{
			get;
			set;
		}

		public CompressionMethod CompressionMethod
		{
			get;
			set;
		}

		public int ImageSize
		{
			get;
			set;
		}

		public int XPelsPerMeter
		{
			get;
			set;
		}

		public int YPelsPerMeter
		{
			get;
			set;
		}

		public int ColorsUsed
		{
			get;
			set;
		}

		public int ImportantColors
		{
			get;
			set;
		}

		public BitmapHeader(EMFReader a)
		{
			HeaderSize = a.ReadInt32();
			Width = a.ReadInt32();
			Height = a.ReadInt32();
			ColorPlanes = a.ReadInt16();
			BitCount = a.ReadInt16();
			CompressionMethod = (CompressionMethod)a.ReadInt32();
			ImageSize = a.ReadInt32();
			if (ImageSize == 0)
			{
				// Each row is Width*BitCount bits, rounded up to a multiple of 32 and turned into
				// bytes, then multiplied by the absolute height so that a negative height still
				// works. For example, width 10 at 24 bits gives 240 bits, which rounds to 256
				// bits, or 32 bytes per row.
				ImageSize = ((Width * BitCount + 31 & -32) >> 3) * System.Math.Abs(Height);
			}
			XPelsPerMeter = a.ReadInt32();
			YPelsPerMeter = a.ReadInt32();
			ColorsUsed = a.ReadInt32();
			ImportantColors = a.ReadInt32();
		}
	}
}
