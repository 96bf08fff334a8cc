namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// Types of user rights.
	/// </summary>
	public enum RightsType
	{
		/// <summary>
		/// Unknown rights type.
		/// </summary>
		Unknown,

		/// <summary>
		/// Project rights.
		/// </summary>
		Project,

		/// <summary>
		/// Menu rights.
		/// </summary>
		Menu,

		/// <summary>
		/// Toolbar rights.
		/// </summary>
		Toolbar,

		/// <summary>
		/// View rights.
		/// </summary>
		View,

		/// <summary>
		/// Panel rights.
		/// </summary>
		Panel,

		/// <summary>
		/// Database rights.
		/// </summary>
		Database,
	}
}
