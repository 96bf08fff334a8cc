using DNV.Numerics.NonlinearEquations;
using EVRALIX.Assemblies;
using EVRALIX.FailureTree;
using EVRALIX.FaultTree;
using EVRALIX.FaultTree.Base;
using EVRALIX.Project.Base;
using EVRALIX.Project.Graphs;
using EVRALIX.Project.RunningActions;

namespace EVRALIX.Project.Diagnostics
{
    /// <summary>
    /// Holds only a mutable step ID with no behaviour of its own.
    /// </summary>
    internal class EquivalentRootFailureStepID
    {
        public int ID
        {
            get;
            set;
        }
    }
}
