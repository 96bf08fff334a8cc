/*
 * Parses an EMR_STRETCHDIBITS record (bounds, destination origin, source rectangle, offsets and
 * sizes of the bitmap header and pixel bits, colour usage, raster operation and destination
 * extent). It hands the bitmap parts to EMFImageLoader.ReadImage to build an Image. When played,
 * that Image is drawn into the destination rectangle through EMFImage.DrawImageFiltered.
 */
using EVRALIX.Draw;
using EVRALIX.Draw.EMF.GDI;
using EVRALIX.Draw.EMF.GDI.BitmapRecords;
using System.Drawing;
using System.Runtime.CompilerServices;
namespace EVRALIX.Draw.EMF.GDI
{
	internal class EMR_StretchDIBits : EMFRecord
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.EMR_STRETCHDIBITS;
			}
		}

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

		public Rectangle Source
		{
			get;
			set;
		}

		public TernaryRasterOperation BitBltRasterOperation
		{
			get;
			set;
		}

		public Image Image
		{
			get;
			set;
		}

		public EMFImageLoader.ImageRecord header
		{
			get;
			set;
		}

		public byte[] bits
		{
			get;
			set;
		}

		public DIBColors Usage
		{
			get;
			set;
		}

		public EMR_StretchDIBits(EMFReader reader, int maximumPosition)
		{
			int xDest;
			int yDest;
			int bmiOffset;
			int bmiSize;
			int bitsOffset;
			int bitsSize;
			int position;
			this.Bounds = reader.ReadRectangle();
			xDest = (int)reader.ReadUInt32();
			yDest = (int)reader.ReadUInt32();
			// Fields come in file order: the destination x and y precede the source rectangle,
			// while the destination width and height only follow the raster operation, so
			// Destination is put together from two separate reads.
			this.Source = new Rectangle((int)reader.ReadUInt32(), (int)reader.ReadUInt32(), (int)reader.ReadUInt32(), (int)reader.ReadUInt32());
			bmiOffset = (int)reader.ReadUInt32();
			bmiSize = (int)reader.ReadUInt32();
			bitsOffset = (int)reader.ReadUInt32();
			bitsSize = (int)reader.ReadUInt32();
			this.Usage = (DIBColors)reader.ReadUInt32();
			this.BitBltRasterOperation = (TernaryRasterOperation)reader.ReadUInt32();
			this.Destination = new Rectangle(xDest, yDest, (int)reader.ReadUInt32(), (int)reader.ReadUInt32());
			// 80 bytes are consumed at this point: the 8-byte header, the 16-byte bounds and 14
			// 32-bit fields. The position goes to ReadImage by reference together with the
			// offsets, which EMF counts from the record start, and the skip below uses whatever
			// position it leaves behind.
			position = 80;
			this.Image = EMFImageLoader.ReadImage(reader, bmiOffset, bmiSize, bitsOffset, bitsSize, maximumPosition, ref position);
			if (position < maximumPosition)
			{
				reader.Skip(maximumPosition - position);
			}
		}

		public override void Play(EMFImage image)
		{
			EMFImage eMFImage = image;
			Image sourceImage = this.Image;
			Rectangle destination = this.Destination;
			int x = destination.X;
			destination = this.Destination;
			int y = destination.Y;
			destination = this.Destination;
			int width = destination.Width;
			destination = this.Destination;
			// Only the destination rectangle reaches the drawing call, so a record with x 5, y 5,
			// cxDest 40 and cyDest 20 draws the Image into the 40 by 20 area at (5, 5).
			eMFImage.DrawImageFiltered(sourceImage, x, y, width, destination.Height);
		}
	}
}
