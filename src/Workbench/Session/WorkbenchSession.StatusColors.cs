/*
 * Chooses which item statuses and suspected failures to paint onto the project design, and also
 * records session actions and raises step messages and commands. SetStatusColors picks its inputs
 * from the design's procedure kind, whether procedures are independent, and the multiple-diagnosis
 * and grouped-status flags, then hands them to the design or to the monitor path. The monitor path
 * colors through the design, then recolors every suspected failure mode and function with either
 * the isolated or the primary-suspect color. The result, test-result and troubleshooting methods
 * act only when the design is a dynamic procedure, and the troubleshooting path appends steps to
 * the current main diagnosis's sequence or to a fallback list. SetStatusColors ends by storing its
 * chosen statuses in ItemStatuses, which later calls read again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows.Forms;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.Suspects;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Reasoner;
using EVRALIX.Xml;
using EVRALIX.Workbench.ActionLog;
using Telerik.WinControls;
using System.Security.Policy;
using System.Security.Permissions;

namespace EVRALIX.Workbench.Session
{
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, EVRALIX.Serialization.IDSISerializer, IDisposable
    {
        /// <summary>
        /// Nothing happens without a design; otherwise the method colors the design, routes to the
        /// monitor path, or clears all status.
        /// </summary>
        private void SetStatusColors()
        {

            DiagnosticProcedureDiagnosis mainDiagnosis = CurrentMainDiagnosis;
            ItemStatuses itemStatuses = null;
            SuspectedFailures suspectedFailures = null;
            ProjectData design = Design;

            if (design != null)
            {

                if (mainDiagnosis != null)
                {
                    // A non-dynamic design keeps the session's own ItemStatuses and pairs them
                    // with the main diagnosis's suspects.
                    if (!design.IsDynamicProcedure)
                    {
                        itemStatuses = ItemStatuses;
                        suspectedFailures = mainDiagnosis.SuspectedFailures;
                    }
                    else if (!mainDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
                    {
                        // Grouped status builds a fresh set from the statuses of each
                        // IndependentDiagnosis, so no single diagnosis's set is changed by the
                        // merge.
                        if (IsGroupedStatus)
                        {
                            itemStatuses = new ItemStatuses();
                            var allItem = new List<ItemStatuses>();
                            foreach (var item in mainDiagnosis.IndependentDiagnosis)
                            {
                                allItem.Add(item.ItemStatuses);
                            }
                            itemStatuses.MergeStatuses(allItem);
                            suspectedFailures = AllSuspectedFailures;

                        }
                        else if (SelectedDiagnosis != null)
                        {
                            itemStatuses = SelectedDiagnosis.ItemStatuses;
                            suspectedFailures = SelectedDiagnosis.SuspectedFailures;
                        }
                    }

                    else if (IsMultipleDiagnosis)
                    {
                        // Here only the suspects are chosen and itemStatuses stays null, so the
                        // coloring is done by the branch at the multiple/grouped check further
                        // down.
                        if (IsGroupedStatus)
                        {
                            suspectedFailures = AllSuspectedFailures;
                        }
                        else if (SelectedDiagnosis != null)
                        {
                            itemStatuses = SelectedDiagnosis.ItemStatuses;
                            suspectedFailures = SelectedDiagnosis.SuspectedFailures;
                        }

                    }
                    else
                    {
                        // Reached for a dynamic design with independent procedures and no multiple
                        // diagnosis, whatever IsGroupedStatus holds.
                        itemStatuses = mainDiagnosis.ItemStatuses;
                        suspectedFailures = mainDiagnosis.SuspectedFailures;
                    }
                }
                else if (IsMultipleDiagnosis)
                {
                    // Without a main diagnosis, only grouped multiple diagnosis picks suspects;
                    // itemStatuses stays null either way.
                    if (IsGroupedStatus)
                    {
                        suspectedFailures = AllSuspectedFailures;
                    }
                }


                // itemStatuses is only non-null when a main diagnosis exists, so the
                // CurrentMainDiagnosis dereference in the next branch's condition relies on that.
                if (itemStatuses != null)
                {
                    if (DiagnosticMode == DiagnosticMode.MonitorTestMode)
                    {
                        SetMonitorItemStatusColors(mainDiagnosis, itemStatuses);
                    }
                    else if (design.IsDynamicProcedure && CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures && !IsMultipleDiagnosis && !IsGroupedStatus)
                    {
                        design.SetStatusColors(ItemStatuses, AllSuspectedFailures, SelectedTest, IsFullyIsolated, true);
                    }
                    else
                    {
                        design.SetStatusColors(itemStatuses, suspectedFailures, SelectedTest, IsFullyIsolated, true);
                    }

                }
                else
                {

                    // Ensures the stored ItemStatuses is non-null before it is passed to the
                    // design.
                    if (CurrentMainDiagnosis != null && CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures && !IsMultipleDiagnosis && !IsGroupedStatus)
                    {
                        if (ItemStatuses == null)
                            ItemStatuses = new ItemStatuses();
                        design.SetStatusColors(ItemStatuses, AllSuspectedFailures, SelectedTest, IsFullyIsolated, true);
                    }
                    else if (IsMultipleDiagnosis || IsGroupedStatus)
                    {
                        design.SetStatusColors(ItemStatuses, AllSuspectedFailures, SelectedTest, IsFullyIsolated, true);

                    }
                    else
                    {
                        // No statuses and no multiple or grouped view, so every status color on
                        // the design is removed.
                        design.ClearStatus();
                    }

                }

                // Runs after both branches, so when itemStatuses is null the stored ItemStatuses
                // becomes null, including one just created at the independent-procedure branch.
                ItemStatuses = itemStatuses;

            }
        }

        /// <summary>
        /// Monitor test mode path: first colors through the design the same way as SetStatusColors,
        /// then repaints each suspect with one shared color and status.
        /// </summary>
        private void SetMonitorItemStatusColors(DiagnosticProcedureDiagnosis diagnosis, ItemStatuses statuses)
        {
            if (Design == null)
            {
                return;
            }

            ProjectData design = Design;

            if (diagnosis == null || statuses == null)
            {
                return;
            }

            // Fully isolated diagnoses paint suspects as Isolated; otherwise they are
            // PrimarySuspect, and the ObjectStatus below follows the same choice.
            Color suspectColor = IsFullyIsolated ? DefaultColors.Isolated : DefaultColors.PrimarySuspect;
            ObjectStatus suspectStatus = IsFullyIsolated ? ObjectStatus.Isolated : ObjectStatus.PrimarySuspect;

            if (!design.IsDynamicProcedure)
            {
                design.SetStatusColors(statuses, diagnosis.SuspectedFailures, SelectedTest, IsFullyIsolated, true);
            }
            else if (diagnosis.DiagnosticProcedure.IsIndependentProcedures && !IsMultipleDiagnosis && !IsGroupedStatus)
            {
                // The independent single ungrouped case and the multiple or grouped case both
                // apply the whole ItemStatusesList with AllSuspectedFailures.
                ApplyStatusColorsList(ItemStatusesList, AllSuspectedFailures);
            }
            else if (IsMultipleDiagnosis || IsGroupedStatus)
            {
                ApplyStatusColorsList(ItemStatusesList, AllSuspectedFailures);
            }
            else
            {
                // Unlike the other SetStatusColors calls in this file, this one passes false as
                // the last argument.
                design.SetStatusColors(statuses, diagnosis.SuspectedFailures, SelectedTest, IsFullyIsolated, false);
            }


            try
            {
                // Assigns the allSuspectedFailures field from this diagnosis, so later readers of
                // that field see these suspects.
                allSuspectedFailures = diagnosis.SuspectedFailures;
                // The getter is evaluated inside the try, so an exception from RepairItems is
                // logged by the catch below.
                _ = allSuspectedFailures.RepairItems;

                foreach (RootFailure rf in allSuspectedFailures.SuspectedFailureModes)
                {
                    // The indexer looks the failure mode up by SuspectID; an exception here ends
                    // both loops and is only logged.
                    FailureMode fm = design.FailureModes[rf.SuspectID];
                    // Failure modes without a parent item are skipped and keep the color set
                    // above.
                    if (fm.ParentItemObject != null)
                    {
                        design.SetStatusColor(SuspectItem.FindSuspect(fm, allSuspectedFailures.RepairItems, allSuspectedFailures), suspectColor, suspectStatus);
                    }
                }

                foreach (RootFailure rf in allSuspectedFailures.SuspectedFunctions)
                {
                    Function fnc = design.Functions[rf.SuspectID];
                    if (fnc.ParentItemObject != null)
                    {
                        design.SetStatusColor(SuspectItem.FindSuspect(fnc, allSuspectedFailures.RepairItems, allSuspectedFailures), suspectColor, suspectStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the resource message and not rethrown, so coloring
                // stops partway without reaching the caller.
                Logger.LogError(ExceptionLogger.Describe(ex), WBResourceUtil.GetResourceString("IDS_DIAG_SET_STATUS_COLORS_FAILED", "Set diagnostic status colors failed because {0}."));
            }

        }

        /// <summary>
        /// Clears the design once, then applies each status set in list order with the same
        /// suspects, and finally raises the design-view-changed event.
        /// </summary>
        public void ApplyStatusColorsList(List<ItemStatuses> statusesList, SuspectedFailures suspectedFailures)
        {
            if (Design == null)
            {
                return;
            }

            ProjectData design = Design;
            design.ClearStatus();
            foreach (ItemStatuses statuses in statusesList)
            {
                design.SetStatusColors(statuses, suspectedFailures, SelectedTest, IsFullyIsolated, true);
            }

            OnDesignViewChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns the first secondary diagnosis whose procedure ID matches, or null when none
        /// does.
        /// </summary>
        public DiagnosticProcedureDiagnosis FindSecondaryDiagnosis(int procedureID)
        {
            DiagnosticProcedureDiagnosis retDiag = null;

            foreach (DiagnosticProcedureDiagnosis pd in SecondaryDiagnoses)
            {
                if (pd.Procedure.ID == procedureID)
                {
                    retDiag = pd;
                    break;
                }
            }

            return retDiag;
        }

        /// <summary>
        /// Nothing is logged for a null step or when no backup action is built for it.
        /// </summary>
        public void LogBackupAction(AbstractStep step)
        {
            if (step != null)
            {
                SessionAction action = SessionAction.GetBackupAction(step, UserName);
                if (action != null)
                {
                    ActionLog.Add(action);
                }
            }
        }

        //Add an action message to the action log
        public void LogTestResultAction(TestResult result)
        {
            if (result != null)
            {
                SessionAction action = SessionAction.GetTestResultAction(result, UserName);
                if (action != null)
                {
                    ActionLog.Add(action);
                }
            }
        }

        /// <summary>
        /// Only dynamic procedures get messages; Result values not listed in the switch raise
        /// nothing.
        /// </summary>
        public void RaiseTestResultMessage(Result result, int stepIndex, string stepNum, bool isErrorMsg)
        {
            ProjectData design = Design;

            if (design == null || !design.IsDynamicProcedure)
                return;
            
            switch (result)
            {
                case Result.Inconclusive:
                    // isErrorMsg selects the _REASON resource string only for Inconclusive and
                    // Pass; Aborted and Fail ignore it.
                    OnSetTestResultMessage(new SetTestResultMessageEventArgs(isErrorMsg ? WBResourceUtil.GetResourceString("IDS_STATUS_TEST_INVALID_REASON", "Test Invalid.") : WBResourceUtil.GetResourceString("IDS_STATUS_TEST_INVALID", "Test Invalid."), stepIndex, stepNum));
                    break;
                case Result.Pass:
                    OnSetTestResultMessage(new SetTestResultMessageEventArgs(isErrorMsg ? WBResourceUtil.GetResourceString("IDS_STATUS_TEST_PASSED_REASON", "Test passed.") : WBResourceUtil.GetResourceString("IDS_STATUS_TEST_PASSED", "Test passed."), stepIndex, stepNum));
                    break;
                case Result.Aborted:
                    OnSetTestResultMessage(new SetTestResultMessageEventArgs(WBResourceUtil.GetResourceString("IDS_STATUS_TEST_ABORTED", "Test aborted."), stepIndex, stepNum));
                    break;
                case Result.Fail:
                    OnSetTestResultMessage(new SetTestResultMessageEventArgs(WBResourceUtil.GetResourceString("IDS_STATUS_TEST_FAILED", "Test failed."), stepIndex, stepNum));
                    break;
            }
        }

        /// <summary>
        /// Raises a step message whose default text carries two placeholders, filled from stepIndex
        /// and result by the event args.
        /// </summary>
        public void RaiseCompiledResultMessage(Result resultType, int stepIndex, string result)
        {
            ProjectData design = Design;
            if (design == null || !design.IsDynamicProcedure)
            {
                return;
            }

            Result res = resultType;

            switch (res)
            {
                case Result.Inconclusive:
                    // Both branches raise the same message, so the count of compiled results does
                    // not change the output.
                    if (CollectedTestResults.CompiledResults.Count == 0)
                    {
                        OnSetTestResultMessage(new SetTestResultMessageEventArgs(WBResourceUtil.GetResourceString("IDS_STEP_ACTION_INCONCLUSIVE", "Step {0} [{1}], perform INCONCLUSIVE"), stepIndex, result));
                    }
                    else
                    {
                        OnSetTestResultMessage(new SetTestResultMessageEventArgs(WBResourceUtil.GetResourceString("IDS_STEP_ACTION_INCONCLUSIVE", "Step {0} [{1}], perform INCONCLUSIVE"), stepIndex, result));
                    }
                    break;

                case Result.Pass:
                    if (CollectedTestResults.CompiledResults.Count == 0)
                    {
                        OnSetTestResultMessage(new SetTestResultMessageEventArgs(WBResourceUtil.GetResourceString("IDS_STEP_ACTION_PASS", "Step {0} [{1}], perform PASS"), stepIndex, result));
                    }
                    else
                    {
                        OnSetTestResultMessage(new SetTestResultMessageEventArgs(WBResourceUtil.GetResourceString("IDS_STEP_ACTION_PASS", "Step {0} [{1}], perform PASS"), stepIndex, result));
                    }
                    break;
                case Result.Aborted:
                    OnSetTestResultMessage(new SetTestResultMessageEventArgs(WBResourceUtil.GetResourceString("IDS_STEP_ACTION_ABORTED", "Step {0} [{1}], perform ABORTED"), stepIndex, result));
                    break;
                case Result.Fail:
                    OnSetTestResultMessage(new SetTestResultMessageEventArgs(WBResourceUtil.GetResourceString("IDS_STEP_ACTION_FAIL", "Step {0} [{1}], FAIL"), stepIndex, result));
                    break;
            }
        }

        /// <summary>
        /// Maps a step result to a monitor command for dynamic procedures, recording Inconclusive
        /// and Pass steps in the troubleshooting sequence.
        /// </summary>
        public void SendTroubleshootingCommandForResult(Result resultType, int stepIndex, string result)
        {
            ProjectData design = Design;
            if (design == null || !design.IsDynamicProcedure)
            {
                return;
            }

            Result res = resultType;

            switch (res)
            {
                case Result.Inconclusive:
                    {
                        // stepIndex is used as a step ID; when no step matches, nothing is
                        // recorded but the command is still raised.
                        AbstractStep currentStep = design.DynamicProcedure.DiagnosticSteps.GetStepFromID(stepIndex);
                        if (currentStep != null)
                        {
                            // The repeat check runs whenever the sequence already holds a step.
                            // With an empty sequence the step is simply appended.
                            if (DynamicTroubleshootingSequence.Count > 0)
                            {
                                // Only the last entry is compared, so a step already seen earlier
                                // is appended again: with [A, B], step B leaves it unchanged while
                                // step A gives [A, B, A] with A's PriorStep set to B.
                                AbstractStep laststep = DynamicTroubleshootingSequence[DynamicTroubleshootingSequence.Count - 1];
                                if (currentStep != laststep)
                                {
                                    currentStep.PriorStep = DynamicTroubleshootingSequence[DynamicTroubleshootingSequence.Count - 1];
                                    DynamicTroubleshootingSequence.Add(currentStep);
                                }
                            }
                            else
                            {
                                DynamicTroubleshootingSequence.Add(currentStep);
                            }
                        }
                        // Inconclusive is announced as MonitorStepStarted, whereas Pass below is
                        // MonitorStepFinished.
                        OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.MonitorStepStarted));
                    }
                    break;

                case Result.Pass:
                    {
                        AbstractStep currentStep = design.DynamicProcedure.DiagnosticSteps.GetStepFromID(stepIndex);
                        if (currentStep != null)
                        {
                            // Same append rule as the Inconclusive case: skip a repeat of the last
                            // step, otherwise link PriorStep to it and append.
                            if (DynamicTroubleshootingSequence.Count > 0)
                            {
                                AbstractStep laststep = DynamicTroubleshootingSequence[DynamicTroubleshootingSequence.Count - 1];
                                if (currentStep != laststep)
                                {
                                    currentStep.PriorStep = DynamicTroubleshootingSequence[DynamicTroubleshootingSequence.Count - 1];
                                    DynamicTroubleshootingSequence.Add(currentStep);
                                }
                            }
                            else
                            {
                                DynamicTroubleshootingSequence.Add(currentStep);
                            }
                        }
                        OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.MonitorStepFinished));
                    }
                    break;

                case Result.Aborted:
                    // Aborted raises a command without recording the step in the sequence.
                    OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.MonitorStepActionStarted));
                    break;

                case Result.Fail:
                    // Fail sends no command; it raises the FAIL step message instead.
                    OnSetTestResultMessage(new SetTestResultMessageEventArgs(WBResourceUtil.GetResourceString("IDS_STEP_ACTION_FAIL", "Step {0} [{1}], FAIL"), stepIndex, result));
                    break;
            }
        }

        /// <summary>
        /// Without a current main diagnosis this returns _dynamicDummySequence, so steps appended
        /// then are not attached to any diagnosis.
        /// </summary>
        public List<AbstractStep> DynamicTroubleshootingSequence
        {
            get
            {
                if (CurrentMainDiagnosis != null)
                {
                    return CurrentMainDiagnosis.DynamicTroubleshootingSequence;
                }
                return _dynamicDummySequence;
            }
        }

        /// <summary>
        /// Returns null when either argument is null or when no action is built; otherwise the
        /// logged action is returned to the caller.
        /// </summary>
        public SessionAction LogFaultGroupRepair(AbstractStep step, FaultGroup faultGroup, string hint)
        {
            if (step == null || faultGroup == null)
                return null;
            // The action is built from step.GetDiagnosticStep() rather than from the step that was
            // passed in.
            SessionAction sessionAction = SessionAction.GetFaultGroupRepair(step.GetDiagnosticStep(), faultGroup, UserName, Design, hint);
            if (sessionAction != null)
            {
                ActionLog.Add(sessionAction);
            }

            return sessionAction;
        }

        public void LogTestResultsImport(TestResults results, TestResultsType source, string importFile, DateTime importTime)
        {
            // Dynamic commands for the results are sent before the import action is logged.
            SendDynamicCommandsForResults(results);

            SessionAction sessionAction = SessionAction.GetImportAction(source, importFile, importTime, UserName);
            if (sessionAction != null)
            {
                ActionLog.Add(sessionAction);
            }
        }

        public void LogTestResultsImportNow(TestResults results, TestResultsType source, string importFile)
        {
            SendDynamicCommandsForResults(results);

            // Same as LogTestResultsImport except the import time is the local clock at the moment
            // of logging.
            SessionAction sessionAction = SessionAction.GetImportAction(source, importFile, DateTime.Now, UserName);
            if (sessionAction != null)
            {
                ActionLog.Add(sessionAction);
            }
        }

    }
}
