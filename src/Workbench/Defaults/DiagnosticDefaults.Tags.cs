namespace EVRALIX.Workbench.Defaults
{
	// XML tag names DiagnosticDefaults reads and writes; the child names match what each child writes.
	public partial class DiagnosticDefaults
	{
		internal const string NAME = "DiagnosticDefaults";
		internal const string STEPNAMES = "DefaultStepNames";
		internal const string TESTDESCRIPTIONS = "DefaultTestDescriptions";
		internal const string FAULTGROUPDESCRIPTIONS = MlTags.DiagnosticDefaults;
		internal const string ELEMENT_DefaultLayout = "DefaultLayout";
		internal const string ELEMENT_FaultCodeAttribute = "FaultCodeAttribute";
		internal const string ATTRIBUTE_DisplaySuspectProbabilities = "DisplaySuspectProbabilities";
		internal const string ELEMENT_TestStepName = "TestStepName";
		internal const string ELEMENT_FaultGroupStepName = "FaultGroupStepName";
		internal const string ELEMENT_SingleOutcomeTestTitle = "SingleOutcomeTestTitle";
		internal const string ELEMENT_MultipleOutcomeTestTitle = "MultipleOutcomeTestTitle";
		internal const string ELEMENT_DiagnosticProcedureTitle = "DiagnosticProcedureTitle";
		internal const string ELEMENT_FaultGroupTitle = "FaultGroupTitle";
		internal const string ELEMENT_NoFaultsFoundTitle = "NoFaultsFoundTitle";
		internal const string ELEMENT_DefaultResultsID = "DefaultResultsID";

		/// <summary>Description of the procedure, or an empty string when there is none.</summary>
		internal string GetMaintenanceProcedureDescription(EVRALIX.Project.Maintenance.MaintenanceProcedure procedure) => procedure == null ? string.Empty : procedure.Description;
	}
}
