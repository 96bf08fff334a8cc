/*
 * Loads workspace files into the workbench session and applies them to its diagnostic state. The
 * test sequence file rebuilds the dynamic troubleshooting chain: matching design steps are renamed
 * and linked to the step before them, then linked forward by pass or fail using the compiled test
 * results. The reasoner results file checks the collected test results, adding, replacing or
 * confirming them and removing any left unconfirmed. Three loaders set a flag from the file name
 * alone; the isolation loader then calls CalculateSuspects, which can build a final step from the
 * current suspects. Item statuses are replaced from their own file, and design colours are
 * reapplied after suspect and status changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;
using EVRALIX.Workbench.Reports;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Serialization;
using System.Collections;
using EVRALIX.Reports;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Maintenance;
using EVRALIX.Common;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Session
{
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSISerializer, IDisposable
    {
        /// <summary>
        /// Read once from a resource array when the type is first initialised, then narrowed to
        /// short.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        /// <summary>
        /// Populates the <see cref="DynamicTroubleshootingSequence"/> by reading #.xwks1.
        /// </summary>
        /// <param name="xwks1FilePath"></param>
        public void LoadTestSequence(string xwks1FilePath)
        {
            // The file is parsed before anything is cleared, so if parsing throws, the existing
            // sequence and design steps stay as they were.
            TestSequence sequence = MlReader.LoadDetailType<TestSequence>("test_sequencing", xwks1FilePath);
            DynamicTroubleshootingSequence.Clear();
            // Resets every design step so that steps missing from the new sequence do not keep a
            // name, predecessor or detection flag from an earlier load.
            foreach (AbstractStep designStep in Design.DynamicProcedure.DiagnosticSteps)
            {
                designStep.Name = StringResolver.GetString(37829);
                designStep.PriorStep = null;
                designStep.IsDetectionTest = false;
            }
            // Only entries that match a design step use up a number. For example, entries for
            // tests 7, 99 (no step) and 12 give "* Step 1" and "* Step 2". A consecutive repeat
            // still renames its step and uses up a number before it is skipped.
            int stepNumber = 1;
            for (int index = 0; index < sequence.Count; ++index)
            {
                TestSeqResult result = sequence[index];
                // Entries whose test ID has no design step are ignored completely.
                AbstractStep step = Design.DynamicProcedure.DiagnosticSteps.GetByTestID(result.TestID);
                if (step != null)
                {
                    step.Name = "* Step " + stepNumber++;
                    AbstractStep previousStep = null;
                    if (step != null)
                    {
                        if (DynamicTroubleshootingSequence.Count > 0)
                        {
                            previousStep = DynamicTroubleshootingSequence[DynamicTroubleshootingSequence.Count - 1];
                            // Only a repeat of the step just before is dropped. A step that comes
                            // back later is appended again, and its PriorStep is overwritten with
                            // the later predecessor.
                            if (step == previousStep)
                            {
                                continue;
                            }
                            step.PriorStep = previousStep;
                        }
                        DynamicTroubleshootingSequence.Add(step);
                    }
                }
            }
            // Second pass. Steps up to and including the first failing one are marked as detection
            // tests. For example, the results Pass, Pass, Fail, Pass flag the first three steps
            // and not the fourth.
            bool failureDetected = false;
            int stepCount = DynamicTroubleshootingSequence.Count;
            TestResults cts = CollectedTestResults.CompiledResults;
            for (int stepIndex = 0; stepIndex < stepCount; ++stepIndex)
            {
                AbstractStep current = DynamicTroubleshootingSequence[stepIndex];
                // A step with no compiled result gets no forward link and is not flagged.
                TestResult tr = cts.GetByTestID(current.Execution.ID);
                // The last step has no next step. A pass there sets NextPassStep to null, and a
                // fail adds a null entry to NextFailSteps.
                AbstractStep nextStep = stepIndex < stepCount - 1 ? DynamicTroubleshootingSequence[stepIndex + 1] : null;
                if (tr != null)
                {
                    // Results other than Pass and Fail leave the step unchanged and do not count
                    // as the first failure.
                    switch (tr.Result)
                    {
                        case Result.Pass:
                            current.NextPassStep = nextStep;
                            if (!failureDetected)
                            {
                                current.IsDetectionTest = true;
                            }
                            break;
                        case Result.Fail:
                            current.NextFailSteps.Add(nextStep);
                            if (!failureDetected)
                            {
                                failureDetected = true;
                                current.IsDetectionTest = true;
                            }
                            break;
                    }
                }
            }
            // A current step that is not in the rebuilt chain, such as the final step made by
            // CalculateSuspects, is attached after the new last step.
            if (CurrentStep != null && DynamicTroubleshootingSequence.Count > 0 && !DynamicTroubleshootingSequence.Contains(CurrentStep))
            {
                CurrentStep.PriorStep = DynamicTroubleshootingSequence[DynamicTroubleshootingSequence.Count - 1];
            }
        }
        /// <summary>
        /// Reads the reasoner results from the given X_wks2.xml and reconciles them with the collected test results.
        /// Collected test results that are not confirmed by the reasoner results are removed.
        /// </summary>
        /// <param name="xwks2FilePath"></param>
        public void ApplyReasonerResults(string xwks2FilePath)
        {
            // Every compiled result starts out unconfirmed. Reasoner entries confirm the ones they
            // match, and any still unconfirmed at the end are removed.
            foreach (TestResult tr in CollectedTestResults.CompiledResults)
                tr.Validated = false;
            ReasonerResults results = MlReader.LoadDetailType<ReasonerResults>("reasoner_results", xwks2FilePath);
            TestResults cts = CollectedTestResults.CompiledResults;
            foreach (ReasonerResult result in results)
            {
                Result testStatus = result.Status;
                TestResult previousCollectedTestResult = cts.GetByTestID(result.TestID);
                // Only Pass, Fail and Skip entries act. Any other status neither adds nor confirms
                // anything, so an existing collected result for that test is removed later.
                switch (testStatus)
                {
                    case Result.Pass:
                    case Result.Fail:
                    case Result.Skip:
                        break;
                    default:
                        continue;
                }
                // Attribution defaults to Operator. A Sequence outcome gives Unknown, ODF, ODR and
                // HM give Automated, and any other outcome stays Operator.
                ResultBy resultBy = ResultBy.Operator;
                switch (result.OutcomeType)
                {
                    case OutcomeType.Sequence:
                        resultBy = ResultBy.Unknown;
                        break;
                    case OutcomeType.ODF:
                    case OutcomeType.ODR:
                    case OutcomeType.HM:
                        resultBy = ResultBy.Automated;
                        break;
                }
                if (previousCollectedTestResult == null)
                {
                    // If there is no test result yet
                    TestResult tr = new TestResult(Design.Tests.GetByID(result.TestID), resultBy, result.Status, DateTime.Now, DateTime.Now, "", "", result.OutcomeType);
                    CollectedTestResults.CurrentGuidedResults.Add(tr);
                }
                else
                {
                    // A matching status only confirms the existing result and leaves its data
                    // unchanged.
                    if (previousCollectedTestResult.Result == result.Status)
                    {
                        // If the statuses are the same validate the test result
                        previousCollectedTestResult.Validated = true;
                    }
                    else
                    {
                        // A conflicting status also counts as confirmed, because the reasoner's
                        // status replaces it rather than the test being dropped.
                        previousCollectedTestResult.Validated = true;
                        if (previousCollectedTestResult.ResultBy != ResultBy.Unknown)
                        {
                            // Remove the previously collected result and replace it with the reasoner's status.
                            CollectedTestResults.RemoveResultsByTestId(result.TestID);
                            // The replacement keeps the old times, value, fail outcome ID and
                            // outcome type. It takes the reasoner's status and the attribution
                            // worked out above.
                            previousCollectedTestResult = new TestResult(previousCollectedTestResult.Test, resultBy, result.Status,
                                previousCollectedTestResult.StartDateTime, previousCollectedTestResult.EndDateTime, previousCollectedTestResult.ResultValue,
                                previousCollectedTestResult.FailOutcomeID, previousCollectedTestResult.OutcomeType);
                            // Add it to the list of guided results
                            CollectedTestResults.CurrentGuidedResults.Add(previousCollectedTestResult);
                        }
                        else
                        {
                            // If the Result by for the collected test is unknown.  Override data derived from previous algorithm
                            CollectedTestResults.CurrentGuidedResults.UpdateByTestID(previousCollectedTestResult.Test, result.Status, ResultBy.Unknown,
                                previousCollectedTestResult.StartDateTime, previousCollectedTestResult.EndDateTime, previousCollectedTestResult.ResultValue,
                                previousCollectedTestResult.FailOutcomeID, result.OutcomeType);
                        }
                    }
                }
            }
            // Check for any collected tests that were not validated.
            bool removedResults = false;
            // Results are recompiled and the diagnosis-changed event is raised only if at least
            // one result was removed.
            foreach (TestResult check in CollectedTestResults.CompiledResults)
            {
                if (!check.Validated)
                {
                    removedResults = true;
                    CollectedTestResults.RemoveResultsForTest(check.Test);
                }
            }
            if (removedResults)
            {
                CollectedTestResults.CompileResults();
                OnSelectedDiagnosisChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Matches a strategy against the session's current strategy ID.
        /// </summary>
        private bool IsStrategyCurrent(EVRALIX.Project.Diagnostics.DiagnosticStrategy strat) { return strat.ID == DiagnosticStrategy; }
        /// <summary>
        /// Matches a procedure against the session's current procedure ID.
        /// </summary>
        private bool IsProcedureCurrent(EVRALIX.Project.Diagnostics.DiagnosticProcedure proc) { return proc.ID == DiagnosticProcedure; }
        /// <summary>
        /// Sets the <see cref="IsFullyIsolated"/> flag from the file name and then calculates the suspects.
        /// </summary>
        /// <param name="xwks3FilePath"></param>
        public void LoadFullyIsolated(string xwks3FilePath)
        {
            // The body runs at most once, and only for a non-empty path. The name "x_wks3.1.xml"
            // sets the flag and "x_wks3.xml" clears it. Any other name, or an empty path, leaves
            // the flag as it was. The match is exact, case-sensitive and ignores the directory.
            for (bool isZero = String.IsNullOrEmpty(xwks3FilePath); !isZero; isZero = true)
            {
                string fileName = System.IO.Path.GetFileName(xwks3FilePath);
                for (string settingKey = fileName; true; settingKey = fileName)
                {
                    if (settingKey == "x_wks3.1.xml")
                    {
                        _isFullyIsolated = true;
                        break;
                    }
                    if (settingKey != "x_wks3.xml")
                    {
                        break;
                    }
                    _isFullyIsolated = false;
                    break;
                }
            }
            // Suspects are recalculated whether or not the flag changed.
            CalculateSuspects();
        }
        /// <summary>
        /// Checks to see if the <see cref="CanUndoDynamic"/> flag was set true or false.
        /// </summary>
        /// <param name="xwks4FilePath"></param>
        public void LoadCanUndoDynamic(string xwks4FilePath)
        {
            // "x_wks4.1.xml" sets the flag and returns. Any other name ends the single pass and
            // falls through to the "x_wks4.0.xml" check below. Other names leave the flag
            // unchanged.
            for (bool isZero = String.IsNullOrEmpty(xwks4FilePath); !isZero; isZero = true)
            {
                if (System.IO.Path.GetFileName(xwks4FilePath) != "x_wks4.1.xml")
                {
                    continue;
                }
                CanUndoDynamic = true;
                return;
            }
            // A null or empty path reaches here and matches nothing, so the flag stays as it was.
            if (System.IO.Path.GetFileName(xwks4FilePath) == "x_wks4.0.xml")
            {
                CanUndoDynamic = false;
            }
        }
        /// <summary>
        /// Checks to determine if the XWKS5 was populated by an xwks1 or a new xwks5 file.
        /// </summary>
        /// <param name="xwks5FilePath"></param>
        public void LoadTroubleshootingEnabled(string xwks5FilePath)
        {
            // Same pattern as LoadCanUndoDynamic: "x_wks5.1.xml" sets IsAvailable, "x_wks5.0.xml"
            // clears it, and any other name or an empty path leaves it unchanged.
            for (bool isZero = String.IsNullOrEmpty(xwks5FilePath); !isZero; isZero = true)
            {
                if (System.IO.Path.GetFileName(xwks5FilePath) != "x_wks5.1.xml")
                {
                    continue;
                }
                IsAvailable = true;
                return;
            }
            if (System.IO.Path.GetFileName(xwks5FilePath) == "x_wks5.0.xml")
            {
                IsAvailable = false;
            }
        }
        #region Post-Processing Functions
        //For a fully isolated Dynamic Design a final step holding the current suspects is set as the current step.
        public void CalculateSuspects()
        {
            WorkbenchDiagnostic wbd = Diagnostic;
            // With no diagnostic or a non-dynamic design, nothing is done: no event is raised and
            // colours are not reapplied.
            if (wbd == null)
            {
                return;
            }
            if (!Diagnostic.Design.IsDynamicProcedure)
            {
                return;
            }
            // When not fully isolated, CurrentStep is left alone, but the suspects event and
            // colour update still run.
            if (IsFullyIsolated)
            {
                // The final step uses ID 0 and carries fixed text rather than a test.
                DiagnosticStep finalStep = new DiagnosticStep(0, "Isolation Complete.", "No possible repairs available.");
                FaultGroup fg = new FaultGroup();
                // The fault group restarts and aborts rather than offering repairs. Its button
                // uses the restart text.
                fg.RetestBehavior = RetestBehavior.Restart;
                fg.FaultGroupBehavior = FaultGroupBehavior.Abort;
                fg.ButtonText = WinFormStrings.RestartText;
                SuspectedFailures suspects = CurrentSuspectedFailures;

                // Only suspect IDs are copied, so the fault group reflects the suspects as they
                // are at this moment.
                foreach (RootFailure rootFailureMode in suspects.SuspectedFailureModes)
                    fg.RootFailureMode_IDs.Add(rootFailureMode.SuspectID);
                // Add all of the RootFailures
                foreach (RootFailure rootFunction in suspects.SuspectedFunctions)
                    fg.RootFunction_IDs.Add(rootFunction.SuspectID);
                finalStep.SetFaultGroup(fg);
                MaintenanceProcedureExecution mpe = new MaintenanceProcedureExecution();
                finalStep.SetExecution(mpe);
                // Links back to the end of the current chain. A later LoadTestSequence links it
                // again to the new last step.
                if (DynamicTroubleshootingSequence.Count > 0)
                    finalStep.PriorStep = DynamicTroubleshootingSequence[DynamicTroubleshootingSequence.Count - 1];
                CurrentStep = finalStep;
            }
            OnSuspectsCalculated(EventArgs.Empty);
            ApplyDesignColors();
        }

        public void LoadItemStatuses(string itemStatusesFilePath)
        {
            // Statuses are cleared before the file is read, so a failed read leaves them empty.
            _itemStatuses.ClearStatuses();
            var sessionItemStatuses = MlReader.LoadDetailType<EVRALIX.Project.Diagnostics.ItemStatusData>("item_statuses", itemStatusesFilePath);
            _itemStatuses.MergeItemStatusData(sessionItemStatuses);
            ApplyDesignColors();
        }
        #endregion Post-Processing Functions

        /// <summary>
        /// Pairs a repair item with a probability value.
        /// </summary>
        private class RepairItemProb
        {
            public double Prob { get; set; }
            public IItemObject RepairItem { get; set; }

            public RepairItemProb(IItemObject repairItem, double prob)
            {
                RepairItem = repairItem;
                Prob = prob;
            }
        }

        /// <summary>
        /// One entry of a test sequence file. The defaults of ID -1 and NotTested remain when the
        /// file gives no ID or status.
        /// </summary>
        private class TestSeqResult : IXmlReader, IXmlReaderPreProcess
        {
            public int TestID { get; set; }
            public TestStatus Status { get; set; }
            public OutcomeType OutcomeType { get; set; }

            public TestSeqResult()
            {
                TestID = -1;
                Status = TestStatus.NotTested;
            }

            /// <summary>
            /// Handles two child elements, the test ID and the status text, and returns false for
            /// any other element.
            /// </summary>
            public bool Import(MlReader reader, string elementName)
            {
                if (string.Equals(elementName, StringResolver.GetString(10203)))
                {
                    TestID = reader.ReadInt(elementName);
                    return true;
                }
                if (!string.Equals(elementName, StringResolver.GetString(9996)))
                {
                    return false;
                }
                // Each status string maps to a status and an outcome type. The first two branches
                // each accept either of two strings. Unrecognised text keeps the previous status
                // and outcome type but is still reported as handled.
                string statusText = reader.ReadString(elementName);
                if (string.Equals(statusText, StringResolver.GetString(10005)) || string.Equals(statusText, StringResolver.GetString(10080)))
                {
                    Status = TestStatus.Pass;
                    OutcomeType = OutcomeType.Sequence;
                }
                else if (string.Equals(statusText, StringResolver.GetString(10068)) || string.Equals(statusText, StringResolver.GetString(8373)))
                {
                    Status = TestStatus.Fail;
                    OutcomeType = OutcomeType.Sequence;
                }
                else if (string.Equals(statusText, StringResolver.GetString(8434)) || string.Equals(statusText, StringResolver.GetString(8548)))
                {
                    Status = TestStatus.Unknown;
                    OutcomeType = OutcomeType.Unknown;
                }
                else if (string.Equals(statusText, StringResolver.GetString(15964)))
                {
                    Status = TestStatus.Pass;
                    OutcomeType = OutcomeType.ODR;
                }
                else if (string.Equals(statusText, StringResolver.GetString(14554)))
                {
                    Status = TestStatus.Pass;
                    OutcomeType = OutcomeType.ODF;
                }
                else if (string.Equals(statusText, StringResolver.GetString(15056)))
                {
                    Status = TestStatus.Pass;
                    OutcomeType = OutcomeType.HM;
                }
                else if (string.Equals(statusText, StringResolver.GetString(15197)))
                {
                    Status = TestStatus.Fail;
                    OutcomeType = OutcomeType.ODR;
                }
                else if (string.Equals(statusText, StringResolver.GetString(13456)))
                {
                    Status = TestStatus.Fail;
                    OutcomeType = OutcomeType.ODF;
                }
                else if (string.Equals(statusText, StringResolver.GetString(12726)))
                {
                    Status = TestStatus.Fail;
                    OutcomeType = OutcomeType.HM;
                }
                return true;
            }

            /// <summary>
            /// Sets the ID and status from attributes, with the status parsed by TestStatusClass.
            /// The outcome type is set only by Import.
            /// </summary>
            public void InitializeReader(MlReader reader)
            {
                TestID = reader.ReadAttributeInt(StringResolver.GetString(12902));
                Status = TestStatusClass.Parse(reader.ReadAttributeString(StringResolver.GetString(12918)));
            }
        }

        private partial class TestSequence : IXmlReader, IEnumerable<TestSeqResult>
        {
            /// <summary>
            /// Holds the parsed entries in file order.
            /// </summary>
            private List<TestSeqResult> Sequence;

            public int Count
            {
                get { return Sequence.Count; }
            }

            /// <summary>
            /// Returns null for an index out of range instead of throwing. LoadTestSequence only
            /// uses indexes below Count.
            /// </summary>
            public TestSeqResult this[int index]
            {
                get
                {
                    if (index < 0 || index >= Sequence.Count)
                    {
                        return null;
                    }
                    return Sequence[index];
                }
            }

            public TestSequence()
            {
                Sequence = new List<TestSeqResult>();
            }
        }
    }
}
