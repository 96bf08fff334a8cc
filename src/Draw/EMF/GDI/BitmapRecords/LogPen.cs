/*
 * Turns pen records read from an EMFReader into GDI+ pens during playback. LogPen holds a style,
 * width and color; LogPenEx adds a brush style, hatch, dash entries and an optional pattern image.
 * Both decode style bits with HasStyle, and Play builds a Pen from them. Play then stores the pen
 * in img.CurrentPen with OwnsCurrentPen cleared, and a null style stores a null pen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
	internal class LogPen : GDIObject, IDisposable, IEquatable<LogPen>
	{
		public PenStyle Style { get; set; }

		public int Width { get; set; }

		public Color Color { get; set; }

		public LogPen(PenStyle style, int width, Color color)
		{
			Style = style;
			Width = width;
			Color = color;
		}

		/// <summary>
		/// Fields are read in a fixed order of style, width, an unused integer, then a color
		/// reference, and that order must match the record layout.
		/// </summary>
		public LogPen(EMFReader reader)
		{
			Style = (PenStyle)reader.ReadInt32();
			Width = reader.ReadInt32();
			// This integer is discarded, but it must still be read so that the color is taken from
			// the following bytes.
			reader.ReadInt32();
			Color = reader.ReadEMFColorRef();
		}

		/// <summary>
		/// True only when every bit of flag is set in Style, so a flag whose value is zero would
		/// always match.
		/// </summary>
		public bool HasStyle(PenStyle flag)
		{
			return (Style & flag) == flag;
		}

		public override void Play(EMFImage img)
		{
			Pen pen = null;
			if (Style != PenStyle.PenStyleNull)
			{
				// With BlackBorder set, the recorded color is replaced by black, and the recorded
				// width is still used.
				pen = new Pen(img.BlackBorder ? Color.Black : Color, Width);
				// The solid case needs an exact match, so a solid style carrying any extra bits
				// falls into the flag-by-flag branch below.
				if (Style == PenStyle.PenStyleSolid)
				{
					pen.DashStyle = DashStyle.Solid;
					pen.DashCap = DashCap.Round;
					pen.StartCap = LineCap.Round;
					pen.EndCap = LineCap.Round;
				}
				else
				{
					// The first dash flag found in this chain wins. The InsideFrame, UserStyle and
					// Alternate checks that follow can then overwrite the dash style.
					if (HasStyle(PenStyle.PenStyleDashDot))
					{
						pen.DashStyle = DashStyle.DashDot;
					}
					else if (HasStyle(PenStyle.PenStyleDash))
					{
						pen.DashStyle = DashStyle.Dash;
					}
					else if (HasStyle(PenStyle.PenStyleDot))
					{
						pen.DashStyle = DashStyle.Dot;
					}
					else if (HasStyle(PenStyle.PenStyleDashDotDot))
					{
						pen.DashStyle = DashStyle.DashDotDot;
					}
					if (HasStyle(PenStyle.PenStyleInsideFrame))
					{
						pen.DashStyle = DashStyle.Solid;
						pen.Alignment = PenAlignment.Inset;
					}
					if (HasStyle(PenStyle.PenStyleUserStyle))
					{
						pen.DashStyle = DashStyle.Custom;
					}
					if (HasStyle(PenStyle.PenStyleAlternate))
					{
						pen.DashStyle = DashStyle.Custom;
					}
					if (HasStyle(PenStyle.PenStyleEndCapSquare))
					{
						pen.StartCap = (pen.EndCap = LineCap.Square);
					}
					// This chain is separate from the Square check, so a Flat or Round bit
					// overrides Square when both are set.
					if (HasStyle(PenStyle.PenStyleEndCapFlat))
					{
						pen.StartCap = (pen.EndCap = LineCap.Flat);
					}
					else if (HasStyle(PenStyle.PenStyleEndCapRound))
					{
						pen.StartCap = (pen.EndCap = LineCap.Round);
					}
					if (HasStyle(PenStyle.PenStyleJoinBevel))
					{
						pen.LineJoin = LineJoin.Bevel;
					}
					else if (HasStyle(PenStyle.PenStyleJoinMiter))
					{
						pen.LineJoin = LineJoin.Miter;
					}
					else if (HasStyle(PenStyle.PenStyleJoinRound))
					{
						pen.LineJoin = LineJoin.Round;
					}
				}
			}
			img.CurrentPen = pen;
			img.OwnsCurrentPen = false;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Nothing is released here, because LogPen's fields are only an enum, an int and a Color.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
		}

		public override string ToString()
		{
			return string.Format("COLOR: {0} STYLE: {1} WIDTH: {2}", Color, Style, Width);
		}

		public bool Equals(LogPen other)
		{
			return Style.Equals(other.Style) && Width.Equals(other.Width) && Color.Equals(other.Color);
		}
	}
	#region / class LogPenEx \
	internal partial class LogPenEx : GDIObject, IDisposable, IEquatable<LogPenEx>
	{
		public PenStyle Style { get; set; }

		public int Width { get; set; }

		public BrushStyle BrushStyle { get; set; }

		public Color Color { get; set; }

		public ColorUsage ColorUsage { get; set; }

		public EMRHatchStyle BrushHatch { get; set; }

		public float[] DashPattern { get; set; }

		public Bitmap PatternImage { get; set; }

		/// <summary>
		/// The value is 24 for pens built from values, and the reader constructor sets it to 24
		/// plus 4 per dash entry, so 3 entries give 36.
		/// </summary>
		public int RecordSize = 24;

		public LogPenEx(PenStyle style, int width, Color color)
		{
			Style = style;
			Width = width;
			Color = color;
		}

		public LogPenEx(EMFReader reader)
		{
			// The brush style decides how the next field is read: a color reference for solid or
			// hatched brushes, a skipped 4 bytes for a null brush, and a ColorUsage value
			// otherwise.
			int count = 0;
			Style = (PenStyle)reader.ReadInt32();
			Width = reader.ReadInt32();
			BrushStyle = (BrushStyle)reader.ReadInt32();
			if (BrushStyle == BrushStyle.BS_SOLID || BrushStyle == BrushStyle.BS_HATCHED)
			{
				Color = reader.ReadEMFColorRef();
			}
			else if (BrushStyle == BrushStyle.BS_NULL)
			{
				reader.ReadBytes(4);
			}
			else
			{
				ColorUsage = (ColorUsage)reader.ReadInt32();
			}
			BrushHatch = (EMRHatchStyle)reader.ReadInt32();
			count = reader.ReadInt32();
			// A negative count is rejected before the loop, so the List never sees a bad size.
			if (count < 0)
			{
				throw new InvalidDataException("Negative dash entry count.");
			}
			List<float> dashes = new List<float>();
			for (int i = 0; i < count; i++)
			{
				// Each dash entry is stored as an integer widened to float, so an entry of 5
				// becomes 5.0f.
				dashes.Add(reader.ReadInt32());
			}
			DashPattern = dashes.ToArray();
			RecordSize = 24 + count * 4;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// PatternImage is disposed and cleared, so a second Dispose call finds null and does
		/// nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Bitmap patternImage = PatternImage;
			if (patternImage != null)
			{
				PatternImage.Dispose();
				PatternImage = null;
			}
		}

		public override void Play(EMFImage img)
		{
			// A pure null style returns before any Pen is created, leaving the current pen null.
			if (Style == PenStyle.PenStyleNull)
			{
				img.CurrentPen = null;
				img.OwnsCurrentPen = false;
				return;
			}
			Pen pen = new Pen(img.BlackBorder ? Color.Black : Color, Width);
			// The brush style picks pen.Brush. Solid and null brushes keep the color given to the
			// Pen constructor.
			switch (BrushStyle)
			{
			case BrushStyle.BS_HATCHED:
				// Hatched pens use Color on img.BackgroundColor, and the dithered cases draw a 50
				// percent pattern over transparent. Only the default case honours BlackBorder.
				switch (BrushHatch)
				{
				case EMRHatchStyle.HS_HORIZONTAL:
					pen.Brush = new HatchBrush(HatchStyle.Horizontal, Color, img.BackgroundColor);
					break;
				case EMRHatchStyle.HS_VERTICAL:
					pen.Brush = new HatchBrush(HatchStyle.Vertical, Color, img.BackgroundColor);
					break;
				case EMRHatchStyle.HS_FDIAGONAL:
					pen.Brush = new HatchBrush(HatchStyle.ForwardDiagonal, Color, img.BackgroundColor);
					break;
				case EMRHatchStyle.HS_BDIAGONAL:
					pen.Brush = new HatchBrush(HatchStyle.BackwardDiagonal, Color, img.BackgroundColor);
					break;
				case EMRHatchStyle.HS_CROSS:
					pen.Brush = new HatchBrush(HatchStyle.Cross, Color, img.BackgroundColor);
					break;
				case EMRHatchStyle.HS_DIAGCROSS:
					pen.Brush = new HatchBrush(HatchStyle.DiagonalCross, Color, img.BackgroundColor);
					break;
				case EMRHatchStyle.HS_SOLIDCLR:
					pen.Brush = new SolidBrush(Color);
					break;
				case EMRHatchStyle.HS_DITHEREDCLR:
					pen.Brush = new HatchBrush(HatchStyle.Percent50, Color, Color.Transparent);
					break;
				case EMRHatchStyle.HS_SOLIDTEXTCLR:
					pen.Brush = new SolidBrush(img.TextColor);
					break;
				case EMRHatchStyle.HS_DITHEREDTEXTCLR:
					pen.Brush = new HatchBrush(HatchStyle.Percent50, img.TextColor, Color.Transparent);
					break;
				case EMRHatchStyle.HS_SOLIDBKCLR:
					pen.Brush = new SolidBrush(img.BackgroundColor);
					break;
				case EMRHatchStyle.HS_DITHEREDBKCLR:
					pen.Brush = new HatchBrush(HatchStyle.Percent50, img.BackgroundColor, Color.Transparent);
					break;
				default:
					if (img.BlackBorder)
					{
						pen.Brush = new SolidBrush(Color.Black);
					}
					else
					{
						pen.Brush = new SolidBrush(Color);
					}
					break;
				}
				break;
			case BrushStyle.BS_PATTERN:
			case BrushStyle.BS_INDEXED:
			case BrushStyle.BS_DIBPATTERN:
			case BrushStyle.BS_DIBPATTERNPT:
			case BrushStyle.BS_MONOPATTERN:
				// The whole PatternImage is tiled as the texture.
				pen.Brush = new TextureBrush(PatternImage);
				break;
			case BrushStyle.BS_PATTERN8X8:
			case BrushStyle.BS_DIBPATTERN8X8:
				// The 8x8 variants tile only the top-left 8 by 8 pixels of PatternImage.
				pen.Brush = new TextureBrush(PatternImage, new Rectangle(0, 0, 8, 8));
				break;
			case BrushStyle.BS_SOLID:
			case BrushStyle.BS_NULL:
				break;
			}
			// This is the same first-match dash chain as LogPen, but here a style with no dash bit
			// falls back to Solid.
			if (HasStyle(PenStyle.PenStyleDashDot))
			{
				pen.DashStyle = DashStyle.DashDot;
			}
			else if (HasStyle(PenStyle.PenStyleDash))
			{
				pen.DashStyle = DashStyle.Dash;
			}
			else if (HasStyle(PenStyle.PenStyleDot))
			{
				pen.DashStyle = DashStyle.Dot;
			}
			else if (HasStyle(PenStyle.PenStyleDashDotDot))
			{
				pen.DashStyle = DashStyle.DashDotDot;
			}
			else
			{
				pen.DashStyle = DashStyle.Solid;
			}
			// A style that combines the null bits with others, and has no UserStyle bit, still
			// yields a pen, but one with a transparent color.
			if (HasStyle(PenStyle.PenStyleNull) && !HasStyle(PenStyle.PenStyleUserStyle))
			{
				pen.Color = Color.Transparent;
			}
			// InsideFrame forces a solid, inset pen. The UserStyle and Alternate checks after it
			// can still switch the dash style to Custom.
			if (HasStyle(PenStyle.PenStyleInsideFrame))
			{
				pen.DashStyle = DashStyle.Solid;
				pen.Alignment = PenAlignment.Inset;
			}
			if (HasStyle(PenStyle.PenStyleUserStyle))
			{
				pen.DashStyle = DashStyle.Custom;
			}
			if (HasStyle(PenStyle.PenStyleAlternate))
			{
				pen.DashStyle = DashStyle.Custom;
			}
			// Unlike LogPen, the caps form one chain, so Square takes precedence over Flat and
			// Round.
			if (HasStyle(PenStyle.PenStyleEndCapSquare))
			{
				pen.StartCap = (pen.EndCap = LineCap.Square);
			}
			else if (HasStyle(PenStyle.PenStyleEndCapFlat))
			{
				pen.StartCap = (pen.EndCap = LineCap.Flat);
			}
			else if (HasStyle(PenStyle.PenStyleEndCapRound))
			{
				pen.StartCap = (pen.EndCap = LineCap.Round);
			}
			if (HasStyle(PenStyle.PenStyleJoinBevel))
			{
				pen.LineJoin = LineJoin.Bevel;
			}
			else if (HasStyle(PenStyle.PenStyleJoinMiter))
			{
				pen.LineJoin = LineJoin.Miter;
			}
			else if (HasStyle(PenStyle.PenStyleJoinRound))
			{
				pen.LineJoin = LineJoin.Round;
			}
			// The image is not marked as owning this pen, exactly as in the LogPen path.
			img.CurrentPen = pen;
			img.OwnsCurrentPen = false;
		}

		public bool HasStyle(PenStyle flag)
		{
			return (Style & flag) == flag;
		}

		public override string ToString()
		{
			return string.Format(
				"COLOR: {0} STYLE: {1}  WIDTH: {2}  ", Color,
				Style, Width);
		}
	}
	#endregion
}
