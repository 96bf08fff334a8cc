/*
 * Parses an alpha-blend bitmap record from an EMFReader into destination and source rectangles, a
 * blend function, a transform, a background colour, colour usage and a decoded image. The
 * constructor consumes the record's d bytes, so the reader ends past the record.
 */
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

		/// <summary>
		/// d is the size of the record body. EMFImageLoader updates bytesRead, which starts from a
		/// preset count, and any shortfall against d is skipped so the next record starts where it
		/// should.
		/// </summary>
		public AlphaBlend(EMFReader a, int d)
		{
			Bounds = a.ReadRectangle();
			Destination = new Rectangle(a.ReadPoint(), a.ReadSize());
			// Two bytes sit between the destination size and the blend function. They are read and
			// discarded.
			a.ReadByte();
			a.ReadByte();
			BlendFunction = new BlendFunction(a);
			int sourceX = a.ReadInt32();
			int sourceY = a.ReadInt32();
			Transform = a.ReadXform();
			BackgroundColor = a.ReadColorRef();
			UsageSource = (DIBColors)a.ReadInt32();
			int headerOffset = a.ReadInt32();
			int headerSize = a.ReadInt32();
			int bitsOffset = a.ReadInt32();
			int bitsSize = a.ReadInt32();
			// The source width and height come after the bitmap offsets and sizes in the stream,
			// so the source rectangle can only be built here.
			Source = new Rectangle(sourceX, sourceY, a.ReadInt32(), a.ReadInt32());
			int bytesRead = ResourceArrays.GetInt32Element(5);
			Image = EMFImageLoader.ReadImage(a, headerOffset, headerSize, bitsOffset, bitsSize, d, ref bytesRead);
			if (bytesRead < d)
			{
				a.ReadBytes(d - bytesRead);
			}
		}

		public override void __n5af0acca57065538ce20fc86(EMFImage image)
		{
		}
	}
}
