namespace EVRALIX.Controls.DiagnosticFlow
{
    /// <summary>
	/// Defines a type for FaultGroupDescription labels.
	/// </summary>
	public enum FaultGroupDescriptionType
    {
		None,
		Expanded,
		List,
		Count,
		Size,
		Blank,
		Description,
		TestName,
		TestName_Outcome,
		TestName_Oucome_OutcomeDescription,
		RepairItemName,
		RepairAction,
		RepairOrReplaceAction,
		FaultAction
    }
}
