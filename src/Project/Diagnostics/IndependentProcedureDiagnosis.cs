/*
 * Tracks diagnosis state for one independent procedure nested under a parent
 * DiagnosticProcedureDiagnosis, and forwards its calling diagnosis and calling step to that
 * parent. EvaluateProcedure and DiagnoseProcedure both start at the procedure's start step and
 * call ResolveNextStep. ResolveNextStep walks pass and fail branches using recorded guided results
 * until it reaches a step with no usable result, and it may switch the active procedure diagnosis
 * along the way. DiagnoseProcedure and CalculateCurrentFaults then rebuild the suspected failures
 * from the resolved step, sharing the mcount field by ref through the recursive fill.
 * AddToAppliedSteps records the parent steps, and their equivalents, along the path the results
 * select.
 */
using EVRALIX.Workbench.Session;
using EVRALIX.Project.Tests.Results;

namespace EVRALIX.Project.Diagnostics
{
    public class IndependentProcedureDiagnosis : AbstractDiagnosis
    {
        /// <summary>
        /// Reset to zero before each fill pass and passed by ref to FillSuspectedFailuresFromStep,
        /// so every nested call adds to the same total; ZeroOutFailCount is then told whether that
        /// total is exactly one.
        /// </summary>
        private int mcount;

        public IndependentProcedure IndependentProcedure { get; private set; }

        public DiagnosticProcedureDiagnosis ParentDiagnosis { get; private set; }

        internal bool CurrentEntryPoint { get; set; }

        /// <summary>
        /// The value is stored on the parent diagnosis rather than here: reads yield null and
        /// writes are dropped when there is no parent.
        /// </summary>
        public override AbstractDiagnosis CallingProcedureDiagnosis
        {
            get
            {
                if (ParentDiagnosis != null)
                    return ParentDiagnosis.CallingProcedureDiagnosis;
                return null;
            }
            set
            {
                if (ParentDiagnosis != null)
                    ParentDiagnosis.CallingProcedureDiagnosis = value;
            }
        }

        /// <summary>
        /// Same forwarding to the parent as CallingProcedureDiagnosis, with the same behaviour when
        /// the parent is null.
        /// </summary>
        public override AbstractStep CallingStep
        {
            get
            {
                if (ParentDiagnosis != null)
                    return ParentDiagnosis.CallingStep;
                return null;
            }
            set
            {
                if (ParentDiagnosis != null)
                    ParentDiagnosis.CallingStep = value;
            }
        }

        /// <summary>
        /// Reaches the design through the parent diagnosis, its diagnostic procedure and that
        /// procedure's strategy, and returns null as soon as any link in that chain is missing.
        /// </summary>
        private ProjectData Design
        {
            get
            {
                if (ParentDiagnosis == null)
                    return null;
                if (ParentDiagnosis.DiagnosticProcedure == null)
                    return null;
                if (ParentDiagnosis.DiagnosticProcedure.ParentStrategy == null)
                    return null;
                return ParentDiagnosis.DiagnosticProcedure.ParentStrategy.Design;
            }
        }

        /// <summary>
        /// The independent procedure is also handed to the base class; a null parent is accepted
        /// here, but SelectInParentList needs one.
        /// </summary>
        public IndependentProcedureDiagnosis(DiagnosticProcedureDiagnosis parent, IndependentProcedure toCreateDiagnosisFor, WorkbenchSession session)
            : base(toCreateDiagnosisFor, session)
        {
            IndependentProcedure = toCreateDiagnosisFor;
            ParentDiagnosis = parent;
            CurrentEntryPoint = true;
        }

        /// <summary>
        /// Counter, pending flag and suspected failures are reset before the null check, so a null
        /// result set leaves the suspected failures empty.
        /// </summary>
        override public void CalculateCurrentFaults(TestResults guidedResults)
        {
            mcount = 0;
            CalculationPending = false;
            SuspectedFailures.Reset();

            if (guidedResults == null)
                return;

            // A current step that is not a detection test is the starting point; otherwise,
            // including when no step is current, the fill starts at the first diagnostic step, and
            // with no steps at all nothing is filled.
            if (_currentStep != null && !_currentStep.IsDetectionTest)
            {
                FillSuspectedFailuresFromStep(_currentStep, guidedResults, Design, ref mcount);
            }
            else if (Procedure.DiagnosticSteps.Count > 0)
            {
                FillSuspectedFailuresFromStep(Procedure.DiagnosticSteps[0], guidedResults, Design, ref mcount); 
            }

            // Passes true only when the fill counted exactly one; a count of 0 or 2 gives false.
            SuspectedFailures.ZeroOutFailCount(mcount == 1);
        }

