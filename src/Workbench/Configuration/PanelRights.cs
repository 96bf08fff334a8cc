using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// Panel rights option enumeration.
	/// </summary>
	public enum PanelRights : ushort
	{
		/// <summary>
		/// Allow users to undock panels.
		/// </summary>
		[DisplayValue("Allow users to undock panels.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		AllowUndockPanels = 5001,

		/// <summary>
		/// Allow users to close panels.
		/// </summary>
		[DisplayValue("Allow users to close panels.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		AllowClosePanels = 5002,
	}
}
