using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// View rights option enumeration.
	/// </summary>
	public enum ViewRights : ushort
	{
		/// <summary>
		/// Allow users to undock views.
		/// </summary>
		[DisplayValue("Allow users to undock views.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		AllowUsersToUndockViews = 4001,

		/// <summary>
		/// Allow users to close views.
		/// </summary>
		[DisplayValue("Allow users to close views.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		AllowUsersToCloseViews = 4002,

		/// <summary>
		/// Show alternative views.
		/// </summary>
		[DisplayValue("Show alternative views.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		AllowAlternativeViews = 4003,

		/// <summary>
		/// Allow user to change views.
		/// </summary>
		[DisplayValue("Allow user to change views.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		AllowChangeViews = 4004,

		/// <summary>
		/// Allow user to change default view for view window.
		/// </summary>
		[DisplayValue("Allow user to change default view for view window.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		AllowChangeDefaultView = 4005,

		/// <summary>
		/// Allow user to open view in new window.
		/// </summary>
		[DisplayValue("Allow user to open view in new window.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		AllowOpenViewInNewWindow = 4006,

		/// <summary>
		/// Allow user to change alternative views list type.
		/// </summary>
		[DisplayValue("Allow user to change alternative views list type.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		AllowChangeAlternativeViewListType = 4007,

		/// <summary>
		/// Show tool tips button.
		/// </summary>
		[DisplayValue("Show tool tips button.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ShowToolTipsButton = 4008,

		/// <summary>
		/// Show item search.
		/// </summary>
		[DisplayValue("Show item search.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ShowSearch = 4010,

		/// <summary>
		/// Show full screen button.
		/// </summary>
		[DisplayValue("Show full screen button.")]
		[DefaultBooleanValue(false)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ShowFullScreenButton = 4011,

		/// <summary>
		/// Show zoom in/out buttons.
		/// </summary>
		[DisplayValue("Show zoom in/out buttons.")]
		[DefaultBooleanValue(true)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ShowZoomInOutButtons = 4012,

		/// <summary>
		/// Show zoom to fit width button.
		/// </summary>
		[DisplayValue("Show zoom to fit width button.")]
		[DefaultBooleanValue(true)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ShowFitWidthButton = 4013,

		/// <summary>
		/// Show zoom to fit page button.
		/// </summary>
		[DisplayValue("Show zoom to fit page button.")]
		[DefaultBooleanValue(true)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ShowFitPageButton = 4014,

		/// <summary>
		/// Show zoom menu.
		/// </summary>
		[DisplayValue("Show zoom menu.")]
		[DefaultBooleanValue(true)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ShowZoomMenu = 4015,

		/// <summary>
		/// Show zoom percent textbox.
		/// </summary>
		[DisplayValue("Show zoom percent textbox.")]
		[DefaultBooleanValue(true)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ShowZoomPctTextBox = 4016,

		/// <summary>
		/// Show rotate view button.
		/// </summary>
		[DisplayValue("Show rotate view button.")]
		[DefaultBooleanValue(true)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		ShowRotateViewButtons = 4017,

		/// <summary>
		/// Show gray scale button.
		/// </summary>
		[DisplayValue("Show gray scale button.")]
		[DefaultBooleanValue(true)]
		[DefaultAdminValue(true)]
		[IsWorkbench5(true)]
		[IsWorkbench4(true)]
		SHowGrayScaleButton = 4018,
	}
}
