/*
 * Saves the session as a gzip-compressed file and resets, refreshes or copies the session's
 * troubleshooting state. SaveProjectFile serializes the session to an uncompressed file, moves
 * that file aside, and compresses it back under the original name. InitializeSession,
 * ResetGuidedDiagnosis and RefreshSequenceState follow one pattern. For a dynamic procedure they
 * send a fixed series of troubleshooting commands, recompile the collected results and raise the
 * results-changed event. Otherwise they hand the collected results to UpdateTestResults.
 * CreateCopy builds a detached session from cloned data, and GetOrCreateTestResults picks the main
 * diagnosis and returns the reasoner result to apply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Reasoner;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Session
{
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, Serialization.IDSISerializer, IDisposable
    {
        #region Presentation Methods

        /// <summary>
        /// Writes the session to its file and compresses it, optionally asking for confirmation and keeping a backup of the previous file.
        /// </summary>
        /// <param name="confirm"></param>
        /// <param name="keepBackup"></param>
        public void SaveProjectFile(bool confirm, bool keepBackup)
        {
            // Saving only overwrites an existing file; if the file is missing, the user sees an
            // error and nothing is written.
            if (!File.Exists(Filename))
            {
                MessageBox.Show($"Failed to export, the provided file: {Filename} does not exist", "Bad file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (confirm && File.Exists(Filename))
            {
                // Any answer other than Yes leaves the existing file untouched.
                if (DialogResult.Yes != MessageBox.Show("A temporary database file will be created, containing all sessions and all session data. Do you want to continue ?", "Export whole database file", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    return;
                }
            }

            if (File.Exists(Filename))
            {
                // With keepBackup the previous file becomes Filename + "tempDatabase", and an
                // older backup of that name is deleted first because File.Move throws if the
                // destination exists; without keepBackup the previous file is simply deleted.
                if (keepBackup)
                {
                    string tempFile = Filename + "tempDatabase";
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }

                    File.Move(Filename, tempFile);
                }
                else
                {
                    File.Delete(Filename);
                }
            }

            using (FileStream fileWriter = File.Create(Filename))
            {
                using (BufferedStream bufferedsteam = new BufferedStream(fileWriter))
                {
                    // The writer itself always uses UTF-8, while the encoding computed from
                    // TextEncoding (UTF-8 when ComputeEncoding returns null) is only recorded in
                    // the stream.
                    Serialization.ProjectWriter writer = new Serialization.ProjectWriter(bufferedsteam, new System.Text.UTF8Encoding());
                    Encoding encoding = EncodingChecker.Instance.ComputeEncoding(TextEncoding);
                    if (encoding == null) { encoding = new System.Text.UTF8Encoding(); }

                    // Fields go out in this order: database version, encoding preamble bytes, the
                    // encoding, then the session through its serializer interface; a reader has to
                    // consume them in the same order.
                    writer.Write(Project.ProjectData.DatabaseVersion);
                    writer.Write(encoding.GetPreamble());
                    writer.Write(encoding);
                    writer.Write(this);

                    bufferedsteam.Flush();
                }
            }

            // The plain file is renamed so the compressed output can take the original name; a
            // leftover file with this name makes File.Move throw.
            string fileToExport = Filename + "_exportedSessions";
            File.Move(Filename, fileToExport);

            using (FileStream inFile = new FileStream(fileToExport, FileMode.Open))
            {
                using (FileStream outFile = File.Create(Filename))
                {
                    // The GZipStream is disposed before outFile, so the gzip trailer is written
                    // before the file closes.
                    using (GZipStream exportStream = new GZipStream(outFile, CompressionMode.Compress))
                    {
                        inFile.CopyTo(exportStream);
                    }
                }
            }

            // Delete the temporary file
            try
            {
                // A failed delete is ignored, which leaves the uncompressed copy beside the
                // compressed file.
                File.Delete(fileToExport);
            }
            catch { }
        }

        #endregion

        #region Method Definitions

        public void InitializeSession()
        {
            // Only the unit id and comment are blanked; the UUT object itself is kept.
            if (UUT != null)
            {
                UUT.UnitID = string.Empty;
                UUT.Comment = string.Empty;
            }

            SessionStarted = DateTime.Now;

            CollectedTestResults.ClearAllResults();

            ClearRepairTestChecks();

            // Results, repair checks and the action log are cleared on both paths, before the
            // dynamic or static branch is chosen.
            ActionLog.ResetForUser(UserName);

            if (Design != null && Design.IsDynamicProcedure)
            {
                // Listeners receive these commands in this fixed order, including a wave-shape
                // start followed at once by a stop.
                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.Clear));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.MoveToGroundCommonEnd));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearTraceBlue));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearDynamicMarking));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.StartWaveShapeProcessing));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.StopWaveShapeProcessing));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearBlack));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearRed));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearRedGray));

                // ClearDynamicSequence dereferences Design.DynamicProcedure, so it is only called
                // inside this IsDynamicProcedure branch.
                ClearDynamicSequence();

                _isFullyIsolated = false;

                _isFullyDiagnosed = false;

                CollectedTestResults.CompileResults();

                // The dynamic path returns here and never calls UpdateTestResults; the
                // results-changed event alone notifies listeners.
                RaiseTestResultsChanged(EventArgs.Empty);
                return;
            }

            // For a non-dynamic design, the compiled results are pushed through UpdateTestResults
            // instead of raising the event directly.
            CollectedTestResults.CompileResults();

            UpdateTestResults(CollectedTestResults);
        }

        public void ResetGuidedDiagnosis()
        {
            // The restart is recorded in the session actions before any state is cleared, on both
            // paths.
            AddSessionActionForRestartTroubleshootingNow();

            if (Design != null && Design.IsDynamicProcedure)
            {
                // Here only GuidedResults is reset, and collected results are only recompiled, not
                // cleared. After the shared commands, this branch also sends ProcessWaveShape,
                // ClearGreen and ClearHighlights.
                GuidedResults.Reset();

                ClearDynamicSequence();

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.MoveToGroundCommonEnd));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearTraceBlue));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearDynamicMarking));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.StartWaveShapeProcessing));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.StopWaveShapeProcessing));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearBlack));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearRed));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearRedGray));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ProcessWaveShape));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearGreen));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearHighlights));

                ClearRepairTestChecks();

                _isFullyIsolated = false;

                _isFullyDiagnosed = false;

                CollectedTestResults.CompileResults();

                RaiseTestResultsChanged(EventArgs.Empty);
                return;
            }

            // Unlike the dynamic branch, the non-dynamic branch discards every collected result.
            CollectedTestResults.ClearAllResults();

            ClearRepairTestChecks();

            UpdateTestResults(CollectedTestResults);
        }

        private void ClearDynamicSequence()
        {
            // Every step's PriorStep link is cut before the sequence list is emptied, so no step
            // still points at a step from the discarded sequence.
            foreach (AbstractStep step in Design.DynamicProcedure.DiagnosticSteps)
            {
                step.PriorStep = null;
            }

            DynamicTroubleshootingSequence.Clear();
        }

        /// <summary>
        /// Clears the repair test checks of every diagnosed procedure and of its steps.
        /// </summary>
        public void ClearRepairTestChecks()
        {
            foreach (DiagnosticProcedureDiagnosis diagnosis in Diagnoses)
            {
                ITroubleshootingProcedure procedure = diagnosis.Procedure;

                // Diagnoses without a procedure are skipped rather than failing.
                if (procedure == null)
                {
                    continue;
                }

                procedure.RepairTestCheck = null;

                foreach (AbstractStep step in procedure.DiagnosticSteps)
                {
                    step.RepairTestCheck = null;
                }
            }
        }

        public WorkbenchSession CreateCopy()
        {
            // Diagnostic, DiagnosticStrategy and DiagnosticProcedure are assigned by reference,
            // while Customer, UUT and Technician are cloned only when they are not null.
            WorkbenchSession toReturn = new WorkbenchSession(IsSessionForWorkbench);

            toReturn.WorkbenchGuid = WorkbenchGuid;
            toReturn.Diagnostic = Diagnostic;
            toReturn.DiagnosticName = DiagnosticName;

            if (Customer != null)
            {
                toReturn.Customer = Customer.Clone();
            }

            if (UUT != null)
            {
                toReturn.UUT = UUT.Clone();
            }

            if (Technician != null)
            {
                toReturn.Technician = Technician.Clone();
            }

            toReturn.DiagnosticStrategy = DiagnosticStrategy;
            toReturn.DiagnosticProcedure = DiagnosticProcedure;

            // Care must be taken how many times result are copied.  This has the potential
            // to affect guided results and instrumentations results.

            using (IEnumerator<TestResults> results = CollectedTestResults.GetResultEnumerator())
            {
                while (results.MoveNext())
                {
                    // Each result is cloned and added with false, and CompileResults runs once
                    // after the loop; the comment above warns that repeated copying affects guided
                    // and instrumentation results.
                    toReturn.CollectedTestResults.AddResult(results.Current.Clone(), false);
                }
            }

            toReturn.CollectedTestResults.CompileResults();

            // The copy keeps the same Filename, so calling SaveProjectFile on it writes to the
            // same path.
            toReturn.Filename = Filename;

            toReturn.TextEncoding = TextEncoding;

            toReturn.SessionStarted = SessionStarted;

            toReturn.RootPath = RootPath;

            return toReturn;
        }

        ///<summary>
        ///Selects the main diagnosis for the provided procedure and returns the test results to apply, creating them when none are available.
        ///</summary>
        public TestResults GetOrCreateTestResults(DiagnosticProcedure newProcedure, string newUUTId, bool itsAUserSelection = true)
        {
            // UnitID is set before anything else, even when an existing result is reused.
            UnitID = newUUTId;

            // The main diagnosis is re-selected when a single-diagnosis session has none, or when
            // the current one belongs to another procedure. For example, if the current diagnosis
            // is for procedure A and newProcedure is B, the first diagnosis for B becomes main. If
            // no diagnosis is for B, the main diagnosis becomes null.
            if ((!IsMultipleDiagnosis && CurrentMainDiagnosis == null)
                || (CurrentMainDiagnosis != null && CurrentMainDiagnosis.DiagnosticProcedure != newProcedure))
            {
                DiagnosticProcedureDiagnosis currentDiagnosis = null;

                foreach (DiagnosticProcedureDiagnosis diagnosis in Diagnoses)
                {
                    if (diagnosis.DiagnosticProcedure != null && diagnosis.DiagnosticProcedure == newProcedure)
                    {
                        currentDiagnosis = diagnosis;
                        break;
                    }
                }

                CurrentMainDiagnosis = currentDiagnosis;
            }

            ViewMode = Project.Design.DesignViewMode.CommandEquation;

            TestResults applyResult = null;

            using (IEnumerator<TestResults> results = CollectedTestResults.GetResultEnumerator())
            {
                // Only the first applied result from the ObjectReasoner is examined, and the loop
                // stops at it either way.
                while (results.MoveNext())
                {
                    TestResults testResult = results.Current;

                    if (testResult.IsApplied && testResult.ResultBy == TestResults.Sources.ObjectReasoner)
                    {
                        // It is reused for a user selection, or when it holds no results. For
                        // example, an automatic call whose applied result holds three entries
                        // marks that result as not applied, and a new result is created below.
                        if (itsAUserSelection || !testResult.Results.Any())
                        {
                            applyResult = testResult;
                            break;
                        }

                        testResult.IsApplied = false;
                        break;
                    }
                }
            }

            if (applyResult != null)
            {
                // A reused result only needs recompiling, while a new result is added with false
                // and not compiled here.
                CollectedTestResults.CompileResults();
            }
            else
            {
                applyResult = TestResults.GetNew(Model, ModelVersion, newUUTId, Design);

                CollectedTestResults.AddResult(applyResult, false);
            }

            // Listeners are told the current step changed whether the result was reused or newly
            // created.
            OnCurrentStepChanged(EventArgs.Empty);

            return applyResult;
        }

        public bool DisableAutoSelect { get; set; }

        public bool SuspendUpdates { get; set; }

        public void RefreshSequenceState()
        {
            // While SuspendUpdates is true, the refresh does nothing, so callers can batch changes
            // and refresh afterwards.
            if (SuspendUpdates) { return; }

            // This repeats the reset commands, but does not clear the dynamic sequence, the
            // isolation flags or any results.
            if (Design != null && Design.IsDynamicProcedure)
            {
                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.MoveToGroundCommonEnd));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearTraceBlue));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearDynamicMarking));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.StartWaveShapeProcessing));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.StopWaveShapeProcessing));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearBlack));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearRed));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearRedGray));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearGreen));

                OnSendTroubleshootingCommand(new SendTroubleshootingCommandArgs(MessageCommand.ClearHighlights));

                CollectedTestResults.CompileResults();

                RaiseTestResultsChanged(EventArgs.Empty);
                return;
            }

            UpdateTestResults(CollectedTestResults);
        }

        #endregion
    }
}
