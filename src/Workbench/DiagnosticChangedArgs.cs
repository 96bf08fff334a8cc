using System;

namespace EVRALIX.Workbench
{
    /// <summary>
    /// EventArgs passed to event handlers for DiagnosticChangedEvent
    /// </summary>
    internal class DiagnosticChangedArgs : EventArgs
    {
        /// <summary>
        /// Strategy whose change caused the event; set only once, in the constructor.
        /// </summary>
        public WorkbenchDiagnostic Diagnostic { get; private set; }

        public DiagnosticChangedArgs(WorkbenchDiagnostic a)
        {
            Diagnostic = a;
        }
    }
}