        /// <summary>
        /// Returns current, possibly replaced by ResolveNextStep with the parent or a secondary
        /// diagnosis.
        /// </summary>
        public DiagnosticProcedureDiagnosis EvaluateProcedure(TestResults guidedResults, DiagnosticProcedureDiagnosis current, bool isCurrent, ref bool stepChanged)
        {
            SessionIsApplied = false;
            AbstractStep nextStep = IndependentProcedure.FindStepById(Procedure.StartDiagnosticStep_ID);

            nextStep = ResolveNextStep(nextStep, guidedResults, isCurrent, ref current);
            // stepChanged can only be raised here, never cleared, so a caller can accumulate it
            // across several procedures.
            stepChanged = stepChanged || CurrentStep != nextStep;
            SetCurrentStep(nextStep, guidedResults);

            return current;
        }

        /// <summary>
        /// Follows the step graph from nextStep while results are recorded, and stops on the first
        /// step with no result, an Unknown result, an unmatched fail branch, or an execution kind
        /// it does not follow. The returned step is where the walk stopped, or null when a branch
        /// ran out. Example: test A passed with NextPassStep B, and B has no result yet, so B is
        /// returned and nextProcedure becomes ParentDiagnosis.
        /// </summary>
        public AbstractStep ResolveNextStep(AbstractStep nextStep, TestResults guidedResults, bool isCurrent, ref DiagnosticProcedureDiagnosis nextProcedure)
        {
            bool didNotWork = false;
            while (nextStep != null && !didNotWork)
            {
                switch (nextStep.Execution.ExecutionKind)
                {
                    case ExecutionType.Test:
                        TestResult result = guidedResults.GetTestResult(nextStep);
                        if (result == null)
                        {
                            // This step is still awaiting a result, so it is returned as is; the
                            // break leaves the outer switch and the flag ends the loop.
                            didNotWork = true;
                            break;
                        }


                        switch (result.Result)
                        {
                            case Result.Pass:
                                // Any recorded pass or fail on a test step puts the walk back in
                                // the parent diagnosis.
                                if (nextProcedure != ParentDiagnosis)
                                    nextProcedure = ParentDiagnosis;

                                // The as cast yields null for a pass step that is not a ChildStep,
                                // which ends the loop.
                                nextStep = nextStep.NextPassStep as ChildStep;

                                break;
                            case Result.Fail:
                                {
                                    if (nextProcedure != ParentDiagnosis)
                                        nextProcedure = ParentDiagnosis;

                                    // With several fail branches, the first one whose
                                    // IsFailingResult accepts the result is taken; if none does,
                                    // the walk stops on the current step.
                                    if (nextStep.NextFailSteps.Count == 0)
                                    {
                                        nextStep = null;
                                    }
                                    else if (nextStep.NextFailSteps.Count == 1)
                                    {
                                        nextStep = nextStep.NextFailSteps[0] as ChildStep;
                                    } 
                                    else if (nextStep.NextFailSteps.Count > 1)
                                    {
                                        didNotWork = true;
                                        foreach (AbstractStep eachStep in nextStep.NextFailSteps)
                                            if (eachStep.IsFailingResult(result))
                                            {
                                                nextStep = eachStep as ChildStep;
                                                didNotWork = false;
                                                break;
                                            }
                                    }
                                }

                                break;
                            case Result.Unknown:
                            default:
                                didNotWork = true;
                                break;
                        }
                        break;


                    // A step that runs another diagnostic procedure is resolved from that
                    // procedure's guided result.
                    case ExecutionType.DiagnosticProcedure:
                        {
                            DiagnosticProcedureExecution procedureExecution = nextStep.Execution as DiagnosticProcedureExecution;
                            result = guidedResults.GetGuidedResult(procedureExecution);
                            if (result == null)
                            {
                                didNotWork = true;
                                break;
                            }


                            switch (result.Result)
                            {
                                case Result.Pass:
                                    if (nextProcedure != ParentDiagnosis)
                                        nextProcedure = ParentDiagnosis;


                                    // After a pass, the step's own pass branch is preferred, then
                                    // the pass branch of its parent step, and finally the reloop
                                    // entry among the execution's next steps, looked up by ID in
                                    // this procedure's steps; finding none ends the walk with
                                    // null.
                                    if (nextStep.NextPassStep != null)
                                        nextStep = nextStep.NextPassStep as ChildStep;
                                    else if (nextStep is ChildStep)
                                        nextStep = ((ChildStep)nextStep).Parent.NextPassStep;
                                    else
                                    {
                                        NextTestStep reloopStep = procedureExecution.NextSteps.Find(ns => ns.StepType == StepType.reloop);
                                        if (reloopStep != null)
                                        {
                                            nextStep = Procedure.DiagnosticSteps.FindByID(reloopStep.DiagnosticStep_ID);
                                        }
                                        else
                                            nextStep = null;
                                    }

                                    if (nextStep == null)
                                        didNotWork = true;

                                    break;
                                case Result.Fail:
                                    {
                                        // A failed call hands over to the secondary diagnosis in
                                        // the parent session that runs the called procedure; with
                                        // none, the walk stops on this step.
                                        DiagnosticProcedureDiagnosis nextStepInSameTree = 
                                            nextProcedure.ParentSession.SecondaryDiagnoses.Find(
                                            sd => sd.Procedure == procedureExecution.Procedure); 

                                        // if it is part of a different auxillary diagnosis tree
                                        if (nextStepInSameTree == null)
                                        {
                                            didNotWork = true;
                                            break;
                                        }

                                        // The calling diagnosis and step are set on the secondary
                                        // diagnosis before ApplyDetectionResults runs; the walk
                                        // then stops here, and nextProcedure is whatever that call
                                        // returns.
                                        nextStepInSameTree.CallingProcedureDiagnosis = nextProcedure;
                                        nextStepInSameTree.CallingStep = nextStep;
                               
                                        nextProcedure = nextStepInSameTree.ApplyDetectionResults(guidedResults, nextProcedure, isCurrent);
                                        didNotWork = true;
                                    }
                              
                                    break;

                                case Result.Unknown:
                                default:
                                    didNotWork = true;
                                    break;
                            }
                        }
                        break;

                    // Maintenance, end and any other kinds are not followed; the walk stops on
                    // them.
                    case ExecutionType.MaintenanceProcedure:
                    case ExecutionType.End:
                    default:
                        didNotWork = true;
                        break;
                }
            }

            return nextStep;
        }

