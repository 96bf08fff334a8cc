
/*
 * Holds a single settable integer ID and has no other behavior.
 */
namespace EVRALIX.Project.Diagnostics
{
    internal class EquivalentRootFailureStepID
    {
        public int ID
        {
            get;
            set;
        }
    }
}
