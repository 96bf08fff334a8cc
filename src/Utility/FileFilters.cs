namespace EVRALIX.Utility
{
	/// <summary>File dialog filters.</summary>
	public static class FileFilters
	{
		public const string OPEN_DESIGN_FILE = "Design Files (*.dsd)|*.dsd|All Files (*.*)|*.*";
	}
}
