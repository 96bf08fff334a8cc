using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
	internal class AlphaBlend : BitmapRecord
	{
		public override BMRType BMRType => BMRType.AlphaBlend;

		public Rectangle Bounds
		{
			get;
			set;
		}

		public Rectangle Destination
		{
			get;
			set;
		}

		public BlendFunction BlendFunction
		{
			get;
			set;
		}

		public Rectangle Source
		{
			get;
			set;
		}

		public Matrix Transform
		{
			get;
			set;
		}

		public System.Drawing.Color BackgroundColor
		{
			get;
			set;
		}

		public DIBColors UsageSource
		{
			get;
			set;
		}

		public Image Image
		{
			get;
			set;
		}

		public AlphaBlend(EMFReader a, int d)
		{
			Bounds = a.afgr();
			Destination = new Rectangle(a.hkk(), a.afgs());
			Holder076.uav(a);
			Holder076.uav(a);
			BlendFunction = new BlendFunction(a);
			int sourceX = Holder070.uaj(a);
			int sourceY = Holder070.uaj(a);
			Transform = a.afgt();
			BackgroundColor = a.afgq();
			UsageSource = (DIBColors)Holder070.uaj(a);
			int headerOffset = Holder070.uaj(a);
			int headerSize = Holder070.uaj(a);
			int bitsOffset = Holder070.uaj(a);
			int bitsSize = Holder070.uaj(a);
			Source = new Rectangle(sourceX, sourceY, Holder070.uaj(a), Holder070.uaj(a));
			int bytesRead = ResourceArrays.GetInt32Element(5);
			Image = EMFImageLoader.ReadImage(a, headerOffset, headerSize, bitsOffset, bitsSize, d, ref bytesRead);
			if (bytesRead < d)
			{
				Holder022.twr(a, d - bytesRead);
			}
		}

		public override void __n5af0acca57065538ce20fc86(EMFImage image)
		{
		}
	}
}
