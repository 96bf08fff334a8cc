/*
 * Carries the diagnosis, troubleshooting procedure and step of a selected diagnostic step as event
 * data. The constructor stores all three, and the properties expose them read-only.
 */
using System;

using EVRALIX.Project.Diagnostics;

namespace DesignViewer.Diagnostics
{
   
    /// <summary>
    /// Event Args Container for a selected diagnostic step
    /// </summary>
    public class DiagnosticStepSelectedArgs : EventArgs
    {
        private ITroubleshootingProcedure _procedure;

        public ITroubleshootingProcedure Procedure
        {
            get { return _procedure; }
        }

        private AbstractStep _step;
        public AbstractStep Step
        {
            get { return _step; }
        }

        private AbstractDiagnosis _diagnosis;

        public AbstractDiagnosis Diagnosis
        {
            get { return _diagnosis; }
        }
        /// <summary>
        /// Arguments are stored as given, with no null checks, so any property may return null.
        /// </summary>
        public DiagnosticStepSelectedArgs(AbstractDiagnosis diagnosis, ITroubleshootingProcedure procedure, AbstractStep step)
        {
            _diagnosis = diagnosis;
            _procedure = procedure;
            _step = step;
        }
    }
}
