/*
 * Turns test outcomes and suspect XML into session state: it sends a result message per test when
 * the design runs a dynamic procedure, appends structural actions to the action log, moves the
 * current step, and rebuilds the suspect collections held in CurrentSuspectedFailures. The suspect
 * loaders share one pattern: clear the affected lists, compile the collected test results, and if
 * nothing compiled raise the suspects or connections event and stop. Otherwise they parse the XML
 * with MlReader.LoadDetailType and copy the parsed object into CurrentSuspectedFailures.
 * LoadSuspectedFailures also keeps each earlier repair item's isolated probability, and when the
 * XML lists suspects but no repair items it derives repair items from their parent items.
 */
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Serialization;
using EVRALIX.Workbench.ActionLog;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using EVRALIX.Project.Maintenance;

namespace EVRALIX.Workbench.Session
{
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSISerializer, IDisposable
    {
        #region Design

        /// <summary>
        /// Set by callers and consumed by RefreshDisplay, which raises the step-changed event only
        /// while this flag is true and clears it first.
        /// </summary>
        public bool DisplayNeedsUpdate { get; set; }
        #endregion

        /// <summary>
        /// Does nothing when results or Design is null or the design is not a dynamic procedure.
        /// For each result it picks a resolved message string by Result, and for Pass and Fail also
        /// by OutcomeType, then raises OnSetTestResultMessage with the test's integer ID and fail
        /// outcome ID. A Result value outside the four handled cases sends no message.
        /// </summary>
        private void SendDynamicCommandsForResults(TestResults results)
        {
            if (results == null || Design == null || !Design.IsDynamicProcedure)
                return;
            foreach (TestResult item in results)
            {
                switch (item.Result)
                {
                    case Result.Pass:
                        switch (item.OutcomeType)
                        {
                            case OutcomeType.Unknown:
                            case OutcomeType.Sequence:
                            // The default label shares this branch, so any outcome type other than
                            // ODR, ODF or HM gets the same pass message as Unknown and Sequence.
                            default:
                                this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(46175), item.Test_Int_ID, item.FailOutcomeID));
                                break;
                            case OutcomeType.ODR:
                                this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(46468), item.Test_Int_ID, item.FailOutcomeID));
                                break;
                            case OutcomeType.ODF:
                                this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(36262), item.Test_Int_ID, item.FailOutcomeID));
                                break;
                            case OutcomeType.HM:
                                this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(36282), item.Test_Int_ID, item.FailOutcomeID));
                                break;
                        }
                        break;
                    case Result.Fail:
                        switch (item.OutcomeType)
                        {
                            case OutcomeType.Unknown:
                            case OutcomeType.Sequence:
                            // As with passes, any outcome type other than ODR, ODF or HM falls
                            // into this generic fail message.
                            default:
                                this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(36537), item.Test_Int_ID, item.FailOutcomeID));
                                break;
                            case OutcomeType.ODR:
                                this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(36484), item.Test_Int_ID, item.FailOutcomeID));
                                break;
                            case OutcomeType.ODF:
                                this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(36576), item.Test_Int_ID, item.FailOutcomeID));
                                break;
                            case OutcomeType.HM:
                                this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(36594), item.Test_Int_ID, item.FailOutcomeID));
                                break;
                        }
                        break;
                    // Unknown and Skip results ignore OutcomeType and always send one fixed
                    // message each.
                    case Result.Unknown:
                        this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(36838), item.Test_Int_ID, item.FailOutcomeID));
                        break;
                    case Result.Skip:
                        this.OnSetTestResultMessage(new SetTestResultMessageEventArgs(StringResolver.GetString(34517), item.Test_Int_ID, item.FailOutcomeID));
                        break;
                }
            }
        }

        #region Session Structural Events

        /// <summary>
        /// Add a structural change session step for the repair action
        /// </summary>
        /// <param name="searchResults">The FAILURE MODE that was repaired</param>
        public void RecordRepairAction(Test test, RootFailureCollection searchResults)
        {
            // Any missing argument or design makes this a silent no-op, so nothing is logged.
            if (test == null || Design == null || searchResults == null)
                return;

            // The factory may return null, and only a non-null action is added; the other
            // recorders below follow the same rule.
            SessionAction action = SessionAction.GetRepairAction(test, UserName, Design, searchResults);
            if (action != null)
                ActionLog.Add(action);
        }

        public void RecordSetModel(string modelID)
        {
            // modelID is not checked here; whatever the factory returns is logged unless it is
            // null.
            SessionAction action = SessionAction.GetSessionActionForSetModel(modelID, UserName);

            if (action != null)
                ActionLog.Add(action);
        }
        public void RecordSetUnitId(string unitID)
        {
            SessionAction action = SessionAction.GetSessionActionForSetUnitID(unitID, UserName);

            if (action != null)
                ActionLog.Add(action);
        }
        internal void AddSessionActionForBeginTroubleshootingNow()
        {
            // The action is stamped with the local time at the moment of the call, together with
            // the session user name.
            SessionAction action = SessionAction.GetSessionActionForBeginTroubleshooting(DateTime.Now, UserName);

            if (action != null)
                ActionLog.Add(action);
        }
        internal void AddSessionActionForRestartTroubleshootingNow()
        {
            SessionAction action = SessionAction.GetSessionActionForRestartTroubleshooting(DateTime.Now, UserName);

            if (action != null)
                ActionLog.Add(action);
        }
        /// <summary>
        /// Unlike the other recorders, no user name is passed to the factory; only the IDs, the
        /// text and the current local time go into the action.
        /// </summary>
        public void RecordComment(string testId, string prompID, string functionID, string comment)
        {
            // The comment action is built and added to the action log.
            SessionAction action = SessionAction.GetSessionActionForComment(testId, prompID, functionID, comment, DateTime.Now);

            if (action != null)
                ActionLog.Add(action);
        }

        #endregion Session Structural Events

        public void RefreshDisplay()
        {
            if (DisplayNeedsUpdate)
            {
                // The flag is cleared before the event is raised, so a handler that sets it again
                // leaves it true for the next RefreshDisplay call.
                DisplayNeedsUpdate = false;
                OnCurrentStepChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// testId must parse as an integer; null or non-numeric input returns without changing
        /// anything. An ID with no matching test rebuilds the maintenance start step instead of
        /// moving to a diagnostic step.
        /// </summary>
        public void SetCurrentStep(string testId)
        {
            int tid;
            if (testId == null || !int.TryParse(testId, out tid))
                return;

            // Design is used without a null check here, and the lookup result is treated as null
            // when no test has this ID.
            Test test = Design.Tests[tid];

            if (test == null)
                BuildMaintenanceProcedure();
            else
            {
                // The dynamic procedure step is looked up by the test's ID through the _design
                // field rather than the Design property used above.
                AbstractStep newStep = _design.DynamicProcedure.DiagnosticSteps[test.ID];
                if (newStep != null)
                {
                    // Choosing the step that is already current returns early, so its name and
                    // prior link are left as they were.
                    if (newStep == this.CurrentStep)
                        return;

                    // The step is named after the next position in the sequence: with three steps
                    // already recorded it becomes "Restart Step 4" and links back to the step at
                    // index 2.
                    int stepID = DynamicTroubleshootingSequence.Count;
                    stepID += 1;
                    string stepName = string.Format("Restart Step {0}", stepID);
                    newStep.Name = stepName;
                    if (DynamicTroubleshootingSequence.Count > 0)
                        newStep.PriorStep = DynamicTroubleshootingSequence[DynamicTroubleshootingSequence.Count - 1];
                    else
                        newStep.PriorStep = null;
                }
                // CurrentStep is assigned even when no diagnostic step exists for the test, which
                // makes it null.
                CurrentStep = newStep;
            }
        }

        /// <summary>
        /// Creates a fresh start step with ID 0, whose fault group uses the restart button text and
        /// always retests, and gives it a maintenance execution; it becomes CurrentStep.
        /// </summary>
        public void BuildMaintenanceProcedure()
        {
            DiagnosticStep startStep = new DiagnosticStep(0, WinFormStrings.StartTitleText, WinFormStrings.StartGlobalId);

            FaultGroup faultGroup = new FaultGroup();
            faultGroup.ButtonText = WinFormStrings.RestartText;
            faultGroup.RetestBehavior = RetestBehavior.Always;
            faultGroup.FaultGroupBehavior = FaultGroupBehavior.ApplyRetest;
            startStep.SetFaultGroup(faultGroup);

            MaintenanceProcedureExecution maintExec;
            maintExec = new MaintenanceProcedureExecution();
            startStep.SetExecution(maintExec);

            if (DynamicTroubleshootingSequence.Count > 0)  // handle case where process is reset to restart
                startStep.PriorStep = DynamicTroubleshootingSequence[DynamicTroubleshootingSequence.Count - 1];

            CurrentStep = startStep;
        }

        /// <summary>
        /// Performs no calculation itself: it empties the function, failure-mode and repair-item
        /// lists, zeroes the maintenance count and raises OnSuspectsCalculated.
        /// </summary>
        public void RecalculateSuspects()
        {
            CurrentSuspectedFailures.SuspectedFunctions.ClearFailures();
            CurrentSuspectedFailures.SuspectedFailureModes.ClearFailures();
            CurrentSuspectedFailures.RepairItems.ClearFailures();
            CurrentSuspectedFailures.MaintenanceCount = 0;
            OnSuspectsCalculated(EventArgs.Empty);
        }

        public void LoadSuspectedFailures(string testResultsXml)
        {
            // remove any actions every time suspects are calculated
            CurrentSuspectedFailures.SuspectedFailureModes.ClearFailures();
            CurrentSuspectedFailures.SuspectedFunctions.ClearFailures();

            // Earlier repair items are kept by SuspectID before clearing so their IsolatedFailProb
            // can be reused below. Add throws on a duplicate SuspectID, and the cast throws if an
            // entry is not a RepairItem.
            Dictionary<int, RepairItem> suspectFailures = new Dictionary<int, RepairItem>();
            foreach (RootFailure rootFailure in CurrentSuspectedFailures.RepairItems)
                suspectFailures.Add(rootFailure.SuspectID, (RepairItem)rootFailure);

            // remove any actions every time suspects are calculated
            CurrentSuspectedFailures.RepairItems.ClearFailures();
            // By this point all three suspect lists are already cleared, so an empty compile
            // leaves them empty and only raises the event.
            CollectedTestResults.CompileResults();
            if (CollectedTestResults.CompiledResults.Count == 0)
            {
                OnSuspectsCalculated(EventArgs.Empty);
                return;
            }

            // The design is not passed to the reader here, unlike LoadSuspectsFromDetail.
            SuspectedFailures suspectedFailures = MlReader.LoadDetailType<SuspectedFailures>(StringResolver.GetString(39728), testResultsXml, null);
            // Repair items are derived only when the XML names failure modes or functions but no
            // repair items; otherwise the parsed object is copied as it stands.
            if (suspectedFailures != null && suspectedFailures.RepairItems.Count == 0 && (suspectedFailures.SuspectedFailureModes.Count > 0 || suspectedFailures.SuspectedFunctions.Count > 0))
            {
                SortedList<int, WorkbenchSession.RepairItemProb> parentItemList = new SortedList<int, WorkbenchSession.RepairItemProb>();

                foreach (RootFailure failureMode in suspectedFailures.SuspectedFailureModes)
                {
                    // A suspect whose ID is not in the design is skipped.
                    FailureMode fm = Design.FailureModes[failureMode.SuspectID];

                    // failure mode may be NULL if the suspects are being calculate using a BOM different from the one on network
                    if (fm != null)
                    {
                        IItemObject io = fm.ParentItemObject;

                        // The design's repair root item wins; if there is none, the walk climbs
                        // the ancestors until it meets one already in the list. For example, if a
                        // parent C sits under B and B was added by an earlier suspect, this
                        // suspect also maps to B. With no match, the immediate parent is used.
                        IItemObject stopHere = Design.GetRepairRootItem(io);
                        while (stopHere == null && io != null)
                        {
                            if (parentItemList.ContainsKey(io.ID))
                            {
                                stopHere = io;
                                break;
                            }

                            io = io.ParentItemObject;
                        }

                        if (stopHere == null)
                            stopHere = fm.ParentItemObject;

                        // Each item is added once, keyed by its ID, with a starting probability of
                        // 0.0.
                        if (!parentItemList.ContainsKey(stopHere.ID))
                        {
                            parentItemList.Add(stopHere.ID, new WorkbenchSession.RepairItemProb(stopHere, 0.0));                      
                        }
                    }

                }
                // The same walk runs for functions over the same list, so a function can merge
                // into a repair item first added for a failure mode.
                foreach (RootFailure function in suspectedFailures.SuspectedFunctions)
                {
                    EVRALIX.Project.Design.Function fn = Design.Functions[function.SuspectID];

                    // function may be NULL if the suspects are being calculate using a BOM different from the one on network
                    if (fn != null)
                    {
                        IItemObject io = fn.ParentItemObject;

                        IItemObject stopHere = Design.GetRepairRootItem(io);
                        while (stopHere == null && io != null)
                        {
                            if (parentItemList.ContainsKey(io.ID))
                            {
                                stopHere = io;
                                break;
                            }

                            io = io.ParentItemObject;
                        }

                        if (stopHere == null)
                            stopHere = fn.ParentItemObject;

                        if (!parentItemList.ContainsKey(stopHere.ID))
                        {
                            parentItemList.Add(stopHere.ID, new WorkbenchSession.RepairItemProb(stopHere, 0.0));
                        }
                    }
                }

                // update all probs
                foreach (KeyValuePair<int, RepairItemProb> kvp in parentItemList)
                {
                    // An item that existed before keeps its old isolated probability; for example
                    // an item with ID 17 that had 0.4 is recorded again with 0.4. A new item gets
                    // 0.0.
                    double prob = 0.0;
                    if (suspectFailures.ContainsKey(kvp.Value.RepairItem.ID))
                        prob = suspectFailures[kvp.Value.RepairItem.ID].IsolatedFailProb;
                    else
                        prob = kvp.Value.Prob;

                    suspectedFailures.RepairItems.RecordRepairFailure(kvp.Value.RepairItem.ID, IsFullyIsolated, prob);
                }
            }

            // When parsing returns null, the current collections stay as cleared above, and
            // OnSuspectsCalculated is raised only in the empty-results case.
            if (suspectedFailures != null)
                CurrentSuspectedFailures.CopyFrom(suspectedFailures);
        }

        /// <summary>
        /// Only the repair items are cleared before the parsed suspects are copied in; failure
        /// modes and functions are left for CopyFrom to handle.
        /// </summary>
        public void LoadRepairItems(string testResultsXml)
        {
            SuspectedFailures suspects = MlReader.LoadDetailType<SuspectedFailures>(StringResolver.GetString(38647), testResultsXml, null);

            CurrentSuspectedFailures.RepairItems.ClearFailures();
            if (suspects != null)
                CurrentSuspectedFailures.CopyFrom(suspects);
        }

        /// <summary>
        /// The current repair items are not cleared; they are passed to the reader along with the
        /// design.
        /// </summary>
        public void LoadSuspectsFromDetail(string testResultsXml)
        {
            CurrentSuspectedFailures.SuspectedFailureModes.ClearFailures();
            CurrentSuspectedFailures.SuspectedFunctions.ClearFailures();
            CollectedTestResults.CompileResults();

            if (CollectedTestResults.CompiledResults.Count == 0)
            {
                OnSuspectsCalculated(EventArgs.Empty);
                return;
            }

            SuspectedFailures suspectedFailures = MlReader.LoadDetailType<SuspectedFailures>(StringResolver.GetString(38604), testResultsXml, Design, CurrentSuspectedFailures.RepairItems);

            if (suspectedFailures != null)
                CurrentSuspectedFailures.CopyFrom(suspectedFailures);
        }

        /// <summary>
        /// Clears the downstream connections and raises the connections event; nothing is
        /// recalculated here.
        /// </summary>
        public void UpdateDownstreamConnections()
        {
            CurrentSuspectedFailures.DownstreamConnections.Clear();

            OnSuspectedConnectionsUpdated(EventArgs.Empty);
        }

        /// <summary>
        /// Clears the upstream connections and raises the same connections event.
        /// </summary>
        public void UpdateUpstreamConnections()
        {
            CurrentSuspectedFailures.UpdstreamConnections.Clear();

            OnSuspectedConnectionsUpdated(EventArgs.Empty);
        }

        /// <summary>
        ///  Parses the test results for suspects connections
        /// </summary>
        public void LoadSuspectedConnections(string testResultsXml)
        {
            // The XML is parsed before the results are compiled, so parsing happens even when
            // nothing has compiled.
            SuspectedConnections ctrSuspConnections = MlReader.LoadDetailType<SuspectedConnections>(StringResolver.GetString(37807), testResultsXml, null);

            CollectedTestResults.CompileResults();
            if ((CollectedTestResults.CompiledResults.Count == 0))
            {
                OnSuspectedConnectionsUpdated(EventArgs.Empty);
                return;
            }
            else
            {
                // Connections are added to the existing ones rather than replacing them, so the
                // Update methods above are the way to clear them; a null parse adds nothing, and
                // the event is still raised.
                if (ctrSuspConnections != null)
                    CurrentSuspectedFailures.AddConnections(ctrSuspConnections);

            }
            OnSuspectedConnectionsUpdated(EventArgs.Empty);
        }
    }
}
