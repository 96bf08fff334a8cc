using EVRALIX.Enums;

namespace EVRALIX.Workbench
{
	namespace Defaults
	{
		/// <summary>
		/// Guided troubleshooting layout style type enumeration.
		/// </summary>
		public enum GuidedTroubleshootingLayoutStyle
		{
			/// <summary>
			/// Classic workbench.
			/// </summary>
			[StringValue("ClassicWorkbench")]
			[DisplayValue("Classic Workbench")]
			ClassicWorkbench,


			/// <summary>
			/// Simple vertical (future use).
			/// </summary>
			[StringValue("SimpleVertical")]
			[DisplayValue("Simple Vertical")]
			SimpleVertical
		}
	}
}
