/*
 * Holds a picture shape, either an EMF metafile or a raster bitmap, built from the shape's own
 * image bytes or a file path. Binary Read and ReadEmbeddedFormat and the XML import path all end
 * in LoadImage, which decodes the bytes into the EMF or Bitmap property. Draw takes the shape's
 * box from its first two points and passes it to DrawEmf or DrawBitmap. These scale the decoded
 * image into that box. Dispose releases the decoded images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using EVRALIX.Draw;
using EVRALIX.Draw.EMF;
using EVRALIX.Draw.EMF.GDI.BitmapRecords;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design.symbols
{
	internal class SymbolImage : ShapeVector, IDSISerializer, IXmlReader, IXmlReaderPostProcessing, IDisposable, IDSIEmbeddedSerializer
	{
		public override VectorType ShapeType2
		{
			get
			{
				return VectorType.Image;
			}
		}

		/// <summary>
		/// Both format versions come from the same resource lookup, so the two writers stamp the
		/// same version value.
		/// </summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

		private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

		public override bool IsFilled
		{
			get
			{
				return true;
			}
		}

		public override bool IsImage
		{
			get
			{
				return true;
			}
		}

		public virtual ImageType ImageType
		{
			get;
			set;
		}

		public string Filename
		{
			get;
			set;
		}

		public int ImageSize
		{
			get;
			set;
		}

		public byte[] ImageData
		{
			get;
			set;
		}

		public EMFImage EMF
		{
			get;
			set;
		}

		public Bitmap Bitmap
		{
			get;
			set;
		}

		public SymbolImage()
		{
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// EMF is cleared before it is disposed, so DrawEmf and DrawBitmap see null afterwards
		/// rather than a disposed image.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (EMF != null)
			{
				EMFImage emf = EMF;
				EMF = null;
				emf.Dispose();
			}

			if (Bitmap != null)
			{
				ImageUtil.Dispose(Bitmap);
			}
		}

		public override void InitializeCoordinates()
		{
			base.InitializeCoordinates();
			Filename = "";
			ImageSize = 0;
			ImageData = new byte[0];
		}

		/// <summary>
		/// The leading version value is read and ignored, and the field order must mirror Write
		/// exactly. The image is decoded only once all fields and points are in place.
		/// </summary>
		public void Read(ProjectReader iStream)
		{
			iStream.ReadInt16();
			ImageType = (ImageType)iStream.ReadByte();
			Filename = iStream.ReadString();
			ImageSize = iStream.ReadInt32();
			ImageData = iStream.ReadBArray();
			int count = iStream.ReadInt32();
			Coordinates = new Coordinates(count);
			for (int i = 0; i < count; i++)
			{
				Coordinates.AddPoint(iStream.ReadEffectivityConstraint());
			}

			LoadImage();
		}

		/// <summary>
		/// The returned size is a fixed base plus a per-point amount times the point count, plus
		/// the byte counts reported for the file name and image data.
		/// </summary>
		public int Write(ProjectWriter oStream)
		{
			oStream.WriteInt16(FILEVER);
			oStream.WriteByte((byte)ImageType);
			int size = oStream.WriteString(Filename);
			oStream.WriteInt32(ImageSize);
			size += oStream.WriteFArray(ImageData);
			int count = Coordinates.Count;
			oStream.WriteInt32(count);
			for (int i = 0; i < count; i++)
			{
				oStream.WriteEffectivityConstraint(Coordinates.GetPoint(i));
			}

			return ResourceArrays.GetInt32Element(32) + ResourceArrays.GetInt32Element(25) * count + size;
		}

		/// <summary>
		/// The embedded format carries no file name or stored size, so ImageSize is taken from the
		/// data length. LoadImage can then only use the bytes, unless Filename was already set.
		/// </summary>
		public void ReadEmbeddedFormat(ProjectReader iStream)
		{
			iStream.ReadInt16();
			ImageType = (ImageType)iStream.ReadByte();
			ImageData = iStream.ReadBArray();
			ImageSize = ImageData.Length;
			int count = iStream.ReadInt32();
			Coordinates = new Coordinates(count);
			for (int i = 0; i < count; i++)
			{
				Coordinates.AddPoint(iStream.ReadEffectivityConstraint());
			}

			LoadImage();
		}

		public int WriteEmbeddedFormat(ProjectWriter oStream)
		{
			oStream.WriteInt16(EmbeddedFILEVER);
			oStream.WriteByte((byte)ImageType);
			int size = oStream.WriteFArray(ImageData);
			int count = Coordinates.Count;
			oStream.WriteInt32(count);
			for (int i = 0; i < count; i++)
			{
				oStream.WriteEffectivityConstraint(Coordinates.GetPoint(i));
			}

			return ResourceArrays.GetInt32Element(32) + ResourceArrays.GetInt32Element(25) * count + size;
		}

		/// <summary>
		/// Point 0 and point 1 span the image box. For example, points (10,20) and (110,70) give a
		/// width of 100 and a height of 50. A zero width or height returns before any scale is
		/// divided out. Image types other than the five listed are not drawn.
		/// </summary>
		public override void Draw(Graphics graphics, ObjectAppearance appearance)
		{
			float effectiveX = GetHorizontalPosition(0);
			float effectiveY = GetVerticalPosition(0);
			float effectiveX2 = GetHorizontalPosition(1);
			float effectiveY2 = GetVerticalPosition(1);
			float width = effectiveX2 - effectiveX;
			float height = effectiveY2 - effectiveY;
			if (width == 0f)
			{
				return;
			}

			if (height == 0f)
			{
				return;
			}

			switch (ImageType)
			{
			case ImageType.EMF:
				DrawEmf(graphics, appearance, width, height);
				break;
			case ImageType.JPG:
			case ImageType.GIF:
			case ImageType.PNG:
			case ImageType.BMP:
				DrawBitmap(graphics, appearance, width, height);
				break;
			}
		}

		public void DrawEmf(Graphics graphics, ObjectAppearance appearance, float width, float height)
		{
			if (EMF == null)
			{
				return;
			}

			((StatusColorFilter)EMF.ColorFilter).Status = appearance.ObjectStatus;
			SizeF size = EMF.Header.AdjustedSize;
			float scaleX = width / size.Width;
			float scaleY = height / size.Height;
			Matrix transform = graphics.Transform;
			Region clip = graphics.Clip;
			EMF.FillOverrideColor = appearance.ForegroundColor;
			EMF.DrawOverrideColor = appearance.BackgroundColor;
			// Only switched objects drop the black border.
			EMF.BlackBorder = appearance.ObjectStatus != ObjectStatus.Switched;
			// A negative extent gives a mirrored scale, so the origin is moved by that extent and
			// the flipped drawing lands back inside the box.
			if (scaleX < 0f)
			{
				BoundsLeft -= width;
			}

			if (scaleY < 0f)
			{
				BoundsTop -= height;
			}

			// With an adjusted size of 200x100 and a box of 100x50, both scales are 0.5. The saved
			// transform and clip are restored after playback so later shapes are unaffected.
			graphics.TranslateTransform(BoundsLeft, BoundsTop);
			graphics.ScaleTransform(scaleX, scaleY);
			EMF.PlayRecords(graphics);
			graphics.Transform = transform;
			graphics.Clip = clip;
		}

		public void DrawBitmap(Graphics graphics, ObjectAppearance appearance, float width, float height)
		{
			if (Bitmap == null)
			{
				return;
			}

			// A fresh filter is used per draw. ApplyFilter yields a separate bitmap that is
			// disposed after drawing, leaving the stored Bitmap intact.
			StatusColorFilter statusColorFilter = new StatusColorFilter();
			statusColorFilter.Status = appearance.ObjectStatus;
			float effectiveX = Bitmap.Width;
			float effectiveY = Bitmap.Height;
			// A 200x100 pixel bitmap in a 100x50 box scales by 0.5 on both axes, and it is drawn
			// at the translated origin.
			float scaleX = width / effectiveX;
			float scaleY = height / effectiveY;
			Matrix transform = graphics.Transform;
			Region clip = graphics.Clip;
			if (EMF != null)
			{
				EMF.FillOverrideColor = appearance.ForegroundColor;
				EMF.DrawOverrideColor = appearance.BackgroundColor;
			}

			graphics.TranslateTransform(BoundsLeft, BoundsTop);
			graphics.ScaleTransform(scaleX, scaleY);
			Bitmap bitmap = statusColorFilter.ApplyFilter(Bitmap);
			try
			{
				graphics.DrawImage(bitmap, new Point(0, 0));
			}
			finally
			{
				bitmap?.Dispose();
			}

			graphics.Transform = transform;
			graphics.Clip = clip;
		}

		/// <summary>
		/// Each attribute name is matched against a resource string. Unrecognized names return
		/// false and are left to the caller. One point node replaces point 0, or adds it if the
		/// list is empty, while the other always appends a point.
		/// </summary>
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			if (string.Equals(NodeName, StringResolver.GetString(127688)))
			{
				ImageType = ImageTypeClass.Parse(reader.GetStringAttribute(NodeName));
			}
			else if (string.Equals(NodeName, StringResolver.GetString(127532)))
			{
				Filename = reader.GetStringAttribute(NodeName);
			}
			else if (string.Equals(NodeName, StringResolver.GetString(127539)))
			{
				ImageSize = reader.GetIntAttribute(NodeName);
			}
			else if (string.Equals(NodeName, StringResolver.GetString(127545)))
			{
				ImageData = csObjectSerializerHelper.ImgBase64ToByteArray(reader.GetStringAttribute(NodeName));
			}
			else if (string.Equals(NodeName, StringResolver.GetString(121991)))
			{
				if (Coordinates.Count > 0)
				{
					Coordinates.SetPoint(0, csObjectSerializerHelper.CteatePointFromXML(reader, NodeName));
				}
				else
				{
					Coordinates.AddPoint(csObjectSerializerHelper.CteatePointFromXML(reader, NodeName));
				}
			}
			else if (string.Equals(NodeName, StringResolver.GetString(120994)))
			{
				Coordinates.AddPoint(csObjectSerializerHelper.CteatePointFromXML(reader, NodeName));
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// XML import sets fields one attribute at a time, so decoding waits until the whole
		/// element has been read.
		/// </summary>
		void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
		{
			LoadImage();
		}

		/// <summary>
		/// An existing file at Filename takes priority over the stored bytes. With neither present,
		/// nothing is loaded and drawing skips the shape.
		/// </summary>
		private void LoadImage()
		{
			Stream stream = null;
			try
			{
				if (Filename != null && Filename.Trim().Length > 0 && File.Exists(Filename))
				{
					stream = File.Open(Filename, FileMode.Open, FileAccess.Read);
				}
				else if (ImageData.Length != 0)
				{
					stream = new MemoryStream(ImageData);
				}

				if (stream == null)
				{
					return;
				}

				switch (ImageType)
				{
				case ImageType.EMF:
					EMF = new EMFImage(stream, new StatusColorFilter());
					break;
				case ImageType.JPG:
				case ImageType.GIF:
				case ImageType.PNG:
				case ImageType.BMP:
					Bitmap = ImageUtil.CreateImage(stream);
					break;
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex);
			}
			finally
			{
				// The stream is closed once decoding finishes, whether it came from a file or from
				// memory.
				if (stream != null)
				{
					stream.Close();
					stream.Dispose();
				}
			}
		}
	}
}
