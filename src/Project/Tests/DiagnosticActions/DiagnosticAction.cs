using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.DiagnosticActions
    {
    /// <summary>
    /// Things a test procedure can do in addition to passing or failing.
    /// </summary>
    public abstract class DiagnosticAction
        {
        /// <summary>
        /// Lets callers tell the kind of action apart without type checks.
        /// </summary>
        public abstract DiagnosticActionType type { get; }
        }

    /// <summary>
    /// Adjusts the priors of the parts based on the outcome of the test
    /// </summary>
    internal class AdjustProbabilites : DiagnosticAction
        {
        public override DiagnosticActionType type { get { return DiagnosticActionType.AdjsutProbabilities; } }

        public override string ToString()
            {
            // This text is what a user sees when the action is listed.
            return "Adjust module priors as if the test were conducted on a good unit";
            }
        }

    /// <summary>
    /// When no special action is needed - used for the simulation of automatic tests
    /// </summary>
    internal class DoNothing : DiagnosticAction
        {
        /// <summary>
        /// The action that the DoNothing type maps to.
        /// </summary>
        public override DiagnosticActionType type { get { return DiagnosticActionType.DoNothing; } }

        public DoNothing()
            {
            }

        public override string ToString()
            {
            return "none";
            }
        }
    }
