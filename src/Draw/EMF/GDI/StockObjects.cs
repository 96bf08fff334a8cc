/*
 * Builds the GDI stock objects once in the static constructor and maps StockObject values to them
 * in GetStockObject. The brushes are solid LogBrush instances in fixed colours, the pens are solid
 * LogPen instances, and the fonts are LogFont instances built from resolved face names, a preset
 * size and a character set. The fields are public, static and writable, so GetStockObject returns
 * whatever each field holds when it is called.
 */
using System.Drawing;
using EVRALIX.Draw.EMF.GDI.BitmapRecords;

namespace EVRALIX.Draw.EMF.GDI
{
	internal class StockObjects
	{
		/// <summary>
		/// Every lookup of the same stock object through its field returns this same instance.
		/// </summary>
		public static GDIObject WhiteBrush;

		public static GDIObject LightGrayBrush;

		public static GDIObject GrayBrush;

		public static GDIObject DarkGrayBrush;

		public static GDIObject BlackBrush;

		public static GDIObject NullBrush;

		public static GDIObject WhitePen;

		public static GDIObject BlackPen;

		public static GDIObject NullPen;

		public static GDIObject OemFixedFont;

		public static GDIObject AnsiFixedFont;

		public static GDIObject AnsiVarFont;

		public static GDIObject SystemFont;

		public static GDIObject DeviceDefaultFont;

		public static GDIObject DefaultPalette;

		public static GDIObject SystemFixedFont;

		public static GDIObject DefaultGuiFont;

		public static GDIObject DcBrush;

		public static GDIObject DcPen;

		/// <summary>
		/// Returns null for any value not listed. DEVICE_DEFAULT_FONT is the one case that builds a
		/// new LogFont on each call instead of returning its field, so the DeviceDefaultFont field
		/// is never what this method returns.
		/// </summary>
		public static GDIObject GetStockObject(StockObject a)
		{
			switch (a)
			{
			case StockObject.WHITE_BRUSH:
				return WhiteBrush;
			case StockObject.LTGRAY_BRUSH:
				return LightGrayBrush;
			case StockObject.GRAY_BRUSH:
				return GrayBrush;
			case StockObject.DKGRAY_BRUSH:
				return DarkGrayBrush;
			case StockObject.BLACK_BRUSH:
				return BlackBrush;
			case StockObject.NULL_BRUSH:
				return NullBrush;
			case StockObject.WHITE_PEN:
				return WhitePen;
			case StockObject.BLACK_PEN:
				return BlackPen;
			case StockObject.NULL_PEN:
				return NullPen;
			case StockObject.OEM_FIXED_FONT:
				return OemFixedFont;
			case StockObject.ANSI_FIXED_FONT:
				return AnsiFixedFont;
			case StockObject.ANSI_VAR_FONT:
				return AnsiVarFont;
			case StockObject.SYSTEM_FONT:
				return SystemFont;
			case StockObject.DEVICE_DEFAULT_FONT:
				// Each call creates a fresh object, so two calls give two distinct instances.
				return new LogFont(StringResolver.GetString(23892), ResourceArrays.GetInt32Element(80), (FontCharSet)(byte)ResourceArrays.GetInt32Element(1));
			case StockObject.DEFAULT_PALETTE:
				return DefaultPalette;
			case StockObject.SYSTEM_FIXED_FONT:
				return SystemFixedFont;
			case StockObject.DEFAULT_GUI_FONT:
				return DefaultGuiFont;
			case StockObject.DC_BRUSH:
				return DcBrush;
			case StockObject.DC_PEN:
				return DcPen;
			default:
				return null;
			}
		}

		/// <summary>
		/// Runs once before the class is first used and assigns every field.
		/// </summary>
		static StockObjects()
		{
			WhiteBrush = new LogBrush(BrushStyle.BS_SOLID, Color.White, (EMRHatchStyle)ResourceArrays.GetInt32Element(49));
			LightGrayBrush = new LogBrush(BrushStyle.BS_SOLID, Color.LightGray, (EMRHatchStyle)ResourceArrays.GetInt32Element(49));
			GrayBrush = new LogBrush(BrushStyle.BS_SOLID, Color.Gray, (EMRHatchStyle)ResourceArrays.GetInt32Element(49));
			DarkGrayBrush = new LogBrush(BrushStyle.BS_SOLID, Color.DarkGray, (EMRHatchStyle)ResourceArrays.GetInt32Element(49));
			BlackBrush = new LogBrush(BrushStyle.BS_SOLID, Color.Black, (EMRHatchStyle)ResourceArrays.GetInt32Element(49));
			// NullBrush is still a solid brush, filled with the fully transparent
			// Color.Transparent.
			NullBrush = new LogBrush(BrushStyle.BS_SOLID, Color.Transparent, (EMRHatchStyle)ResourceArrays.GetInt32Element(49));
			// All three stock pens use the same preset width and differ only in colour.
			WhitePen = new LogPen(PenStyle.PS_SOLID, ResourceArrays.GetInt32Element(0), Color.White);
			BlackPen = new LogPen(PenStyle.PS_SOLID, ResourceArrays.GetInt32Element(0), Color.Black);
			// NullPen is likewise a solid pen in Color.Transparent.
			NullPen = new LogPen(PenStyle.PS_SOLID, ResourceArrays.GetInt32Element(0), Color.Transparent);
			// This font shares its face name with the ANSI fixed and system fixed fonts, but it
			// passes a different character set value.
			OemFixedFont = new LogFont(StringResolver.GetString(23186), ResourceArrays.GetInt32Element(80), (FontCharSet)(byte)ResourceArrays.GetInt32Element(225));
			AnsiFixedFont = new LogFont(StringResolver.GetString(23186), ResourceArrays.GetInt32Element(80), (FontCharSet)(byte)ResourceArrays.GetInt32Element(1));
			AnsiVarFont = new LogFont(StringResolver.GetString(23086), ResourceArrays.GetInt32Element(80), (FontCharSet)(byte)ResourceArrays.GetInt32Element(1));
			SystemFont = new LogFont(StringResolver.GetString(23218), ResourceArrays.GetInt32Element(80), (FontCharSet)(byte)ResourceArrays.GetInt32Element(1));
			DeviceDefaultFont = new LogFont(StringResolver.GetString(23086), ResourceArrays.GetInt32Element(80), (FontCharSet)(byte)ResourceArrays.GetInt32Element(1));
			// No palette object is built, so a DEFAULT_PALETTE lookup returns null, the same as an
			// unknown value.
			DefaultPalette = null;
			SystemFixedFont = new LogFont(StringResolver.GetString(23186), ResourceArrays.GetInt32Element(80), (FontCharSet)(byte)ResourceArrays.GetInt32Element(1));
			DefaultGuiFont = new LogFont(StringResolver.GetString(23086), ResourceArrays.GetInt32Element(80), (FontCharSet)(byte)ResourceArrays.GetInt32Element(1));
			// DcBrush and DcPen start out white and black, as instances separate from WhiteBrush
			// and BlackPen.
			DcBrush = new LogBrush(BrushStyle.BS_SOLID, Color.White, (EMRHatchStyle)ResourceArrays.GetInt32Element(49));
			DcPen = new LogPen(PenStyle.PS_SOLID, ResourceArrays.GetInt32Element(0), Color.Black);
		}
	}
}
