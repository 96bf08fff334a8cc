/*
 * Diagnostic action with no settings of its own that reports the CompleteSuspectSet type.
 */
namespace EVRALIX.Project.Tests.DiagnosticActions
{
	class ReplaceSuspectSet : DiagnosticAction
	{

		public override DiagnosticActionType type { get { return DiagnosticActionType.CompleteSuspectSet; } }

		public ReplaceSuspectSet()
			: base()
		{
		}

	}
}
