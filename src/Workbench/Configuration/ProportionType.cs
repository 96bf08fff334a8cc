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
		TopLeft,

		MiddleLeft,

		BottomLeft,

		TopRight,

		MiddleRight,

		BottomRight,

		LeftPanels,

		Views,

		RightPanels
	}
}
