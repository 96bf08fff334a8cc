using System;
using System.Collections.Generic;
using System.Drawing;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Views;
using EVRALIX.Project.Scripting;
using EVRALIX.Workbench;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Diagnostics
{
    /// <summary>
    /// Base class used to store all of the common functionality between
    /// a standard diagnostic step and a child step.
    /// </summary>
    public abstract class AbstractStep :
        IScriptedObject, IDisposable
    {
        /// <summary>
        /// Identifier of this step.
        /// </summary>
        public abstract int ID { get; set; }

        /// <summary>
        /// Returns the name of this step.
        /// </summary>
        public abstract string Name { get; set; }

        /// <summary>
        /// Returns the description of this step.
        /// </summary>
        public abstract string Description { get; }

        /// <summary>
        /// Returns the execution for this object.
        /// </summary>
        public abstract StepExecution Execution { get; }

        /// <summary>
        /// Returns an item status data which identifies how to
        /// look into the item status for the configuration of this step.
        /// </summary>
        public abstract ItemStatusData ItemStatusData { get; }

        /// <summary>
        /// Returns true if this step is a detection test/procedure, and false otherwise.
        /// </summary>
        public abstract bool IsDetectionTest { get; set; }
        public bool IsSingleOutcomeTest => Execution is TestExecution te && te.Test?.Procedure?.Outcomes != null && te.Test.Procedure.Outcomes.Count == 1;

        /// <summary>
        /// Returns the reference to the <see cref="ScriptActionCollection"/>
        /// that is used at runtime for state switches.
        /// </summary>
        public abstract ScriptActionCollection ScriptReferences { get; }

        /// <summary>
        /// Retrieves the reference to the <see cref="DescriptionTypeAction"/>
        /// path that this step took to chain to a new description state.
        /// </summary>
        public abstract DescriptionTypeAction DescriptionTypeReference { get; }

        /// <summary>
        /// the fault group for this step; may be null.
        /// </summary>
        public abstract FaultGroup FaultGroup { get; }

        /// <summary>
        /// retrieve the outcome of the prior step; if this step is a OnPass or OnFail
        /// to a child proc step, then return the outcome of the child question step.
        /// </summary>
        public abstract string PriorStepOutcomeID { get; }

        /// <summary>
        /// Top left corner of this step.
        /// </summary>
        public abstract Point TopLeft { get; set; }

        /// <summary>
        /// Bottom right corner of this step.
        /// </summary>
        public abstract Point BottomRight { get; set; }

        /// <summary>
        /// True if the background of this step is painted.
        /// </summary>
        public abstract bool IsBackPainted { get; set; }

        /// <summary>
        /// The scripts attached to this step.
        /// </summary>
        public abstract ScriptedObjectObjectScriptCollection Scripts { get; }

        /// <summary>
        /// Returns default view for specified <see cref="PanelType"/>.
        /// 
        /// If ResultsPanel, returns test results view.
        /// </summary>
        /// <param name="panelType"></param>
        /// <returns></returns>
        public abstract PanelLayout GetPanelLayout(PanelType panelType);
        /// <summary>
        /// Returns default view for specified <see cref="ViewDetails"/>.
        /// 
        /// If ResultsPanel, returns test results view.
        /// </summary>
        /// <param name="viewDetails"></param>
        /// <returns></returns>
        public abstract PanelLayout GetPanelLayout(ViewDetails viewDetails);

        /// <summary>
        /// Default set of views defining the layout of this item.
        /// </summary>
        public PanelLayoutCollection DefaultViews { get; private set; }

        /// <summary>
        /// Identifier of the prior <see cref="DiagnosticStep"/> for this object.
        /// </summary>
        public int PriorStep_ID { get; set; }
        /// <summary>
        /// Prior diagnostic step that was followed to arrive at this object.
        /// </summary>
        public AbstractStep PriorStep
        {
            get { return this._priorStep; }
            set { this._priorStep = value; }
        }
        AbstractStep _priorStep;

        /// <summary>
        /// pointer to the next step if this one passes
        /// </summary>
        public AbstractStep NextPassStep { get; set; }
        /// <summary>
        /// set of pointers to next steps if this one fails
        /// </summary>
        public List<AbstractStep> NextFailSteps { get; set; }

        /// <summary>
        /// set to true when this step is set by a prior procedure directly
        /// instead of just a chain reaction from a predecessor test so (for
        /// example) it is not set appropriately after a recommended procedure
        /// or a repair.
        /// </summary>
        public bool SetByPriorProcedure { get; set; }

        /// <summary>
        /// the probability of crossing this step in diagnostics
        /// </summary>
        public double StepProbability { get; set; }
        /// <summary>
        /// true if the probability was calculated for current run's items
        /// </summary>
        internal bool ProbabilityCalculated { get; set; }

        /// <summary>
        /// Stores the time the <see cref="RepairTestCheck"/> test was performed.
        /// </summary>
        public DateTime RepairTestStart { get; set; }

        /// <summary>
        /// Stores the repair test that was performed so that the time since the repair can 
        /// be known.
        /// </summary>
        public Test RepairTestCheck 
        { 
            get 
            { 
                return _repairTestCheck; 
            } 
            
            set 
            { 
                _repairTestCheck = value; 
            } 
        }
        Test _repairTestCheck;

        /// <summary>
        /// constructor.
        /// </summary>
        public AbstractStep()
        {
            DefaultViews = new PanelLayoutCollection();
            NextFailSteps = new List<AbstractStep>();
            RepairTestStart = new DateTime();
            ProbabilityCalculated = false;
            StepProbability = 0.0;
            PriorStep = null;
            NextPassStep = null;
            RepairTestCheck = null;
            PriorStep_ID = 0;
        }

        /// <summary>
        /// Releases the default views.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the default views when disposing.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // A repeated call, or a call from a path that is not disposing, does nothing because
            // DefaultViews is already null.
            if (!disposing || DefaultViews == null) return;

            DefaultViews.Reset();
            DefaultViews = null;
        }

        /// <summary>
        /// true if the result passes the conditions for passing this step
        /// </summary>
        public bool IsPassingResult(TestResult result)
        {
            // A missing result never counts as a pass.
            if (result == null) return false;
            switch (result.Result)
            {
                case Result.Pass:
                    return true;
                case Result.Aborted:
                case Result.Unknown:
                    return false;
                // A failure still counts as a pass for this step when its outcome names a
                // different branch from the one that leads here. For example, the prior outcome is
                // "A" and the result failed with "B".
                case Result.Fail:
                default:
                    // A failure without an outcome cannot be told apart from this branch's
                    // failure, so it is not a pass.
                    if (String.IsNullOrEmpty(result.FailOutcomeID)) return false;
                    if (result.FailOutcomeID == PriorStepOutcomeID) return false;
                    return true;
            }
        }

        /// <summary>
        /// true if the result passes the conditions for failing this step
        /// </summary>
        public bool IsFailingResult(TestResult result)
        {
            if (result == null) return false;
            if (result.Result != Result.Fail) return false;
            // A failure with no outcome ID matches every fail branch.
            if (String.IsNullOrEmpty(result.FailOutcomeID)) return true;
            // A failure with an outcome ID only takes the branch whose prior outcome has the same
            // ID.
            if (result.FailOutcomeID != PriorStepOutcomeID) return false;
            return true;
        }

        /// <summary>
        /// true if the outcome passes the conditions for failing this step
        /// </summary>
        public bool MatchesPriorOutcome(TestOutcome outcome)
        {
            if (outcome == null) return false;
            // Compares by name against the outcome ID that led to this step. The comparison is
            // ordinal and case-sensitive.
            if (PriorStepOutcomeID != outcome.Name) return false;
            return true;
        }

        /// <summary>
        /// Execute scripts for a certain state switch on the prior steps that have been followed
        /// to get to this step.
        /// </summary>
        /// <param name="diagnosticProcedure">The current diagnostic procedure.</param>
        /// <param name="objectScripts">Scripts to add.</param>
        /// <param name="projectData"></param>
        /// <param name="actionType">The state switch to execute.</param>
        public void ExecuteScripts(DiagnosticProcedure diagnosticProcedure, List<ObjectScript> objectScripts, ProjectData projectData, ScriptActionType actionType)
        {
            // For description state switches, only the nearest matching script is wanted. Each
            // later stage is skipped once objectScripts is non-empty.
            bool isDescription = actionType.IsDescriptionType();

            // check if any scripts have this switch
            Scripts.RemoveByActionType(objectScripts, actionType);

            // skip this obj if it has been executed before
            if (isDescription && objectScripts.Count > 0)
                return;

            // execute my scripts
            switch (Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    // find the test and run its scripts for this switch type
                    Test test = projectData.Tests.FindTestByExecution(Execution);
                    if (test != null)
                    {
                        test.Scripts.RemoveByActionType(objectScripts, actionType);
                    }

                    break;
                case ExecutionType.DiagnosticProcedure:
                    // find the diagnostic procedure and run its scripts for this switch type
                    DiagnosticProcedure procedure = null;
                    // The break only leaves the inner loop, so the search goes on through later
                    // strategies. A later procedure with the same ID replaces an earlier match.
                    foreach (DiagnosticStrategy strategy in projectData.DiagnosticStrategies)
                    {
                        foreach (DiagnosticProcedure proc in strategy.DiagnosticProcedures)
                        {
                            if (proc.ID == Execution.ID)
                            {
                                procedure = proc;
                                break;
                            }
                        }
                    }

                    if (procedure != null)
                    {
                        procedure.Scripts.RemoveByActionType(objectScripts, actionType);
                    }

                    break;
                case ExecutionType.MaintenanceProcedure:
                    // run its scripts
                    if (FaultGroup != null)
                    {
                        FaultGroup.Scripts.RemoveByActionType(objectScripts, actionType);
                    }

                    break;
                case ExecutionType.End:
                    break;
            }

            // Stops here once the step or its execution supplied a description script, so earlier
            // steps cannot override it.
            if (isDescription && objectScripts.Count > 0)
                return;

            // execute prior steps
            if (PriorStep != null)
            {
                // Walks back through the chain of prior steps, not just the immediate one.
                AbstractStep.ApplyScriptsToPriorSteps(PriorStep, objectScripts, actionType);
            }

            if (isDescription && objectScripts.Count > 0)
                return;

            // execute diagnostic procedure for this step
            diagnosticProcedure.Scripts.RemoveByActionType(objectScripts, actionType);
        }

        /// <summary>
        /// Execute scripts for a certain state switch on the prior step that was followed
        /// to get to this step.
        /// </summary>
        /// <param name="step">The step to search for.</param>
        /// <param name="objectScripts">Scripts to add.</param>
        /// <param name="actionType">The state switch to execute.</param>
        public static void ApplyScriptsToPriorSteps(AbstractStep step,
            List<ObjectScript> objectScripts,
            ScriptActionType actionType)
        {
            // Iterates up the PriorStep chain instead of recursing, so a long path adds no stack
            // depth. It ends at the first step with no prior step.
            while (true)
            {
                bool isDescription = actionType.IsDescriptionType();

                // check if any scripts have this switch
                foreach (ObjectScript os in step.Scripts)
                {
                    if (os.ScriptAction.type != actionType) continue;

                    // A step script is added unless the list already holds it.
                    if (!objectScripts.Contains(os))
                    {
                        // add this script. For description types one addition is enough, and
                        // the checks below end the walk.
                        objectScripts.Add(os);
                    }

                    // skip this obj if it has been executed before
                    if (objectScripts.Count > 0 && isDescription) break;
                }

                // go back up the diag layer
                if (isDescription && objectScripts.Count > 0 || step.PriorStep == null)
                    return;

                step = step.PriorStep;
            }
        }

        /// <summary>
        /// returns the step itself if it is a DiagnosticStep, and the parent if it
        /// is a child step.
        /// </summary>
        public DiagnosticStep GetDiagnosticStep()
        {
            // Any other subclass yields null, so callers must handle a null result.
            if (this is DiagnosticStep) return (DiagnosticStep)this;
            if (this is ChildStep) return ((ChildStep)this).Parent;
            return null;
        }

        /// <summary>
        /// Traverse the tree based upon various outcomes so that the equivalent root failure
        /// search can be completed.
        /// </summary>
        /// <param name="testResults">The results used for the comparison.</param>
        /// <param name="projectData"></param>
        /// <param name="probChecked">The detection probability of the procedures attempted.</param>
        public void AccumulateFailProbability(TestResults testResults, ProjectData projectData, ref double probChecked)
        {
            // Adds each reached repair's isolated failure probability into probChecked. Each
            // branch recurses into the steps it selects and ends at End steps or at missing links.
            TestResult testResult;

            // get the result of the step
            switch (Execution.ExecutionKind)
            {
                case ExecutionType.Test:

                    // retrieve test result
                    testResult = testResults.GetTestResult(this);

                    // follow the pass path unless the result rules it out
                    if (testResult == null || testResult.Result.HasAlternateOutcome())
                    {
                        if (NextPassStep != null)
                        {
                            NextPassStep.AccumulateFailProbability(testResults, projectData, ref probChecked);
                        }
                    }

                    // only these results continue down the fail path
                    if (testResult != null && !testResult.Result.IsAlternateOutcome()) break;
                    if (NextFailSteps.Count <= 0) break;

                    if (testResult != null && testResult.Result == Result.Fail)
                    {
                        // With a single fail branch no outcome matching is needed. The failure
                        // always continues down it.
                        if (NextFailSteps.Count == 1)
                        {
                            NextFailSteps[0].AccumulateFailProbability(testResults, projectData, ref probChecked);
                            break;
                        }

                        // Look for the next node with a FailOutcomeID
                        // of what this failed with.
                        foreach (AbstractStep nextStep in NextFailSteps)
                        {
                            // Only the first branch whose outcome matches is followed. The return
                            // ends the whole method, because nothing else happens after the
                            // switch.
                            if (!nextStep.IsFailingResult(testResult)) continue;

                            // continue down the path if this path isn't finished yet
                            nextStep.AccumulateFailProbability(testResults, projectData, ref probChecked);

                            return;
                        }

                        break;
                    }

                    // Reached when there is no result, or when the result is an alternate outcome
                    // other than Fail. In that case every fail branch is explored.
                    foreach (AbstractStep nextStep in NextFailSteps)
                    {
                        nextStep.AccumulateFailProbability(testResults, projectData, ref probChecked);
                    }
                    break;
                case ExecutionType.DiagnosticProcedure:

                    // get the diagnostic procedure
                    DiagnosticProcedure subProcedure = 
                        projectData.FirstStrategy.FindProcedureById(Execution.ID);

                    bool detectionFailed = false;
                    if (subProcedure != null)
                    {
                        foreach (AbstractStep questionStep in subProcedure.DetectionSteps)
                        {
                            testResult = testResults.GetTestResult(questionStep);

                            // One failed detection step is enough to mark the sub-procedure as
                            // having detected a failure.
                            if (testResult != null && testResult.Result == Result.Fail)
                            {
                                detectionFailed = true;
                            }
                        }
                    }

                    testResult = testResults.GetTestResult(Execution);
                    bool procedurePassed = testResult != null && testResult.Result == Result.Pass;

                    // if it has been passed, then we need to follow the pass step
                    if (!detectionFailed || procedurePassed)
                    {
                        if (NextPassStep != null)
                        {
                            NextPassStep.AccumulateFailProbability(testResults, projectData, ref probChecked);
                        }
                        break;
                    }

                    // Without the sub-procedure there are no detection steps whose fail paths
                    // could be followed.
                    if (subProcedure == null) break;

                    // follow the detection steps that failed
                    foreach (AbstractStep questionStep in subProcedure.DetectionSteps)
                    {
                        testResult = testResults.GetTestResult(questionStep);

                        if (testResult != null && testResult.Result == Result.Fail)
                        {
                            // Every failed detection step is followed, so several branches can
                            // each add to probChecked.
                            questionStep.AccumulateFailProbability(
                                testResults, projectData, ref probChecked);
                        }
                    }
                    break;
                case ExecutionType.MaintenanceProcedure:

                    // look up the maintenance procedure of this step
                    MaintenanceProcedure mCode = projectData.FindMaintenanceProcedureByID(Execution.ID);
                    if (mCode == null) break;

                    // add the probability of each maintenance action to the total
                    foreach (MaintenanceAction mAction in mCode.Actions)
                    {
                        // Probabilities are summed without a cap. For example, actions with 0.1
                        // and 0.25 raise probChecked by 0.35, and repairs reached along several
                        // paths are added each time.
                        probChecked += mAction.IsolatedFailProb;
                    }
                    break;
                case ExecutionType.End:
                    break;
            }
        }
    }
}
