using System.Windows.Forms;

namespace EVRALIX.Common
{
	/// <summary>The colour schemes a control can be drawn in.</summary>
	public enum VisualStyle
	{
		Default, Defaultstyle, Professional, Gray, Metro, OfficeXP, Office2007Black, Office2007Blue, Office2007Silver,
		Office2010Black, Office2010Blue, Office2010Silver, Workbench, WorkbenchDark, DesignViewer, BorderOuter,
		TitleBarGradient, Deepblackbold, Deepblacktube, Deepblacktubebold, Whitebold, Whitetube, Whitetubebold
	}

	public static class VisualStyleExtensions
	{
		/// <summary>A theming call: forms keep the WinForms look here.</summary>
		public static void SetVisualStyle(this Form form, VisualStyle style)
		{
		}
	}
}
