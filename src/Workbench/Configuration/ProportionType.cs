namespace EVRALIX.Workbench.Configuration
{
	/// <summary>
	/// Defines how item size is calculated relative to other items in layout control.
	/// </summary>
	public enum ProportionType
	{
		/// <summary>
		/// Values run implicitly from 0 to 8; reordering members changes them.
		/// </summary>
		Level0,

		Level1,

		Level2,

		Level3,

		Level4,

		Level5,

		Level6,

		Level7,

		Level8
	}
}