        /// <summary>
        /// Clears item statuses as well as suspected failures, resolves the path from the start
        /// step, and fills suspected failures from _currentStep after SetCurrentStep.
        /// </summary>
        public DiagnosticProcedureDiagnosis DiagnoseProcedure(TestResults guidedResults, DiagnosticProcedureDiagnosis current, bool isCurrent)
        {
            mcount = 0;
            ItemStatuses.Reset();
            SuspectedFailures.Reset();

            AbstractStep nextStep = Procedure.DiagnosticSteps.FindByID(Procedure.StartDiagnosticStep_ID);
            nextStep = ResolveNextStep(nextStep, guidedResults, isCurrent, ref current);
            SetCurrentStep(nextStep, guidedResults);

            FillSuspectedFailuresFromStep(_currentStep, guidedResults, Design, ref mcount);
            SuspectedFailures.ZeroOutFailCount(mcount == 1);

            // Fail outcomes on both upstream and downstream connections are disabled after the
            // fill, before untested items are set to failing against the current step.
            SuspectedFailures.UpdstreamConnections.DisableAllFailOutcomes();
            SuspectedFailures.DownstreamConnections.DisableAllFailOutcomes();

            ItemStatuses.SetNotTestedToFailing(CurrentStep, SuspectedFailures, Procedure.ParentStrategy.Design);

            return current;
        }


