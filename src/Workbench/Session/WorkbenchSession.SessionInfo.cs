using System;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;
using EVRALIX.Workbench.Configuration;
using EVRALIX.Workbench.Customer;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Session
{
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, Serialization.IDSISerializer, IDisposable
    {
        public event EventHandler SelectedDiagnosisChangedEvent
        {
            add { SelectedDiagnosisChanged += value; }
            remove { SelectedDiagnosisChanged -= value; }
        }

        private void OnSelectedDiagnosisChanged(EventArgs e)
        {
            SelectedDiagnosisChanged?.Invoke(this, e);
        }

        public event SetTestResultMessageEventHandler SetTestResultMessageEvent
        {
            add { SetTestResultMessage += value; }
            remove { SetTestResultMessage -= value; }
        }

        public void OnSetTestResultMessage(SetTestResultMessageEventArgs e)
        {
            SetTestResultMessage?.Invoke(this, e);
        }

        public event SendTroubleshootingCommandMessageEventHandler SendTroubleshootingCommandEvent
        {
            add { SendTroubleshootingCommand += value; }
            remove { SendTroubleshootingCommand -= value; }
        }

        private void OnSendTroubleshootingCommand(SendTroubleshootingCommandArgs e)
        {
            SendTroubleshootingCommand?.Invoke(this, e);
        }

        public Guid WorkbenchGuid { get; set; }
        public string DiagnosticName { get; set; }

        /// <summary>
        /// The Customer that is running the diagnostics
        /// </summary>
        public CustomerInfo Customer { get; set; }

        /// <summary>
        /// The Unit Under Test
        /// </summary>
        public SystemInfo UUT { get; set; }

        /// <summary>
        /// The Technician who is actually performing the diagnostics
        /// </summary>
        public Technician Technician { get; set; }

        /// <summary>
        /// Determines whether the User/Technician can advance to the next diagnosis in the procedure
        /// </summary>
        public int DiagnosticStrategy
        {
            get { return _diagnosticStrategy; }
            set { _diagnosticStrategy = value; }
        }

        /// <summary>
        /// Specifies a particular diagnostic procedure to use. Default value is zero (0) for Detection
        /// </summary>
        public int DiagnosticProcedure { get; set; }

        /// <summary>
        /// Collection of TestResult collections, organised per procedure (e.g. Detection, etc)
        /// </summary>
        public TestResultsCollection CollectedTestResults
        {
            get { return collectedTestResults; }
        }

        /// <summary>
        /// The session start time as set.
        /// </summary>
        public DateTime SessionStarted { get; set; }

        /// <summary>
        /// A 'memento' to the text encoding of the file system, should we ever need it
        /// </summary>
        public string TextEncoding { get; set; }
        public string RootPath { get; set; }
        public string Filename { get; set; }

        public SuspectViewCollection SuspectViews { get; private set; }
        public string UserName
        {
            get
            {
                if (Technician != null)
                {
                    // The name is shown last name first. Without a technician the name is empty,
                    // never null.
                    return Technician.NameDetails.FullNameLastFirst;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The <see cref="WorkbenchConfiguration"/> instance that contains the settings &amp; settings for this WorkbenchSession
        /// </summary>
        public WorkbenchConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                // Assigning the same instance returns early, so the handler is never attached
                // twice.
                if (_configuration == value)
                {
                    return;
                }

                if (_configuration != null)
                {
                    // The handler is detached from the old configuration before the swap, so that
                    // configuration's rights changes no longer reach this session.
                    _configuration.CurrentAppliedRightsChanged -= _configuration_CurrentAppliedRightsChanged;
                }

                _configuration = value;

                if (_configuration != null)
                {
                    _configuration.CurrentAppliedRightsChanged += _configuration_CurrentAppliedRightsChanged;
                }
            }
        }

        private void _configuration_CurrentAppliedRightsChanged(object sender, EventArgs e)
        {
            OnCurrentAppliedRightsChanged(sender, e);
        }

        /// <summary>
        /// Used only when several independent groups are open. The group whose current detection
        /// test scores highest becomes CurrentMainDiagnosis. Root cause failure groups keep their
        /// current main diagnosis.
        /// </summary>
        private void SelectSeperateGroupProcedure()
        {
            // This does not apply to Root Cause Failure Groups, i.e. Multiple Failure / Root Cause Failure, only Independent Groups
            if (!IsMultipleDiagnosis || CurrentMainDiagnosis == null || CurrentMainDiagnosis.Procedure.Level == ProcedureLevel.RootCauseFailure)
            {
                return;
            }

            DiagnosticStep firstDetectionTest = null;
            double result = 0d;
            DiagnosticProcedureDiagnosis currentMainGroup = null;
            // The compiled results are read once, so every group is scored against the same set.
            TestResults collectedResults = CollectedTestResults.CompiledResults;
            foreach (DiagnosticProcedureDiagnosis dpd in PrimaryDiagnoses)
            {
                if (dpd.CurrentStep == null)
                {
                    continue;
                }

                // A non-STU group still sitting on its procedure's first step takes no part in the
                // choice.
                if (dpd.DiagnosticProcedure.DetectionApproach == DetectionApproach.STU || dpd.CurrentStep != dpd.DiagnosticProcedure.FirstStep)
                {
                    // track the current group's first detection test
                    if (currentMainGroup == null || firstDetectionTest == null)
                    {
                        currentMainGroup = dpd;
                        firstDetectionTest = dpd.CurrentStep as DiagnosticStep;
                        // The first eligible group seeds the best score through the ref argument.
                        // Later groups must score strictly higher to replace it.
                        firstDetectionTest?.AccumulateFailProbability(collectedResults, Design, ref result);
                        continue;
                    }

                    // An RTU test cannot hold a composite fault score. The first group whose
                    // current step is not RTU takes over, and its score is added to the running
                    // result rather than replacing it.
                    if (firstDetectionTest.Execution.type == ExecutionType.RTU)
                    {
                        // if this is the first detection test then determine if this is where the composite fault is
                        if (dpd.CurrentStep.Execution.type != ExecutionType.RTU)
                        {
                            currentMainGroup = dpd;
                            firstDetectionTest = dpd.CurrentStep as DiagnosticStep;
                            firstDetectionTest?.AccumulateFailProbability(collectedResults, Design, ref result);
                        }
                    }
                    else
                    {
                        DiagnosticStep currentDetectionTest = dpd.CurrentStep as DiagnosticStep;

                        // only look for pass/fail results since this skips over confirmation tests
                        if (currentDetectionTest.Execution.type == 0 || currentDetectionTest.Execution.type == ExecutionType.LTP)
                        {
                            double currentScore = 0d;
                            currentDetectionTest.AccumulateFailProbability(collectedResults, Design, ref currentScore);

                            // A strict comparison means a tie keeps the earlier group in
                            // PrimaryDiagnoses order.
                            if (currentScore > result)
                            {
                                currentMainGroup = dpd;
                                firstDetectionTest = dpd.CurrentStep as DiagnosticStep;
                                result = currentScore;
                            }
                        }
                    }
                }
            }

            // The choice is not applied when the winning step is RTU. When no group was eligible,
            // the main diagnosis becomes null.
            if (currentMainGroup == null || currentMainGroup.CurrentStep == null || currentMainGroup.CurrentStep.Execution.type != ExecutionType.RTU)
            {
                // CurrentMainDiagnosis is assigned directly here. The result collection itself is
                // never changed by this method.
                CurrentMainDiagnosis = currentMainGroup;
            }
        }

        /// <summary>
        /// Tests the current step and it's next step votes for test results, example Next Pass and Next Fail collections.
        /// </summary>
        public bool IsStepPassed(AbstractStep currentStep, TestResults collectedResults, int currentStepTestId)
        {
            if (currentStep == null)
            {
                return true;
            }

            if (currentStep.IsDetectionTest)
            {
                // A detection test with no result yet counts as not passed, even before the id
                // lookup.
                TestResult tr = collectedResults.GetResultSetForStep(currentStep);
                if (tr == null || tr.Result != Result.Pass)
                {
                    return true;
                }
            }

            // RTU can't have any next pass or next fail steps
            if (currentStep.Execution.type == ExecutionType.RTU)
            {
                return true;
            }

            // Only ever should be vote for the next series of tests
            bool nextStepVote = true;

            // Determine if the current step has any test results
            TestResult result = collectedResults.GetResultSetForID(currentStepTestId);

            // Assume it's a detection test unless it has no specific test results yet
            if (result != null)
            {
                // The PASS and non-PASS branches together cover every result, so a step with a
                // result never reaches the recursion below.
                if (result.Result == Result.Pass)
                {
                    return false;
                }

                if (result.Result != Result.Pass)
                {
                    return true;
                }
            }
            else
            {
                // this step has no test results and therefore must be an auto generated detection test
                if (currentStep.Execution.TestID != currentStepTestId)
                {
                    // No test result has yet been set, therefore return the Next Pass step or Next Fail step 
                    return true;
                }
            }

            // No Result for this test or it was a detection test (and therefore not actually executed)
            if (currentStep.NextPassStep != null)
            {
                // The pass branch is checked first. A true vote there ends the walk without
                // visiting the fail steps.
                nextStepVote = IsStepPassed(currentStep.NextPassStep, collectedResults, currentStepTestId);
            }

            // With no fail steps, the pass-branch vote stands.
            if (nextStepVote || currentStep.NextFailSteps.Count == 0)
            {
                return nextStepVote;
            }

            // The first fail branch that votes true stops the loop. The result is false only if
            // every fail branch votes false.
            foreach (AbstractStep nextStep in currentStep.NextFailSteps)
            {
                nextStepVote = IsStepPassed(nextStep, collectedResults, currentStepTestId);

                if (nextStepVote)
                {
                    break;
                }
            }

            return nextStepVote;
        }

        public event EventHandler CanUndoChangedEvent
        {
            add { CanUndoChanged += value; }
            remove { CanUndoChanged -= value; }
        }

        private void OnCanUndoChanged(EventArgs e)
        {
            CanUndoChanged?.Invoke(this, e);
        }
    }
}
