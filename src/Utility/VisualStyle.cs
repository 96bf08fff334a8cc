using System.Windows.Forms;

namespace EVRALIX.Common
{
	public static class VisualStyleExtensions
	{
		/// <summary>A theming call: forms keep the WinForms look here.</summary>
		public static void SetVisualStyle(this Form form, VisualStyle style)
		{
		}
	}
}
