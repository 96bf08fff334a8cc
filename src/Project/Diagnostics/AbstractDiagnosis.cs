/*
 * Base class for a troubleshooting session over one procedure. It tracks the step the session is
 * focused on and recalculates faults, item statuses and the selected test whenever that step
 * changes. From the steps, test results and design it builds a set of suspected failures,
 * following nested diagnostic procedures through the session's secondary diagnoses. It relays
 * status and step changes to subscribers through events. Subclasses supply how current faults are
 * calculated, how a test step adds suspects, and which steps count as applied for comparing two
 * diagnoses.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project.Events;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Views;
using EVRALIX.Workbench.Session;

namespace EVRALIX.Project.Diagnostics
{
    public abstract class AbstractDiagnosis : IDisposable
    {
        #region Events

        #region CurrentStepChanged

        /// <summary>
        /// Raised at the end of SetCurrentStep, including when the step did not change, so
        /// listeners can refresh even without a recalculation.
        /// </summary>
        public event CurrentStepChangedHandler StepChanged;


        protected virtual void OnCurrentStepChanged(CurrentStepChangedArgs e)
        {
            if (StepChanged != null)
                StepChanged(this, e); //propagate it forward
        }

        #endregion CurrentStepChanged

        #region ItemStatusCalculated

        /// <summary>
        /// Re-raises ItemStatuses.CalculationCompleted; the sender passed on is the ItemStatuses
        /// instance, not this diagnosis.
        /// </summary>
        public event ItemStatusCalculatedHandler ItemStatusChanged;
        protected virtual void OnItemStatusCalculated(ItemStatuses sender, EventArgs e)
        {
            if (ItemStatusChanged != null)
                ItemStatusChanged(sender, e);
        }

        #endregion ItemStatusCalculated

        #region SuspectsCalculated

        public event EventHandler SuspectsChanged;

        protected virtual void OnSuspectsCalculated(EventArgs e)
        {
            if (SuspectsChanged != null)
                SuspectsChanged(this, e);
        }

        #endregion SuspectsCalculated

        #endregion

        #region Public Interface

        public ITroubleshootingProcedure Procedure { get; private set; }

        protected AbstractStep _currentStep;

        /// <summary>
        /// Number of maintenance steps reached during the last CalculateSuspects pass; exactly one
        /// means the fault is treated as isolated.
        /// </summary>
        private int mcount;

        public AbstractStep CurrentStep
        {
            get { return _currentStep; }
        }

        /// <summary>
        /// Sets the current step that the test session is focused on
        /// </summary>
        /// <param name="step"></param>
        /// <param name="guidedResults"></param>
        public void SetCurrentStep(AbstractStep step, TestResults guidedResults)
        {
            // Selecting the step already current skips all recalculation and only re-raises
            // StepChanged.
            var priorStep = _currentStep;
            var givenStep = step;

            if (priorStep == givenStep)
            {
                OnCurrentStepChanged(new CurrentStepChangedArgs(step));
                return;
            }

            AbstractStep newStep = step;

            if (step != null)
            {
                // For a test step, focus moves back to the earliest step whose test matches the
                // requested one. HasDual scans PriorStep links, and each hit moves newStep back
                // one step. With no hit, the scan moves to this diagnosis's calling step and then
                // up the chain of calling diagnoses. Example: A(T1) -> B(T2) -> C(T1), select C:
                // HasDual(C) finds A, so newStep = B. HasDual(B) finds A, so newStep = A.
                // HasDual(A) finds nothing, and a top-level diagnosis has no calling step, so A
                // becomes current.
                if (step.Execution.type == ExecutionType.Test)
                {
                    //go back while the same test was already run before
                    Test test = ((TestExecution)step.Execution).Test;
                    AbstractStep checkStep = newStep;
                    bool hasDual = false;
                    var currDiagnosis = this;
                    do
                    {
                        hasDual = HasDual(checkStep, test);

                        // A dual found while checking the caller chain still moves newStep, the
                        // step within this procedure, back one place.
                        if (hasDual)
                        {
                            newStep = newStep.PriorStep;
                            checkStep = newStep;
                        }
                        else
                        {
                            checkStep = currDiagnosis.CallingStep;
                            currDiagnosis = currDiagnosis.CallingProcedureDiagnosis;
                        }
                    } while (checkStep != null);
                }
            }

            // The stored step may differ from the requested one. The event raised below still
            // carries the requested step.
            _currentStep = newStep;

            // Faults are recalculated first. After that the pending flag and the item status flag
            // are cleared, so a stale status is not taken as done.
            CalculateCurrentFaults(guidedResults);
            CalculationPending = false;
            ItemStatuses.StatusCalculated = false;

            // The workbench's selected test follows the stored step. It is cleared for no step or
            // for any non-test step.
            if (_currentStep == null)
            {
                ParentSession.SelectedTest = null;
            }
            else if (_currentStep.Execution.type != ExecutionType.Test)
            {
                ParentSession.SelectedTest = null;
            }
            else
            {
                TestExecution execution = (TestExecution)_currentStep.Execution;
                ParentSession.SelectedTest = execution.Test;
            }

            // Item statuses are recomputed for the adjusted step against the freshly calculated
            // suspects and the strategy's design.
            ItemStatuses.CalculateStepStatuses(newStep, SuspectedFailures, Procedure.ParentStrategy.Design);

            OnCurrentStepChanged(new CurrentStepChangedArgs(step));
        }

        public SuspectedFailures SuspectedFailures { get; private set; }

        public ItemStatuses ItemStatuses { get; protected set; }

        public WorkbenchSession ParentSession { get; private set; }

        public bool CalculationPending { get; set; }

        public virtual AbstractDiagnosis CallingProcedureDiagnosis { get; set; }

        public virtual AbstractStep CallingStep { get; set; }


        #region Helper Functions

        /// <summary>
        /// Walks backwards from the step, excluding the step itself, and reports whether any
        /// earlier test step ran the same Test instance. Other execution types are passed over, not
        /// treated as barriers. The scan ends at a dual or when PriorStep is null.
        /// </summary>
        private bool HasDual(AbstractStep step, Test currentTest)
        {
            bool hasDual = false;
            while (!hasDual)
            {
                step = step.PriorStep;
                if (step == null)
                    break;

                switch (step.Execution.type)
                {
                    case ExecutionType.Test:
                        if (((TestExecution)step.Execution).Test == currentTest)
                            hasDual = true;
                        break;
                    case ExecutionType.MaintenanceProcedure:
                        break;
                    case ExecutionType.DiagnosticProcedure:
                        break;
                    case ExecutionType.End:
                        break;
                }

            }
            return hasDual;
        }
        public bool InTree { get; set; }
        #endregion

        #endregion

        /// <summary>
        /// Starts with no current step and no calling diagnosis. The ItemStatuses completion event
        /// is wired here so item status results reach ItemStatusChanged.
        /// </summary>
        public AbstractDiagnosis(ITroubleshootingProcedure p, WorkbenchSession ws)
        {
            Procedure = p;
            ParentSession = ws;
            _currentStep = null;
            SuspectedFailures = new SuspectedFailures();
            ItemStatuses = new ItemStatuses();
            ItemStatuses.CalculationCompleted += new ItemStatusCalculatedHandler(ItemStatuses_ItemStatusCalculated);
            CalculationPending = false;
            AppliedSteps = new DiagnosticStepCollection();
            AppliedEquivalentSteps = new DiagnosticStepCollection();
            CallingProcedureDiagnosis = null;
            CallingStep = null;
        }

        private void ItemStatuses_ItemStatusCalculated(ItemStatuses sender, EventArgs e)
        {
            OnItemStatusCalculated(sender, e);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unhooks from ItemStatuses, disposes it and sets it to null. It then removes every
        /// subscriber from the three events so this object no longer holds references to them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ItemStatuses != null)
                {
                    ItemStatuses.CalculationCompleted -= new ItemStatusCalculatedHandler(ItemStatuses_ItemStatusCalculated);
                    ItemStatuses.Dispose();
                    ItemStatuses = null;
                }

                if (StepChanged != null)
                    foreach (CurrentStepChangedHandler d in StepChanged.GetInvocationList())
                        StepChanged -= d;

                if (ItemStatusChanged != null)
                    foreach (ItemStatusCalculatedHandler d in ItemStatusChanged.GetInvocationList())
                        ItemStatusChanged -= d;

                if (SuspectsChanged != null)
                    foreach (EventHandler d in SuspectsChanged.GetInvocationList())
                        SuspectsChanged -= d;
            }
        }

        /// <summary>
        /// Fills the SuspectFailure with all potential failures
        /// </summary>
        public void CalculateSuspects(TestResults results, ProjectData design)
        {
            // The counter and suspects are reset before the null check. A null results set
            // therefore leaves the suspects empty and skips SetIsolated.
            mcount = 0;
            CalculationPending = false;

            this.SuspectedFailures.Reset();

            if (results == null)
                return;

            // Starts from the current step unless there is none or it is a detection test. In
            // those cases the procedure's first diagnostic step is used, and an empty procedure
            // adds nothing.
            if (_currentStep != null && !_currentStep.IsDetectionTest)
            {
                FillSuspectedFailuresFromStep(_currentStep, results, design, ref mcount);
            }
            else if (Procedure.DiagnosticSteps.Count > 0)
            {
                //just assume the first step.
                FillSuspectedFailuresFromStep(Procedure.DiagnosticSteps[0], results, design, ref mcount);
            }

            // Isolated only when the traversal reached exactly one maintenance step: zero or
            // several leave the fault ambiguous.
            this.SuspectedFailures.SetIsolated((mcount == 1));
        }

        /// <summary>
        /// Call the right function to fill suspect failures
        /// </summary>
        /// <param name="step"></param>
        /// <param name="results"></param>
        /// <param name="maintenanceCount"></param>
        protected void FillSuspectedFailuresFromStep(AbstractStep step, TestResults results, ProjectData design, ref int maintenanceCount)
        {
            AbstractStep currStep = step;
            if (currStep == null)
                return;

            if (step.Execution == null)
                return;

            // Test steps go to the subclass. Maintenance steps add their suspects and bump the
            // count. Procedure steps recurse into the nested procedure with doPass set. End and
            // other types add nothing.
            switch (step.Execution.type)
            {
                case ExecutionType.Test:
                    FillSuspectedFailuresFromTestStep(step, results);
                    break;
                case ExecutionType.MaintenanceProcedure:
                    FillSuspectedFailuresFromMaintenanceStep(design, step, ref maintenanceCount);
                    break;
                case ExecutionType.DiagnosticProcedure:
                    FillSuspectedFailuresFromProcedureStep(step, results, design, ref maintenanceCount, true);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Fills suspected failures from diagnostic procedures
        /// </summary>
        /// <param name="currentStep"></param>
        /// <param name="results"></param>
        /// <param name="maintenanceCount"></param>
        protected void FillSuspectedFailuresFromProcedureStep(AbstractStep currentStep, TestResults results, ProjectData design, ref int maintenanceCount, bool doPass)
        {
            // doPass allows the walk to continue past the procedure along its pass route. It is
            // false when the procedure is reached from another procedure's detection steps, so
            // that nesting does not leave through the outer route.
            if (currentStep == null)
                return;

            DiagnosticProcedureExecution execution = (DiagnosticProcedureExecution)currentStep.Execution;
            DiagnosticProcedureExecution e = execution;

            if (e == null || results == null)
                return;

            DiagnosticProcedureDiagnosis diag = null;
            // The nested procedure is resolved through the session's secondary diagnoses. An
            // independent-procedure diagnosis stands for its parent, and any other kind, or no
            // match, adds nothing.
            AbstractDiagnosis foundDiag = ParentSession.SecondaryDiagnoses.Find(d =>
            {
                return d.Procedure == execution.Procedure;
            });

            if (foundDiag == null)
                return;
            else if (foundDiag is DiagnosticProcedureDiagnosis)
                diag = foundDiag as DiagnosticProcedureDiagnosis;
            else if(foundDiag is IndependentProcedureDiagnosis)
                diag = ((IndependentProcedureDiagnosis)foundDiag).ParentDiagnosis;
            else
                return;

            // For independent procedures, result becomes true if any detection step failed. With
            // doPass it also becomes true if the procedure step itself passed.
            if (diag.DiagnosticProcedure.IsIndependentProcedures)
            {
                bool result = false;
                System.Collections.IEnumerator enumerator = diag.DiagnosticProcedure.DetectionSteps.GetStepEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        AbstractStep step = (AbstractStep)enumerator.Current;
                        TestResult testResult = results[step];

                        if (testResult != null && testResult.Result == TestResultStatus.FAIL)
                            result = true;
                    }
                }
                finally
                {
                    if (enumerator is System.IDisposable)
                    {
                        ((System.IDisposable)enumerator).Dispose();
                    }
                }

                TestResult res = results[e];
                if (doPass)
                {
                    if (res != null && res.Result == TestResultStatus.PASS)
                        result = true;
                }

                // With no failure and no pass recorded, every route is suspect. Each detection
                // test's fail branches are followed, nested procedures are expanded without
                // doPass, and maintenance steps are counted.
                if (!result)
                {
                    enumerator = diag.DiagnosticProcedure.DetectionSteps.GetStepEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            AbstractStep step = (AbstractStep)enumerator.Current;

                            switch (step.Execution.type)
                            {
                                case ExecutionType.Test:
                                    IEnumerator<AbstractStep> failEnumerator = step.NextFailSteps.GetEnumerator();
                                    try
                                    {
                                        while (failEnumerator.MoveNext())
                                        {
                                            AbstractStep failStep = failEnumerator.Current;
                                            FillSuspectedFailuresFromStep(failStep, results, design, ref maintenanceCount);
                                        }
                                    }
                                    finally
                                    {
                                        failEnumerator.Dispose();
                                    }
                                    break;
                                case ExecutionType.DiagnosticProcedure:
                                    FillSuspectedFailuresFromProcedureStep(step, results, design, ref maintenanceCount, false);
                                    break;
                                case ExecutionType.MaintenanceProcedure:
                                    FillSuspectedFailuresFromMaintenanceStep(design, step, ref maintenanceCount);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator is System.IDisposable)
                        {
                            ((System.IDisposable)enumerator).Dispose();
                        }
                    }
                    // The pass route is tried next. It is the step's own NextPassStep, or else the
                    // CompletePass target looked up in the calling procedure when one exists, or
                    // else the pass step of a child step's parent.
                    if (doPass)
                    {
                        NextTestStep completePass = e.NextSteps.Find(ns => ns.StepType == FrequentEnums.NextStep.CompletePass);

                        AbstractStep par = currentStep.NextPassStep;

                        if (par == null && diag.CallingProcedureDiagnosis != null && diag.CallingStep != null)
                        {
                            par = diag.CallingProcedureDiagnosis.Procedure.DiagnosticSteps.FindByID(completePass.DiagnosticStep_ID);
                        }
                        else if (par == null && currentStep is ChildStep)
                        {
                            par = ((ChildStep)currentStep).Parent.NextPassStep;
                        }

                        if (par == null)
                            return;

                        if (par != null)
                            FillSuspectedFailuresFromStep(par, results, design, ref maintenanceCount);
                     }
                }
                else
                {
                    // A recorded pass adds no suspects from this procedure. It continues along
                    // NextPassStep only with doPass set and a calling diagnosis present.
                    if (res != null && res.Result == TestResultStatus.PASS)
                    {
                        if (doPass)
                        {
                                if (diag.CallingProcedureDiagnosis == null)
                                    return;

                                AbstractStep par = currentStep.NextPassStep;

                                if (par == null)
                                    return;

                                if (par != null)
                                    FillSuspectedFailuresFromStep(par, results, design, ref maintenanceCount);

                        }
                        return;
                    }

                    // Otherwise only detection steps whose result is FAIL are expanded, so passed
                    // or untested detections add no suspects.
                    enumerator = diag.DiagnosticProcedure.DetectionSteps.GetStepEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            AbstractStep step = (AbstractStep)enumerator.Current;
                            TestResult testResult = results[step];
                            if (testResult != null && testResult.Result == TestResultStatus.FAIL)
                            {
                                FillSuspectedFailuresFromStep(step, results, design, ref maintenanceCount);
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator is System.IDisposable)
                        {
                            ((System.IDisposable)enumerator).Dispose();
                        }
                    }
                }
                return;
            }

            // Non-independent procedures are expanded from their configured start step. Nothing is
            // added if that ID is not found.
            AbstractStep stepToStartFrom = diag.DiagnosticProcedure.DiagnosticSteps.Find(diag.DiagnosticProcedure.StartDiagnosticStep_ID);

            if (stepToStartFrom != null)
            {
                FillSuspectedFailuresFromStep(stepToStartFrom, results, design, ref maintenanceCount);
            }
        }

        /// <summary>
        /// Fills suspected failures from maintenance procedures
        /// </summary>
        /// <param name="design"></param>
        /// <param name="currentStep"></param>
        /// <param name="maintenanceCount"></param>
        protected void FillSuspectedFailuresFromMaintenanceStep(ProjectData design, AbstractStep currentStep, ref int maintenanceCount)
        {
            // The count rises only after the null checks, so a step with no execution or no design
            // does not count toward isolation.
            MaintenanceProcedureExecution execution = (MaintenanceProcedureExecution)currentStep.Execution;

            MaintenanceProcedureExecution e = execution;

            if (e == null || design == null)
                return;

            maintenanceCount = maintenanceCount + 1;
            int index;

            // Each loop runs from the last element to the first, adding root functions, failure
            // modes and both directions of suspected connections.
            index = e.RootFunction_IDs.Count;
            while (--index >= 0)
            {
                this.SuspectedFailures.AddFunction(e.RootFunction_IDs[index], false);
            }

            index = e.RootFailureMode_IDs.Count;
            while (--index >= 0)
            {
                this.SuspectedFailures.AddFailureMode(e.RootFailureMode_IDs[index], false);
            }

            index = e.SuspectedConnections.DownstreamInputs.Count;
            while (--index >= 0)
            {
                this.SuspectedFailures.AddDownstreamConnection(e.SuspectedConnections.DownstreamInputs[index]);
            }

            index = e.SuspectedConnections.UpstreamInputs.Count;
            while (--index >= 0)
            {
                this.SuspectedFailures.AddUpstreamConnection(e.SuspectedConnections.UpstreamInputs[index]);
            }

            // Repair items come from the design's maintenance procedure with the same ID, each
            // carrying its isolated failure probability. Nothing is added when the procedure or
            // its actions are missing.
            MaintenanceProcedure x = design.FindMaintenanceProcedureByID(e.ID);
            if (x == null || x.Actions == null)
                return;

            index = x.Actions.Count;
            while (--index >= 0)
            {
                this.SuspectedFailures.AddRepairItem(x.Actions[index].DesignItem, false, x.Actions[index].IsolatedFailProb);
            }
        }

        /// <summary>
        /// Clears the prior procedure flags of the procedure's steps and marks the steps run by the calling procedures
        /// </summary>
        public void ClearPriorProcedureFlags()
        {
            // Every flag is cleared first. Then the calling step and each of its prior steps are
            // marked, using the parent when a step is a ChildStep, together with all of that
            // step's equivalent steps.
            Procedure.DiagnosticSteps.ForEachStep(s => s.SetByPriorProcedure = false);

            AbstractStep step = CallingStep;

            while (step != null)
            {
                DiagnosticStep diagnosticStep = null;

                if (step is DiagnosticStep)
                    diagnosticStep = step as DiagnosticStep;
                else if (step is ChildStep)
                    diagnosticStep = (step as ChildStep).Parent;

                if (diagnosticStep != null)
                {
                    if (diagnosticStep.EquivalentSteps != null)
                    {
                        foreach (AbstractStep equivalentStep in diagnosticStep.EquivalentSteps)
                        {
                            if (equivalentStep != diagnosticStep)
                                equivalentStep.SetByPriorProcedure = true;
                        }
                    }
                    diagnosticStep.SetByPriorProcedure = true;
                }

                step = step.PriorStep;
            }
        }

        #region IsFullIsolatesd

        /// <summary>
        /// Determines if the current session is fully isolated
        /// </summary>
        public bool IsFullIsolated
        {
            get
            {
                // True only for a current step that is neither a test nor a diagnostic procedure,
                // such as a maintenance or end step.
                AbstractStep step = CurrentStep;

                if (step == null)
                    return false;

                if (CurrentStep.Execution.type == ExecutionType.Test)
                    return false;

                return CurrentStep.Execution.type != ExecutionType.DiagnosticProcedure;
            }
        }

        #endregion IsFullIsolated()

        #region SessionIsApplied

        public bool SessionIsApplied { get; protected set; }

        public DiagnosticStepCollection AppliedSteps { get; protected set; }
        public DiagnosticStepCollection AppliedEquivalentSteps { get; protected set; }

        /// <summary>
        /// Both diagnoses are applied lazily before comparing. They match when their applied-step
        /// counts are equal and every applied step of this diagnosis appears among dx's applied
        /// equivalent steps.
        /// </summary>
        public bool HasSameAppliedSteps(AbstractDiagnosis dx, TestResults guidedResults)
        {
            if (!SessionIsApplied)
                ApplySession(guidedResults);

            if (!dx.SessionIsApplied)
                dx.ApplySession(guidedResults);

            int index;

            if (AppliedSteps.Count != dx.AppliedSteps.Count)
                return false;

            for (index = AppliedSteps.Count; --index >= 0; )
            {
                if (dx.AppliedEquivalentSteps.ContainsStep(AppliedSteps[index]) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds both collections from the current step. This class never sets SessionIsApplied
        /// back to false, so later step changes are not reflected unless a caller reapplies.
        /// </summary>
        internal void ApplySession(TestResults guidedResults)
        {
            AppliedSteps.Clear();
            AppliedEquivalentSteps.Clear();
            AddToAppliedSteps(_currentStep, guidedResults);
            SessionIsApplied = true;
        }

        /// <summary>
        /// Returns parent diagnosis
        /// </summary>
        public ProcedureDiagnosisCollection ParentList { get; internal set; }

        /// <summary>
        /// Changes the seletect diagnosis to this
        /// </summary>
        public virtual void SelectInParentList()
        {
            // With no owning list the call does nothing.
            if (ParentList != null)
                ParentList.SetSelectedDiagnosis(this);
        }

        #endregion SessionIsApplied


        #region Abstract

        #region SetCurrentStep

        /// <summary>
        /// Called by SetCurrentStep after the new step is stored and before item statuses are
        /// computed.
        /// </summary>
        public abstract void CalculateCurrentFaults(TestResults results);


        #endregion

        /// <summary>
        /// Used to fill in all the suspected failures from a step
        /// </summary>
        /// <param name="step"></param>
        /// <param name="results"></param>
        protected abstract void FillSuspectedFailuresFromTestStep(AbstractStep step, TestResults results);


        /// <summary>
        /// Adds equivalent steps to current step
        /// </summary>
        /// <param name="step"></param>
        /// <param name="guidedResults"></param>
        protected abstract void AddToAppliedSteps(AbstractStep step, TestResults guidedResults);
        #endregion
    }
}