        /// <summary>
        /// Recursive fill for one test step; a null step or null results end that branch.
        /// </summary>
        protected override void FillSuspectedFailuresFromTestStep(AbstractStep step, TestResults results)
        {
            if (step == null)
                return;

            if (results == null)
                return;

            TestResult result = results.GetTestResult(step);
            ProjectData design = Design;

            // A non-detection step with any result also contributes everything reachable through
            // its pass branch.
            if (!step.IsDetectionTest)
            {
                if (TestResult.HasResult(result))
                {
                    FillSuspectedFailuresFromStep(
                        step.NextPassStep,
                        results,
                        design,
                        ref mcount);
                }
            }

            // While the result is in progress, fail branches are followed for non-detection steps,
            // or for detection steps whose result cannot yet be reported.
            if (TestResult.IsInProgress(result))
            {
                if (!TestResult.CanBeReported(result) || !step.IsDetectionTest)
                {
                    if (step.NextFailSteps.Count == 1)
                    {
                        FillSuspectedFailuresFromStep(
                            step.NextFailSteps[0],
                            results,
                            design,
                            ref mcount);
                    }
                    else if (step.NextFailSteps.Count > 1)
                    {
                        // Every fail branch whose IsPassingResult accepts the result is followed,
                        // not just the first, so a result matching two branches fills from both.
                        foreach (var eachStep in step.NextFailSteps)
                        {
                            if (eachStep.IsPassingResult(result))
                            {
                                FillSuspectedFailuresFromStep(
                                    eachStep,
                                    results,
                                    design,
                                    ref mcount);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires a non-null ParentDiagnosis; a diagnosis built with a null parent throws
        /// NullReferenceException here.
        /// </summary>
        public override void SelectInParentList()
        {
            ParentDiagnosis.SelectedDiagnosis = this;
        }

        /// <summary>
        /// Each ChildStep's parent DiagnosticStep goes into AppliedSteps, and that parent plus its
        /// equivalents go into AppliedEquivalentSteps; a null or non-ChildStep step ends the
        /// recursion.
        /// </summary>
        protected override void AddToAppliedSteps(AbstractStep step, TestResults guidedResults)
        {
            ChildStep child = step as ChildStep;
            if (child == null)
                return;

            DiagnosticStep parent = child.Parent;

            AppliedSteps.Add(parent);
            AppliedEquivalentSteps.Add(parent);

            if (parent.EquivalentSteps != null)
            {
                foreach (var eachItem in parent.EquivalentSteps)
                {
                    // Every equivalent must be a DiagnosticStep; any other item makes this cast
                    // throw InvalidCastException.
                    DiagnosticStep eachEquibalentStep = (DiagnosticStep)eachItem;
                    AppliedEquivalentSteps.Add(eachEquibalentStep);
                }
            }

            // Only test steps continue along their branches.
            if (step.Execution.ExecutionKind != ExecutionType.Test)
                return;

            TestResult result = null;
            if (guidedResults != null)
                result = guidedResults.GetTestResult(step);

            // A missing, Pass or Unknown result follows the pass branch, and a missing, Fail or
            // Unknown result then follows the fail branches, so missing and Unknown results apply
            // both. Example: Pass adds the pass branch and returns at the next check, while Fail
            // skips straight to the fail branches.
            if (result == null || result.Result == Result.Pass || result.Result == Result.Unknown)
            {
                AddToAppliedSteps(step.NextPassStep, guidedResults);
            }

            if (result != null && result.Result != Result.Fail && result.Result != Result.Unknown)
                return;

            if (step.NextFailSteps.Count == 1)
            {
                AddToAppliedSteps(step.NextFailSteps[0], guidedResults);
            }
            else if (step.NextFailSteps.Count > 1)
            {
                // Every matching fail branch is applied; with a missing result, IsPassingResult
                // receives null.
                foreach (AbstractStep eachStep in step.NextFailSteps)
                {
                    if (eachStep.IsPassingResult(result))
                    {
                        AddToAppliedSteps(eachStep, guidedResults);
                    }
                }
            }
        }



    }
}
