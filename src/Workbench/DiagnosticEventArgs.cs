using System;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Events
{
    public class DiagnosticModeChangedArgs : EventArgs
    {
        public DiagnosticModeChangedArgs(DiagnosticMode mode) { Mode = mode; }
        public DiagnosticMode Mode { get; }
    }

    public class CurrentStepChangedArgs : EventArgs
    {
        public CurrentStepChangedArgs(AbstractStep step) { Step = step; }
        public AbstractStep Step { get; }
    }
}
