using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// Project rights option enumeration.
	/// </summary>
	public enum ProjectRights
	{
		/// <summary>
		/// Startup in default mode when project has only one diagnostic.
		/// </summary>
		[DisplayValue("Startup in default mode when project has only one diagnostic.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(false)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		StartupInDefaultModeWhenOneDiagnostic = 1000,

		/// <summary>
		/// Allow Interative Mode.
		/// </summary>
		[DisplayValue("Allow Interative Mode.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(false)]
		[IsWorkbench4(true)]
		AllowInteractiveMode = 1001,

		/// <summary>
		/// Allow Guided Mode.
		/// </summary>
		[DisplayValue("Allow Guided Mode.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(false)]
		[IsWorkbench4(true)]
		AllowGuidedMode = 1002,

		/// <summary>
		/// Allow Monitor Mode.
		/// </summary>
		[DisplayValue("Allow Monitor Mode.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(false)]
		[IsWorkbench4(true)]
		AllowMonitorMode = 1003,

		/// <summary>
		/// Show "Scan for Projects" option in project menu.
		/// </summary>
		[DisplayValue("Show \"Scan for Projects\" option in project menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		ShowProjectScan = 1004,

		/// <summary>
		/// Show "Scan for Projects and Sessions" option in project menu.
		/// </summary>
		[DisplayValue("Show \"Scan for Projects and Sessions\" option in project menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		ShowProjectSessionScan = 1005,

		/// <summary>
		/// Allow User to edit project database configuration.
		/// </summary>
		[DisplayValue("Allow User to edit project database configuration.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		AllowEditProjectDatabaseConfiguration = 1006,

		/// <summary>
		/// Allow User to edit project TCP/IP connections.
		/// </summary>
		[DisplayValue("Allow User to edit project TCP/IP connections.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		AllowEditConnections = 1007,
	}
}
