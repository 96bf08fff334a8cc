namespace EVRALIX.Workbench.Defaults
{
	// Macro names the step templates use. GetFormatedValue matches the text between '{' and '}',
	// so a template writes each as "{?NAME?}", as the built-in templates in DefaultStepNames do.
	public partial class DiagnosticDefaults
	{
		internal const string MACRO_NAME = "?NAME?";
		internal const string MACRO_DESCRIPTION = "?DESCRIPTION?";
		internal const string MACRO_FIRSTSTEP = "?FIRST-STEP?";
		internal const string MACRO_OUTCOMECOUNT = "?OUTCOME-COUNT?";
		internal const string MACRO_MEASURENAME = "?MEASURE-NAME?";
		internal const string MACRO_MEASUREDESCRIPTION = "?MEASURE-DESCRIPTION?";
		internal const string MACRO_PROCEDURENAME = "?PROCEDURE-NAME?";
		internal const string MACRO_PROCEDUREDESCRIPTION = "?PROCEDURE-DESCRIPTION?";
		internal const string NUMBEROFFAILEDSTEPS = "?NUMBER-OF-FAILED-STEPS?";
		internal const char NUMBEROFFAILEDSTEPSSEPERATOR = '/';
		internal const string SELECTEDDEPTH = "?SELECTED-DEPTH?";
		internal const string TOTALDEPTH = "?TOTAL-DEPTH?";
		// Name shown for a maintenance step that has no fault group.
		internal const string TROUBLESHOOTINGNAME = "Troubleshooting";
		// Step name used where a test is titled without a step.
		internal const string OPTIONALTESTSTEPNAME = "";
	}
}
