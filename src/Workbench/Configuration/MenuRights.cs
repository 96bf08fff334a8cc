using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// Menu rights option enumeration.
	/// </summary>
	public enum MenuRights : ushort
	{
		/// <summary>
		/// Show main menu.
		/// </summary>
		[DisplayValue("Show main menu.")]
		[DefaultBooleanValue(true)]
		[DefaultAdminValue(true)]
		ShowMainMenu = 2000,

		/// <summary>
		/// Show user menu option to turn main menu on/off. 
		/// </summary>
		[DisplayValue("Show user menu option to turn main menu on/off.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserToggleMainMenu = 2001,

		/// <summary>
		/// Show main menu as right click menu.
		/// </summary>
		[DisplayValue("Show main menu as right click menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		MainMenuAsContextMenu = 2002,

		/// <summary>
		/// Show standard toolbar.
		/// </summary>
		[DisplayValue("Show standard toolbar")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		ShowStandardToolbar = 2003,

		/// <summary>
		/// Show user menu option to turn standard toolbar on/off.
		/// </summary>
		[DisplayValue("Show user menu option to turn standard toolbar on/off")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserToggleStandardToolbar = 2004,

		/// <summary>
		/// Show user menu option to open documents lists.
		/// </summary>
		[DisplayValue("Show user menu option to open documents lists.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserOpenDocumentsList = 2005,

		/// <summary>
		/// Show user menu option to open/close guided troubleshooting.
		/// </summary>
		[DisplayValue("Show user menu option to open/close guided troubleshooting.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserToggleGuidedTroubleshooting = 2006,

		/// <summary>
		/// Show user menu option to open/close isolation sequence.
		/// </summary>
		[DisplayValue("Show user menu option to open/close isolation sequence.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserToggleIsolationSequence = 2007,

		/// <summary>
		/// Show user menu option to open/close suspect list.
		/// </summary>
		[DisplayValue("Show user menu option to open/close suspect list.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserToggleSuspectList = 2008,

		/// <summary>
		/// Show user menu option to open/close manual test entry dialog.
		/// </summary>
		[DisplayValue("Show user menu option to open/close manual test entry dialog.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserToggleManualTestEntry = 2009,

		/// <summary>
		/// Show user menu option to open/close properties panel.
		/// </summary>
		[DisplayValue("Show user menu option to open/close properties panel.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserTogglePropertiesPanel = 2010,

		/// <summary>
		/// Show user menu option to open/close diagnostic flow diagram.
		/// </summary>
		[DisplayValue("Show user menu option to open/close diagnostic flow diagram.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserToggleDiagnosticFlowDiagram = 2011,

		/// <summary>
		/// Show tools menu.
		/// </summary>
		[DisplayValue("Show tools menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		ShowToolsMenu = 2012,

		/// <summary>
		/// Show user menu option to open test executive simulator.
		/// </summary>
		[DisplayValue("Show user menu option to open test executive simulator.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserOpenTestExecutiveSimulator = 2013,

		/// <summary>
		/// Show user menu option to open EVRALIX Workbench options.
		/// </summary>
		[DisplayValue("Show user menu option to open EVRALIX Workbench options.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserOpenWorkbenchOptions = 2014,

		/// <summary>
		/// Show reports menu.
		/// </summary>
		[DisplayValue("Show reports menu.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		ShowReportsMenu = 2015,

		/// <summary>
		/// Show user menu option to open session report.
		/// </summary>
		[DisplayValue("Show user menu option to open session report.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserOpenSessionReport = 2016,

		/// <summary>
		/// Show user menu option to save session.
		/// </summary>
		[DisplayValue("Show user menu option to save session.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserSaveSession = 2017,

		/// <summary>
		/// Show user menu option to load session.
		/// </summary>
		[DisplayValue("Show user menu option to load session.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserLoadSession = 2018,

		/// <summary>
		/// Show user menu option to set view state to diagnostic view.
		/// </summary>
		[DisplayValue("Show user menu option to set view state to diagnostic view.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserSetDiagnosticView = 2019,

		/// <summary>
		/// Show user menu option to set view state to test coverage view.
		/// </summary>
		[DisplayValue("Show user menu option to set view state to test coverage view.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserSetTestCoverageView = 2020,

		/// <summary>
		/// Show user menu option to set view state to original design view.
		/// </summary>
		[DisplayValue("Show user menu option to set view state to original design view.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserSetOriginalDesignView = 2021,

		/// <summary>
		/// Show user menu option to open/close suspected connections list.
		/// </summary>
		[DisplayValue("Show user menu option to open/close suspected connections list.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		UserToggleSuspectedConnectionsList = 2022,
	}
}
