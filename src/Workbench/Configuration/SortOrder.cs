using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// Sort order enumeration.
	/// </summary>
	public enum SortOrder : byte
	{
		/// <summary>
		/// Ascending.
		/// </summary>
		[StringValue("Ascending")]
		Ascending = 0,

		/// <summary>
		/// Descending.
		/// </summary>
		[StringValue("Descending")]
		Descending = 1,
	}
}
