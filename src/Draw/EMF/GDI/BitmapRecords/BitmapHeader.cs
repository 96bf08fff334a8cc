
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
			HeaderSize = Holder070.uaj(a);
			Width = Holder070.uaj(a);
			Height = Holder070.uaj(a);
			ColorPlanes = Holder083.ubj(a);
			BitCount = Holder083.ubj(a);
			CompressionMethod = (CompressionMethod)Holder070.uaj(a);
			ImageSize = Holder070.uaj(a);
			if (ImageSize == 0)
			{
				ImageSize = ((Width * (int)BitCount + 31 & -32) >> 3) * System.Math.Abs(Height);
			}
			XPelsPerMeter = Holder070.uaj(a);
			YPelsPerMeter = Holder070.uaj(a);
			ColorsUsed = Holder070.uaj(a);
			ImportantColors = Holder070.uaj(a);
		}
	}
}
