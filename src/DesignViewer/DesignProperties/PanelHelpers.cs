using System;
using System.Drawing;
using EVRALIX.Common;
using EVRALIX.Project.Design;

namespace DesignViewer.DesignProperties
{
	/// <summary>The fill colour the Workbench styles give the properties panels.</summary>
	public class ColorDetails
	{
		public Color FormControlFillColor2 { get; private set; }

		public static ColorDetails Create()
		{
			ColorDetails details = new ColorDetails();
			details.Refresh();
			return details;
		}

		public void Refresh()
		{
			FormControlFillColor2 = EVRALIX.Controls.Appearance.GetColor(VisualStyle.Workbench);
		}
	}

	/// <summary>Bar back colours of the Office 2007 styles.</summary>
	public static class Office2007Colors
	{
		public static Color GetBarBackColor(VisualStyle style)
		{
			return style == VisualStyle.Office2007Black ? Color.FromArgb(83, 83, 83)
				: style == VisualStyle.Office2007Silver ? Color.FromArgb(208, 212, 221) : Color.FromArgb(191, 219, 255);
		}
	}

	/// <summary>Bar back colours of the Office 2010 styles.</summary>
	public static class Office2010Colors
	{
		public static Color GetBarBackColor(VisualStyle style)
		{
			return style == VisualStyle.Office2010Black ? Color.FromArgb(113, 113, 113)
				: style == VisualStyle.Office2010Silver ? Color.FromArgb(233, 236, 239) : Color.FromArgb(207, 221, 238);
		}
	}

	/// <summary>Font size steps of the title bars' font buttons.</summary>
	public static class DataFormatting
	{
		public static float IncreaseFontSize(float size) => size + 1f;

		public static float DecreaseFontSize(float size) => Math.Max(1f, size - 1f);
	}

	public static class Utils
	{
		public static void ReportException(Exception ex) => EVRALIX.ExceptionLogger.Log(ex);
	}

	/// <summary>Column headers of the ports grid.</summary>
	internal static class Strings
	{
		public const string Port = "Port";
		public const string Flow = "Flow";
		public const string Net = "Net";
		public const string IO_Details = "Details";
		public const string Invalid_Selection = "Invalid Selection";
	}

	internal static class BasicComponent
	{
		public const string ItemFunctionName = "Function";
	}

	internal static class AxwFormComponents
	{
		internal static class evralixMisc
		{
			public const string sFontNameRegular = "Tahoma";
		}
	}

	/// <summary>The selection colour (white text on it), as the project's DefaultColors give it.</summary>
	internal static class ColorScheme
	{
		public static Color EVRALIXTopNavBlueDark => EVRALIX.Draw.DefaultColors.SelectionBackgroundColor;
	}

	internal static class ApplicationColors
	{
		public static readonly Color LightPink = Color.LightPink;
	}

	internal static class ObjectPropertyFlagDescriptionPanel
	{
		/// <summary>Object types whose objects carry a Context (I/O flags and items).</summary>
		public static bool AllowContext(ObjectType type) => type == ObjectType.State || type == ObjectType.Item;
	}

	internal static class StringExtensions
	{
		public static string ToSafeString(this string value) => value ?? string.Empty;
	}
}

namespace EVRALIX.Project
{
	public static class MainPanelForm
	{
		/// <summary>Title bars are one point larger than the body text (as TitleBar.GetTitleFontSize).</summary>
		public const float textSizeAdjust = 1f;
	}
}
