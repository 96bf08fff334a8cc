using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVRALIX.Utility
{
	/// <summary>
	/// The screen's scale against the 96 DPI that layouts are drawn for (1.0 at 96 DPI), under the
	/// names the callers use.
	/// </summary>
	public static class DpiHelper
	{
		public static void GetScale(out float scaleX, out float scaleY)
		{
			using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				scaleX = graphics.DpiX / 96f;
				scaleY = graphics.DpiY / 96f;
			}
		}

		public static void GetDpi(Control control, DpiType type, ref float scaleX, ref float scaleY) => GetScale(out scaleX, out scaleY);
	}

	public static class DpiConversion
	{
		public static void GetDpi(Point location, DpiType type, ref float scaleX, ref float scaleY) => DpiHelper.GetScale(out scaleX, out scaleY);
	}

	public static class DpiScreenInformation
	{
		public static void CalculateDpi(Point location, DpiType type, out float scaleX, out float scaleY) => DpiHelper.GetScale(out scaleX, out scaleY);
	}

	public static class GraphicsUtilities
	{
		public static void GetGraphicsDPI(Point location, DpiType type, out float scaleX, out float scaleY) => DpiHelper.GetScale(out scaleX, out scaleY);
	}

	public static class PointDpiExtensions
	{
		public static void GetFactoredScaleValues(this Point location, DpiType type, out float scaleX, out float scaleY) => DpiHelper.GetScale(out scaleX, out scaleY);
	}

	public static class DpiWindowInfo
	{
		/// <summary>The scale, and a spacing of the given pixels at 96 DPI scaled to the screen.</summary>
		public static void CalculateDpiScale(Control control, out float scaleX, out float scaleY, int spacing, out int horizontal, out int vertical)
		{
			DpiHelper.GetScale(out scaleX, out scaleY);
			horizontal = (int)Math.Round(spacing * scaleX);
			vertical = (int)Math.Round(spacing * scaleY);
		}
	}

	public static class ControlDpiExtensions
	{
		public static void CalculateScaledHeight(this Control control, ref float scaleX, ref float scaleY, int spacing, ref int horizontal, ref int vertical) =>
			DpiWindowInfo.CalculateDpiScale(control, out scaleX, out scaleY, spacing, out horizontal, out vertical);
	}
}
