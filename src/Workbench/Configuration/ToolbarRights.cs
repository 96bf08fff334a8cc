using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// Toolbar rights option enumeration.
	/// </summary>
	public enum ToolbarRights : ushort
	{
		/// <summary>
		/// Show view display state button in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show view display state button in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ViewStateButton = 3001,

		/// <summary>
		/// Show guided troubleshooting menu item in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show guided troubleshooting menu item in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(false)]
		[IsWorkbench4(true)]
		GuidedTroubleshootingButton = 3002,

		/// <summary>
		/// Show start monitor button in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show start monitor button in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		StartMonitorButton = 3003,

		/// <summary>
		/// Show monitor control button/menu in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show monitor control button/menu in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(false)]
		[IsWorkbench4(true)]
		MonitorControlButton = 3004,

		/// <summary>
		/// Show open monitor control option in monitor control menu.
		/// </summary>
		[DisplayValue("Show open monitor control option in monitor control menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		OpenMonitorControlMenuOption = 3005,

		/// <summary>
		/// Show open last test results option in monitor control menu.
		/// </summary>
		[DisplayValue("Show open last test results option in monitor control menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		LastTestResultsMenuOption = 3006,

		/// <summary>
		/// Show browse test results option in monitor control menu.
		/// </summary>
		[DisplayValue("Show browse test results option in monitor control menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		MonitorBrowseTestResults = 3007,

		/// <summary>
		/// Show test results button in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show test results button in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		TestResultsButton = 3008,

		/// <summary>
		/// Show panel layout button in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show panel layout button in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		PanelLayoutButton = 3009,

		/// <summary>
		/// Show documents list menu item in reports menu.
		/// </summary>
		[DisplayValue("Show documents list menu item in reports menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		DocumentsListMenuItem = 3010,

		/// <summary>
		/// Show properties menu item in reports menu.
		/// </summary>
		[DisplayValue("Show properties menu item in reports menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		PropertiesMenuItem = 3011,

		/// <summary>
		/// Show action log menu menu item.
		/// </summary>
		[DisplayValue("Show action log menu menu item.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		ActionLogMenuItem = 3012,

		/// <summary>
		/// Show troubleshooting ticket button in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show troubleshooting ticket button in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		TroubleshootingTicketButton = 3013,

		/// <summary>
		/// Show resoultion history menu item in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show resoultion history menu item in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		ResolutionHistoryMenuItem = 3014,

		/// <summary>
		/// Show color legend button in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show color legend button in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ColorLegendButton = 3015,

		/// <summary>
		/// Show diagnostic flow diagram menu item.
		/// </summary>
		[DisplayValue("Show diagnostic flow diagram menu item.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		DiagnosticFlowDiagramMenuItem = 3016,

		/// <summary>
		/// Show isolation sequence for test results menu item.
		/// </summary>
		[DisplayValue("Show isolation sequence for test results menu item.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		IsolationSequenceMenuItem = 3017,

		/// <summary>
		/// Show browse for test results for test results menu item.
		/// </summary>
		[DisplayValue("Show browse for test results for test results menu item.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		TestResultsBrowser = 3018,

		/// <summary>
		/// Show suspect list button in diagnostic toolbar.
		/// </summary>
		[DisplayValue("Show suspect list button in diagnostic toolbar.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		SuspectListButton = 3019,

		/// <summary>
		/// Show suspected connections menu item in suspect list dropdown menu.
		/// </summary>
		[DisplayValue("Show suspected connections menu item in suspect list dropdown menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(false)]
		[IsWorkbench4(true)]
		SuspectedConnectionsMenuItem = 3020,

		/// <summary>
		/// Show user menu option to open test executive simulator.
		/// </summary>
		[DisplayValue("Show user menu option to open test executive simulator.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(false)]
		TestExecutiveSimulator = 3021,	}
}
