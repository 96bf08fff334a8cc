using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Project;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Workbench.Session;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Collections;
using EVRALIX.Project.Maintenance;

namespace EVRALIX.Project.Diagnostics
{
    public class DiagnosticProcedureDiagnosis : AbstractDiagnosis
    {
        #region Event Handling

        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Event to report changes in the SelectedDiagnosis property.
        /// </summary>
        public event EventHandler SelectedDiagnosisChangedEvent;

        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Method that raises the SelectedDiagnosisChangedEvent event.
        /// </summary>
        /// <param name="e">
        ///     Event arguments.
        /// </param>
        protected virtual void OnSelectedDiagnosisChanged(EventArgs e)
        {
            if (this.SelectedDiagnosisChangedEvent != null)
            {
                this.SelectedDiagnosisChangedEvent(this, e);
            }
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Event to report when the current step has changed at this level (or any level).
        /// </summary>
        public event EventHandler AnyStepChangedEvent;

        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Method that raises the AnyStepChangedEvent event.
        /// </summary>
        /// <param name="e">
        ///     Event arguments.
        /// </param>
        protected virtual void OnAnyStepChanged(EventArgs e)
        {
            if (this.AnyStepChangedEvent != null)
            {
                this.AnyStepChangedEvent(this, e);
            }
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Releases allocated resources.
        /// </summary>
        /// <param name="disposing">
        ///     Flags whether to dispose of managed objects or not.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first. Handlers are detached only on explicit disposal,
            // not on finalization.
            base.Dispose(disposing);

            if (!disposing)
            {
                return;
            }

            // A snapshot of the invocation list is iterated, because each removal replaces the
            // delegate.
            if (this.SelectedDiagnosisChangedEvent != null)
            {
                // make a copy to iterate over since we'll be removing items
                // which would modify the delegates list
                Delegate[] delegates = this.SelectedDiagnosisChangedEvent.GetInvocationList();

                foreach (EventHandler handler in delegates)
                {
                    this.SelectedDiagnosisChangedEvent -= handler;
                }
            }

            if (this.AnyStepChangedEvent != null)
            {
                // make a copy to iterate over since we'll be removing items
                // which would modify the delegates list
                Delegate[] delegates = this.AnyStepChangedEvent.GetInvocationList();

                foreach (EventHandler handler in delegates)
                {
                    this.AnyStepChangedEvent -= handler;
                }
            }
        }
        #endregion
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Field supporting the IsDetected property.
        /// </summary>
        private bool _isDetected;

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Counter used while filling the suspected failures.
        /// </summary>
        private int mcount;

        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Designates the ITroubleshootingProcedure from which this is a result.
        /// </summary>
        public DiagnosticProcedure DiagnosticProcedure { get; private set; }
        
	    //--------------------------------------------------------------------------------
        /// <summary>
        ///     Property supporting the DynamicProcedure property.
        /// </summary>
        public DynamicProcedure DynamicProcedure { get; private set; }

        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Gets or sets the sequence of steps to take upon entering BITE-D.  This is
        ///     only set when the @see cref="TroubleshootingProcedure" is @see cref="DynamicProcedure"
        /// </summary>
        public List<AbstractStep> DynamicTroubleshootingSequence { get; set; }
        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Gets the ProjectData of which the @see cref="DiagnosticProcedure"
        ///     is a member.
        /// </summary>
        private ProjectData Design
        {
            get
            {
                // Null when the procedure or its strategy is missing, so callers must be able to
                // handle a missing design.
                if (this.DiagnosticProcedure == null ||
                    this.DiagnosticProcedure.ParentStrategy == null)
                {
                    return null;
                }

                return this.DiagnosticProcedure.ParentStrategy.Design;
            }
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Designates the collection of independent diagnoses result IDs for each
        /// independent procedure run.
        /// </summary>
        public IndependentProcedureDiagnosisCollection IndependentDiagnosis
        {
            get;
            private set;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Supports the SelectedDiagnosis property
        /// </summary>
        private IndependentProcedureDiagnosis _selectedDiagnosis;

        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Gets the selected IndependnetProcedureDiagnosis for use in pop-ups
        ///     during diagnostics.
        /// </summary>
        public IndependentProcedureDiagnosis SelectedDiagnosis
        {
            get
            {
                return _selectedDiagnosis;
            }
            set
            {
                // Assigning the same value does nothing and raises no event, so repeated selection
                // does not trigger recalculation.
                if (_selectedDiagnosis == value)
                {
                    return;
                }

                _selectedDiagnosis = value;

                // A new selection with a current step recalculates its item statuses against this
                // level's suspects. With no selection, or a selection without a current step, the
                // plain design colours are restored instead.
                if (_selectedDiagnosis != null && _selectedDiagnosis.CurrentStep != null)
                {
                    _selectedDiagnosis.ItemStatuses.CalculateStepStatuses(_selectedDiagnosis.CurrentStep, this.SuspectedFailures, this.Design);
                }
                else
                {
                    this.ParentSession.ApplyDesignColors();
                }

                // Raised after the statuses or colours are updated, so handlers see the new state.
                OnSelectedDiagnosisChanged(EventArgs.Empty);
            }
        }

        public IndependentProcedureSelection ProcedureSelectionMethod
        { get; set; }

        public bool IsGroupedStatus { get; set; }


        public List<ItemStatuses> CollectItemStatuses()
        {
           return this.IndependentDiagnosis.GetItemStatuses();  
        }
        /// <summary>
        /// Field supporting the ProcedureEntryCodes property.
        /// </summary>

        public FaultCodes ProcedureFaultCodes;

        /// <summary>
        /// Gets or sets the procedure entry codes for diagnosis of this procedure.
        /// </summary>
        public FaultCodes ProcedureEntryCodes
        {
            get
            {
                return this.ProcedureFaultCodes;
            }
            set
            {
                this.ProcedureFaultCodes = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the parent procedure detected a fault
        /// or not.
        /// </summary>
        public bool IsDetected
        {
            get
            {
                return this._isDetected;
            }
            set
            {
                this._isDetected = value;
                // Any change, even to the same value, marks the suspects for recalculation.
                this.CalculationPending = true;
            }
        }

        /// <summary>
        /// Gets whether or not we are at a step in the procedure where "no
        /// faults were found."  In such case we want to stop the simulation.
        /// </summary>
        public bool AtNoFaultsFound
        {
            get
            {
                if (this.DiagnosticProcedure == null)
                {
                    return false;
                }
                else if (this.DiagnosticProcedure.DetectionApproach != DetectionApproach.ReferToInstructions)
                {
                    return false;
                }
                else if (this.CurrentStep == null || this.DiagnosticProcedure.DetectionSteps.Count == 0)
                {
                    return false;
                }

                // without a prior step we are only done when at the end step
                AbstractStep priorStep = this.CurrentStep.PriorStep;
                if (priorStep == null)
                {
                    return this.CurrentStep.Execution.type == ExecutionType.End;
                }

                // Reaching the step through a fail branch means a fault path, not the no-fault
                // exit.
                if (priorStep.NextPassStep != this.CurrentStep)
                {
                    return false;
                }

                // are we at the last step of the detection steps? 
                return (ReferenceEquals(this.CurrentStep.PriorStep,
                    this.DiagnosticProcedure.DetectionSteps[this.DiagnosticProcedure.DetectionSteps.Count - 1]));
            }
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="procedure">
        ///     IInstructionsProcedure for which this belongs.
        /// </param>
        /// <param name="session">
        ///     WorkbenchSession for which this belongs.
        /// </param>
        public DiagnosticProcedureDiagnosis(ITroubleshootingProcedure procedure, WorkbenchSession session)
            : base(procedure, session)
        {
            // Only one of these casts is expected to succeed, depending on the procedure type. The
            // other property stays null.
            this.DiagnosticProcedure = procedure as DiagnosticProcedure;
            this.IsDetected = false;
            this.IsGroupedStatus = false;
            this.IndependentDiagnosis = new IndependentProcedureDiagnosisCollection();
            this.ProcedureEntryCodes = null;
            this.DynamicProcedure = procedure as DynamicProcedure;
            this.DynamicTroubleshootingSequence = DiagnosticStepCollection.CreateDiagnosticStepCollection();
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Fills the suspects and calculates other values based on the test results.
        /// </summary>
        /// <param name="results">
        /// Test results.
        /// </param>
        public override void CalculateCurrentFaults(TestResults results)
        {
            // The counter is reset before the null check, so a call with no results still leaves
            // it at zero.
            this.mcount = 0;

            if (results == null)
            {
                return;
            }

            this.CalculationPending = false;
            this.SuspectedFailures.ClearFaultCodes();

            try
            {
                // With independent procedures, this level's suspects are the union of every
                // sub-procedure's suspects, not only those of the selected one.
                if (this.DiagnosticProcedure.IsIndependentProcedures)
                {
                    // go through all the independent diagnoses, filling suspects and statuses
                    // as we go.
                    IEnumerator<IndependentProcedureDiagnosis> diagnosisEnumerator = this.IndependentDiagnosis.Enumerate();
                    try
                    {
                        while (diagnosisEnumerator.MoveNext())
                        {
                            IndependentProcedureDiagnosis independentDiagnosis = diagnosisEnumerator.Current;
                            independentDiagnosis.CalculateCurrentFaults(results);
                            this.SuspectedFailures.AddFaultCodes(independentDiagnosis.SuspectedFailures);
                        }
                    }
                    finally
                    {
                        if (diagnosisEnumerator != null)
                        {
                            diagnosisEnumerator.Dispose();
                        }
                    }
                }
                else if (this._currentStep != null)
                {
                    // at a detection test the status is only calculated once a fault
                    // has been detected by the detection test.
                    if (this._currentStep.IsDetectionTest == false ||
                        (this.DiagnosticProcedure.DetectionApproach == DetectionApproach.DetectionTest && this.IsDetected))
                    {
                        this.FillSuspectedFailuresFromStep(this._currentStep, results, this.Design, ref this.mcount);
                        // Passing true when exactly one step contributed suspects tells the
                        // pass-value calculation that they come from a single step.
                        this.SuspectedFailures.CalculateSuspectsPassValues(this.mcount == 1);
                    }
                }

                // We should always fill the connection hashes so that the diagram will always work.
                this.SuspectedFailures.UpdstreamConnections.Sort();
                this.SuspectedFailures.DownstreamConnections.Sort();
            }
            catch (Exception ex)
            {
                App.HandleException(ex);
            }

            // Listeners are notified even when the calculation stopped partway through.
            this.OnSuspectsCalculated(EventArgs.Empty);
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Sets the suspects for this procedure and the independent procedures contained therein by
        /// starting at the current step and moving forward as long as the step is a pass
        /// result.
        /// </summary>
        /// <param name="results">
        ///     Test results to use to complete setting the suspects.
        /// </param>
        /// <param name="parentDiagnosis">
        ///     Type IInstructionsProcedureDiagnosis - the immediately preceding diagnosis in the hierarchy.
        /// </param>
        /// <param name="isBackwards">
        ///     Flags whether we are going in reverse (true) or forward (false).
        /// </param>
        /// <returns>
        ///     The parent diagnosis to continue with after applying the results.
        /// </returns>
        public DiagnosticProcedureDiagnosis ApplyDetectionResults(TestResults results, DiagnosticProcedureDiagnosis parentDiagnosis, bool isBackwards)
        {
            bool hasStepChanged = false;

            if (this.DiagnosticProcedure.IsIndependentProcedures)
            {

                // figure out what independent diagnosis we are at.
                IEnumerator stepEnumerator = this.DiagnosticProcedure.DetectionSteps.GetStepEnumerator();
                try
                {
                    while (stepEnumerator.MoveNext())
                    {
                        DiagnosticStep ds = (DiagnosticStep)stepEnumerator.Current;
                        TestExecution testEx = ds.Execution as TestExecution;
                        if (testEx == null || testEx.Test == null)
                        {
                            continue;
                        }

                        // Only a failed test that also raised the initial detection opens or keeps
                        // an independent sub-procedure. Any other outcome drops that
                        // sub-procedure. The collection therefore always mirrors the detection
                        // steps that currently fail.
                        var tr = results.GetTestResult(testEx.Test.ID);
                        if (tr != null && tr.Result == TestResult.Fail && tr.InitialDetection)
                        {
                            // must be in an independent diagnosis
                            parentDiagnosis = this.IndependentDiagnosis.FindOrInsertDiagnosis(ds, this, results, this.ParentSession).EvaluateProcedure(results, parentDiagnosis, isBackwards, ref hasStepChanged);
                        }
                        else
                        {
                            this.IndependentDiagnosis.RemoveForStep(ds);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = stepEnumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                // No sub-procedure is active, so control returns to the caller's level. An
                // independent caller hands back its own parent, and a diagnostic caller is itself
                // the parent. Below top level without a caller, null is returned.
                if (this.IndependentDiagnosis.Count == 0)
                {
                    // if the count is zero, then we have no detection steps (or no steps)
                    // and we should get out of Bite-D and do what we'd do at the parent
                    // diagnosis level.
                    if (this.CallingProcedureDiagnosis is IndependentProcedureDiagnosis)
                    {
                        parentDiagnosis = ((IndependentProcedureDiagnosis)this.CallingProcedureDiagnosis).ParentDiagnosis;
                    }
                    else if (this.CallingProcedureDiagnosis is DiagnosticProcedureDiagnosis)
                    {
                        parentDiagnosis = (DiagnosticProcedureDiagnosis)this.CallingProcedureDiagnosis;
                    }
                    else if (parentDiagnosis.Procedure.Level != DiagnosticProcedureLevel.Top)
                    {
                        parentDiagnosis = null;
                    }
                    this.SelectedDiagnosis = null;
                    this.SetCurrentStep(null, results);
                    hasStepChanged = true;
                }
                else if (parentDiagnosis != this)
                {
                    // we're probably at the top-level diagnosis and have indendent steps
                    // underneath.
                    if (this.SelectedDiagnosis != null)
                    {
                        this.SelectedDiagnosis = null;
                        hasStepChanged = true;
                    }
                }
                else if (this.SelectedDiagnosis == null)
                {
                    //BITE_D no selected procedure
                    this.SelectActiveIndependentDiagnosis(results);
                }
                else if (this.IndependentDiagnosis.ContainsDiagnosis(this.SelectedDiagnosis) == false)
                {
                    // BITE-D and neeed to change the selected procedure
                    this.SelectActiveIndependentDiagnosis(results);
                }
                // The current step at this level always mirrors the selected sub-procedure's step,
                // or is null when none is selected.
                if (this.SelectedDiagnosis != null)
                {
                    this.SetCurrentStep(this._selectedDiagnosis.CurrentStep, results);
                }
                else
                {
                    this.SetCurrentStep(null, results);
                }
            }
            else
            {
                AbstractStep originalStep = this.CurrentStep;
                // loop internally for steps without TestExecution and Response
                this.ApplyResultsAtThisLevel(results);

                if (originalStep != this.CurrentStep)
                {
                    hasStepChanged = true;
                }
            }
            // Listeners are told only when the step actually moved. Messages are reapplied on
            // every call because results may have changed even when the step did not.
            if (hasStepChanged)
            {
                OnAnyStepChanged(EventArgs.Empty);
            }

            ApplyMessages();

            return parentDiagnosis;
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Sets the visibility of the pop-up messages according to the current step.
        /// </summary>
        private void ApplyMessages()
        {
            // because the Diagnosis has 3 different places that messages can
            // be taken from, depending on the current step's execution type.
            // Test = TestDetails
            // diagnosticProcedure = Diagnostics root
            // maintenanceProcedure = fault group
            if (this.ParentSession.Diagnostic.LicenseManager.Allow400Features == false)
            {
                return;
            }
            AbstractStep currStep = CurrentStep;
            // With no current step, all of the session's pop-up messages are shown.
            if (currStep == null)
            {
                ParentSession.Diagnostic.ShowPopupMessages();
                return;
            }

            ExecutionType execType = CurrentStep.Execution.type;
            Test test;
            TestDetails testDetails;
            switch (execType)
            {
                case ExecutionType.Test:
                    test = null;
                    if (CurrentStep != null)
                    {
                        if (CurrentStep.Execution.type == ExecutionType.Test)
                        {
                            test = ((TestExecution)CurrentStep.Execution).Test;
                        }
                    }
                    testDetails = null;
                    if (ParentSession != null)
                    {
                        if (ParentSession.Diagnostic != null)
                        {
                            testDetails = test != null ? test.TestDetails : null;
                        }
                    }
                    // For a test step, only messages listed in that test's details stay visible. A
                    // test with no details hides every message.
                    foreach (var message in ParentSession.Diagnostic.PopupMessages)
                    {
                        if (testDetails != null)
                        {
                            //Diagnostic procedure has hierarchical messaging
                            if (testDetails.Messages.Contains(message.ID))
                            {
                                message.IsVisible = true;
                                continue;
                            }
                        }
                        message.IsVisible = false;
                    }
                    break;
                case ExecutionType.DiagnosticProcedure:
                    ParentSession.Diagnostic.ShowPopupMessages();
                    break;
                case ExecutionType.MaintenanceProcedure:
                    FaultGroup faultGroup = CurrentStep.FaultGroup;
                    // A maintenance step without a fault group leaves visibility as it was.
                    if (faultGroup == null)
                    {
                        return;
                    }
                    Collections.SortedIntList messages;
                    if (faultGroup.UseRepairItemSettings && faultGroup.RepairItemGroup != null)
                    {
                        messages = faultGroup.Messages;
                    }
                    else
                    {

                        messages = faultGroup.Messages;
                    }
                    // Messages are shown only if they are listed in the fault group, and every
                    // other message is hidden. A null list leaves visibility unchanged.
                    if (messages != null)
                    {
                        foreach (var message in ParentSession.Diagnostic.PopupMessages)
                        {
                            if (faultGroup != null)
                            {
                                if (messages.Contains(message.ID))
                                {
                                    message.IsVisible = true;
                                    continue;
                                }
                            }
                            message.IsVisible = false;
                        }
                    }
                    break;
                default:
                    break;
                case ExecutionType.End:
                    break;

            }


        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Sets the suspects for this procedureonly - without any recursion into independent
        /// procedures.
        /// </summary>
        /// <param name="results">
        ///     Test results to use to complete setting the suspects.
        /// </param>
        public void UpdateSuspectedFailures(TestResults results)
        {
            ProjectData design = null;
            this.mcount = 0;

            this.SuspectedFailures.ClearFaultCodes();
            this.ItemStatuses.ClearStatuses();

            // If at a test step, fill the suspects from the failures
            this.FillSuspectedFailuresFromStep(this._currentStep, results, design, ref this.mcount);

            // we need to get the design here because in Case 2 we need
            // the component failures so we can calculate connections and status
            design = this.Design;

            // The step is moved after suspects are filled from the old step. Statuses are then
            // calculated at the new step.
            this.ApplyResultsAtThisLevel(results);

            this.SuspectedFailures.CalculateSuspectsPassValues(this.mcount == 1);
                this.ItemStatuses.CalculateStepStatuses(this.CurrentStep, this.SuspectedFailures, design);

                this.SuspectedFailures.DownstreamConnections.Sort();
                this.SuspectedFailures.UpdstreamConnections.Sort();
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Determines whether a fault was detected and moves the current step along the
        /// diagnostic steps of this procedure according to the test results.
        /// </summary>
        /// <param name="results">
        /// Test results used to move.
        /// </param>
        private void ApplyResultsAtThisLevel(TestResults results)
        {
            Test detectionTest = null;
            TestResult result;
            ProjectData design = this.Design;

            // IsDetected is recalculated on every pass. A missing detection test or a missing
            // result counts as not detected, and only a Fail result sets it.
            if (this.DiagnosticProcedure.DetectionApproach == DetectionApproach.DetectionTest)
            {
                detectionTest = design.Tests.FindTestById(this.DiagnosticProcedure.DetectionTest_ID);
                if (detectionTest != null)
                {
                    result = results.GetTestResult(detectionTest.ID);
                    this.IsDetected = result != null && result.Result == TestResult.Fail;
                }
                else
                {
                    this.IsDetected = false;
                }
            }

            DiagnosticStep step = null;
            if (this.DiagnosticProcedure.DetectionApproach != DetectionApproach.DetectionTest || this.IsDetected)
            {
                // The configured start step is used if it exists. Otherwise the first diagnostic
                // step is used, so a stale StartDiagnosticStep_ID still lets the procedure run.
                step = this.DiagnosticProcedure.DiagnosticSteps.Find(this.DiagnosticProcedure.StartDiagnosticStep_ID) as DiagnosticStep;
                if (step == null && this.DiagnosticProcedure.DiagnosticSteps.Count > 0)
                {
                    step = this.DiagnosticProcedure.DiagnosticSteps[0] as DiagnosticStep;
                }
            }

            // There is no entry step when detection by test has not failed, or when the procedure
            // has no diagnostic steps. Every test is then marked in sequence and the current step
            // is cleared.
            if (step == null)
            {
                design.Tests.ForEach(test => test.InSequence = true);
                this.SetCurrentStep(null, results);
                return;
            }

            // follow the results as long as they lead to further test steps
            while (true)
            {
                DiagnosticStep previousStep = step;
                // A step with no recorded result is where the user must act next, so the walk
                // stops there without moving.
                result = results.GetTestResult(step);
                if (result == null)
                {
                    break;
                }

                if (result.Result == TestResult.Pass)
                {
                    step = step.NextPassStep as DiagnosticStep;
                }
                else if (result.Result == TestResult.Fail)
                {
                    if (step.NextFailSteps.Count == 1)
                    {
                        step = step.NextFailSteps[0] as DiagnosticStep;
                    }
                    else if (step.NextFailSteps.Count > 1)
                    {
                        // With several fail branches, each branch whose IsFailingResult matches
                        // the result replaces the step. If more than one matches, the last one in
                        // the list wins. If none matches, step keeps its value and the
                        // previousStep check below ends the walk.
                        foreach (AbstractStep nextFail in step.NextFailSteps)
                        {
                            if (nextFail.IsFailingResult(result))
                            {
                                step = nextFail.GetDiagnosticStep();
                            }
                        }
                    }
                }
                else
                {
                    break;
                }

                if (step == null || step == previousStep)
                {
                    break;
                }

                // The walk continues only through steps whose outcome comes from results: tests
                // and nested diagnostic procedures. It stops at the first step of any other kind
                // (maintenance, end, and so on), and that step becomes the current step.
                if (step.Execution.type != ExecutionType.Test &&
                    step.Execution.type != ExecutionType.DiagnosticProcedure)
                {
                    break;
                }
            }

            this.SetCurrentStep(step, results);
        }


        //--------------------------------------------------------------------------------
        /// <summary>
        ///     Determines and sets the indepdnet procedure that is currently being executed.
        ///     This is done based on test results and the current node in the
        /// </summary>
        /// <param name="results">
        /// Results used to determine the indpendent procedure result.
        /// </param>
        /// <returns>
        ///     The IndependentProcedureDiagnosis for the independent procedure currently
        ///     being executed, or null if there is none.
        /// </returns>
        public IndependentProcedureDiagnosis SelectActiveIndependentDiagnosis(TestResults results)
        {
            if (this.DiagnosticProcedure.IsIndependentProcedures == false)
            {
                return null;
            }

            //Check if there are IPE procedures
            int numIndpt = this.IndependentDiagnosis.Count;
            if (numIndpt == 0)
            {
                //if no IPE, get out of BITE-D
                this.SelectedDiagnosis = null;
                return null;
            }

            //return previously selected IPE or first if none
            if (numIndpt == 1)
            {
                if (this.SelectedDiagnosis != this.IndependentDiagnosis[0])
                {
                    this.SelectedDiagnosis = this.IndependentDiagnosis[0];
                }
                return this.SelectedDiagnosis;
            }

            // We've got potential independent procedures here.  We need to choose
            // the one whose current step has the highest fail probability.
            IndependentProcedureDiagnosis candidateDiag = null;
            ChildStep candidateStep = null;
            double candidatePriority = 0.0;
            ProjectData design = this.Design;

            IEnumerator<IndependentProcedureDiagnosis> diagnosisEnumerator = this.IndependentDiagnosis.Enumerate();
            try
            {
                while (diagnosisEnumerator.MoveNext())
                {
                    IndependentProcedureDiagnosis diag = diagnosisEnumerator.Current;
                    ChildStep childStep = diag.CurrentStep as ChildStep;
                    if (childStep == null)
                    {
                        continue;   // this should never happen
                    }

                    // The first usable diagnosis is taken as the baseline. Its probability is
                    // accumulated into candidatePriority, which starts at 0.0.
                    if (candidateDiag == null || candidateStep == null)
                    {
                        candidateDiag = diag;
                        candidateStep = childStep;
                        candidateStep.AccumulateFailProbability(results, design, ref candidatePriority);

                        continue;
                    }

                    if (childStep.Execution.type == ExecutionType.End)
                    {
                        continue;
                    }

                    // A candidate that has already reached its end is replaced by the next one,
                    // and that one's probability is added to candidatePriority. The running total
                    // is carried along rather than reset.
                    if (candidateStep.Execution.type == ExecutionType.End)
                    {
                        candidateDiag = diag;
                        candidateStep = childStep;
                        candidateStep.AccumulateFailProbability(results, design, ref candidatePriority);

                        continue;
                    }

                    double priority = 0.0;
                    childStep.AccumulateFailProbability(results, design, ref priority);

                    if (priority > candidatePriority)
                    {
                        candidateDiag = diag;
                        candidateStep = childStep;
                        candidatePriority = priority;
                    }
                }
            }
            finally
            {
                if (diagnosisEnumerator != null)
                {
                    diagnosisEnumerator.Dispose();
                }
            }

            this.SelectedDiagnosis = candidateDiag;
            
            return candidateDiag;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Gets the ProcedureEntryReference pointing to this instance's procedure, or null
        /// if none could be found.
        /// </summary>
        /// <returns>
        /// Workbench ProcedureEntryReference
        /// </returns>
        public ProcedureEntryReference GetProcedureEntryReference()
        {
            if (ParentSession == null || ParentSession.Diagnostic == null)
            {
                return null;
            }

            // Null when there is no session, no diagnostic, or no matching workbench procedure.
            EVRALIX.Workbench.WorkbenchProcedure workbenchProcedure = ParentSession.Diagnostic.FindProcedure(this.DiagnosticProcedure);
            if (workbenchProcedure == null)
            {
                return null;
            }

            return ParentSession.Diagnostic.GetTestReference(workbenchProcedure);
        }
        #region private functions
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Reports the item statuses calculated by the selected independent procedure
        /// diagnosis.
        /// </summary>
        /// <param name="sender">
        /// DesignItemStatusCollection causing the notification.
        /// </param>
        /// <param name="e">
        /// EventArgs
        /// </param>
        private void independentProcedure_ItemStatusCalculated(ItemStatuses sender, EventArgs e)
        {
            if (this.DiagnosticProcedure.IsIndependentProcedures == false)
            {
                return;
            }

            // we only report changes to the selected independent diagnosis.
            if (this.SelectedDiagnosis == null)
            {
                return;
            }
            else if (ReferenceEquals(this.SelectedDiagnosis.ItemStatuses, sender) == false)
            {
                return;
            }

            this.OnItemStatusCalculated(sender, e);
        }

        #endregion
        #region Functions needed for tracing

        protected override void AddToAppliedSteps(AbstractStep step,
            TestResults guidedResults)
        {
            // Nothing is recorded unless the current step is a diagnostic step. The equivalents
            // come from the current step, not from the step passed in.
            DiagnosticStep ds = this._currentStep as DiagnosticStep;
            if (ds == null)
            {
                return;
            }

            this.AppliedSteps.Add(step);
            this.AppliedEquivalentSteps.Add(step);
            if (ds.EquivalentSteps != null)
            {
                foreach (DiagnosticStep equivSteps in ds.EquivalentSteps)
                {
                    this.AppliedEquivalentSteps.Add(equivSteps);
                }
            }

            // Only test steps branch further. Any other step ends the trace after being recorded
            // along with its equivalents.
            if (step.Execution.type != ExecutionType.Test)
            {
                return;
            }

            TestResult result = null;
            if (guidedResults != null)
            {
                result = guidedResults.GetTestResult(step);
            }

            // A missing result or a Pass or Indeterminate result follows the pass branch.
            // Indeterminate then also continues into the fail branches below, so both paths get
            // traced.
            if (result == null ||
                result.Result == TestResult.Pass ||
                result.Result == TestResult.Indeterminate)
            {
                if (step.NextPassStep != null)
                {
                    this.AddToAppliedSteps(step.NextPassStep, guidedResults);
                }
            }

            // only failed or indeterminate results follow the fault path
            if (result != null &&
                result.Result != TestResult.Fail &&
                result.Result != TestResult.Indeterminate)
            {
                return;
            }

            // A single fail branch is followed without checking the result against it.
            if (step.NextFailSteps.Count == 1)
            {
                this.AddToAppliedSteps(step.NextFailSteps[0], guidedResults);
                return;
            }
            if (step.NextFailSteps.Count > 0)
            {
                foreach (AbstractStep nextFail in step.NextFailSteps)
                {
                    if (nextFail.IsPassingResult(result) == true)
                    {
                        this.AddToAppliedSteps(nextFail, guidedResults);
                    }
                }

                return;
            }

        }
        protected override void FillSuspectedFailuresFromTestStep(AbstractStep step,
            TestResults results)
        {
            if (step == null)
            {
                return;
            }

            if (results == null)
            {
                return;
            }
            TestResult testResult = results.GetTestResult(step);
            ProjectData design = this.Design;
           
            // Any recorded result continues the fill along the pass branch. The fail branches are
            // added only while the result is still in progress.
            if (TestResult.HasResult(testResult))
            {
                if (step.NextPassStep != null)
                {
                    FillSuspectedFailuresFromStep(step.NextPassStep, results, design, ref this.mcount);
                }
            }
            if (!TestResult.IsInProgress(testResult))
            {
                return;
            }


            if (step.NextFailSteps.Count == 1)
            {
                FillSuspectedFailuresFromStep(step.NextFailSteps[0], results, design, ref this.mcount);
                return;
            }

            if (step.NextFailSteps.Count > 0)
            {
                foreach (DiagnosticStep nextFail in step.NextFailSteps)
                {
                    if (nextFail.IsPassingResult(testResult))
                    {
                        FillSuspectedFailuresFromStep(nextFail, results, design, ref this.mcount);
                    }
                }
                return;
            }

        }
        #endregion

    }
}
