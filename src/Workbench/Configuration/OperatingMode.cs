using EVRALIX.Collections;
using EVRALIX.Enums;
using EVRALIX.Workbench.Defaults;

namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// Operatiing mode enumeration.
	/// </summary>
	public enum OperatingMode : int
	{
		/// <summary>
		/// Not set.
		/// </summary>
		None = 0,

		/// <summary>
		/// Interactive mode.
		/// </summary>
		Troubleshoot = 1,

		/// <summary>
		/// Guided mode.
		/// </summary>
		EquipmentRepair = 2,

		/// <summary>
		/// Monitor mode.
		/// </summary>
		Monitor = 3,

		/// <summary>
		/// Custom mode.
		/// </summary>
		Custom = 4,
	}
}
