namespace EVRALIX.Controls.DiagnosticFlow
{
    /// <summary>
	/// Defines a type for FaultGroupDescription labels.
	/// </summary>
	public enum FaultGroupDescriptionType
    {
		/// <summary>
		/// Members are ordered first to fourth label.
		/// </summary>
		FirstDescription,

		SecondDescription,

		ThirdDescription,

		FourthDescription
    }
}
