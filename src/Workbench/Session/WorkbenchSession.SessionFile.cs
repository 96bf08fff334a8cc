/*
 * Saves a workbench session to an XML file and reads one back, and keeps a list of recently opened
 * files in the registry. To save, the code clears or moves aside any existing file. It then writes
 * a Workbench_Session element holding the header fields, UUT, technician, every collected test
 * result and the suspected failures. Reading creates a new session and checks the root element. It
 * then hands the session to MlReader, which calls InitializeReader first, then Import once per
 * child element, then ReaderPostProcessing. ReadFromFile passes the file name, the GUID-only flag
 * and the root path through reader.Parameters. InitializeReader reads them back by position, so
 * the order of that array is a contract between the two methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Common;
using EVRALIX.Xml;

using EVRALIX.Project;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.Suspects;
using EVRALIX.Workbench.RegistryKeys;

using EVRALIX.Serialization;
using System.IO;


namespace EVRALIX.Workbench.Session
{
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSISerializer, IDisposable
    {
        public void SaveToFile(bool newFile, bool forceFileSave, ProjectData subDesign)
        {
            try
            {
                if (File.Exists(Filename))
                {
                    // A new save into an existing file goes ahead only if the file's version
                    // passes the check against 1.2.5.0. Otherwise the method returns without
                    // writing and shows no message.
                    if (newFile)
                    {
                        if (!XMLCommon.CheckVersionCompatibility("1.2.5.0", XMLCommon.GetFileVersion(Filename)))
                            return;

                        // With forceFileSave, the old file is kept beside the new one as Filename
                        // plus "TempFile.tmp", and any earlier copy of that name is deleted first
                        // so the move can succeed. Without forceFileSave, XmlWriter.Create below
                        // simply overwrites the file.
                        if (File.Exists(Filename) && forceFileSave)
                        {
                            string tempFile = string.Concat(Filename, "TempFile.tmp");

                            if (File.Exists(tempFile))
                                File.Delete(tempFile);

                            File.Move(Filename, tempFile);
                        }
                    }
                    else
                        File.Delete(Filename);
                }

                XmlWriterSettings xmlSettings = XMLCommon.GlobalXmlWriterSettings;
                // Whatever encoding the shared settings carry, the session file is always written
                // as UTF-8.
                xmlSettings.Encoding = Encoding.UTF8;

                XmlWriter writer = XmlWriter.Create(Filename, xmlSettings);
                // The writer is disposed in the finally block, so the file handle is released even
                // when WriteSessionData throws. The exception then reaches the outer catch.
                try
                {
                    writer.WriteStartDocument();
                    WriteSessionData(writer, subDesign);
                    writer.WriteEndDocument();
                    writer.Flush();
                }
                finally
                {
                    if (writer != null)
                        ((IDisposable)writer).Dispose();
                }
            }
            catch (Exception Ex)
            {
                // Every failure while saving, including IO errors from the delete or move, ends in
                // this message box and is not rethrown.
                MessageBox.Show(Ex.Message, "Error Saving File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public static WorkbenchSession OpenFromUri(WorkbenchDiagnostic diagnostic, Uri diagnosticFilenameUri)
        {
            return OpenFromUriFiltered(diagnostic, diagnosticFilenameUri, false);
        }

        /// <summary>
        /// Returns null unless the URI is a file URI that names an existing file. With loadOnlyGuid
        /// true, the session keeps only the root's Guid attribute, because Import then declines
        /// every child element.
        /// </summary>
        public static WorkbenchSession OpenFromUriFiltered(WorkbenchDiagnostic diagnostic, Uri diagnosticFilenameUri, bool loadOnlyGuid)
        {
            if (diagnosticFilenameUri != null && diagnosticFilenameUri.IsFile && File.Exists(diagnosticFilenameUri.LocalPath))
            {
                // The data directory is taken from LocalPath, which is unescaped, like the file
                // itself.
                string dataDir = FileSystem.Common.GetFilePath(diagnosticFilenameUri.LocalPath);

                return ReadFromFile(diagnostic, diagnosticFilenameUri.LocalPath, loadOnlyGuid, dataDir, true);
            }
            else
                return null;
        }

        /// <summary>
        /// If the file does not exist, the data directory stays empty, and ReadFromFile reports the
        /// missing file itself.
        /// </summary>
        public static WorkbenchSession OpenFromFile(WorkbenchDiagnostic diagnostic, string Filename)
        {
            string localDataDir = "";

            if (File.Exists(Filename))
                localDataDir = FileSystem.Common.GetFilePath(Filename);

            return ReadFromFile(diagnostic, Filename, false, localDataDir, true);
        }

        /// <summary>
        /// Always returns a session object, never null. When the file is missing, is not a
        /// Workbench_Session or fails to parse, the result is the freshly constructed, mostly empty
        /// session.
        /// </summary>
        public static WorkbenchSession ReadFromFile(WorkbenchDiagnostic diagnostic, string Filename, bool loadOnlyGuid, string rootPath, bool adjustRecentFiles)
        {
            MlReader reader = null;
            WorkbenchSession newSession = new WorkbenchSession(diagnostic, null, true);

            try
            {
                if (File.Exists(Filename))
                {
                    XmlReaderSettings xmlSettings = XMLCommon.GlobalXmlReaderSettings;
                    // Fragment conformance, no character checking and ignored whitespace make the
                    // reader accept files that a strict document reader would reject.
                    xmlSettings.ConformanceLevel = ConformanceLevel.Fragment;
                    xmlSettings.CheckCharacters = false;
                    xmlSettings.IgnoreWhitespace = true;

                    reader = new MlReader(XmlReader.Create(Filename, xmlSettings));

                    if (reader != null)
                    {
                        // The session data is read only when the reader's Create call accepts a
                        // Workbench_Session root with version 2.2.0.0.
                        if (IsWorkbenchSession(reader))
                        {
                            // The order here must match InitializeReader: the file name first,
                            // then loadOnlyGuid, then rootPath.
                            reader.Parameters = new object[] { Filename, loadOnlyGuid, rootPath };
                            reader.ReadObjectData<WorkbenchSession>(newSession, "");

                            reader.Parameters = null;
                        }

                        reader.Dispose();
                    }
                }
                else
                    MessageBox.Show(String.Format("No File Specified to read. Filename: '{0}'", Filename), "Reading File", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception EX)
            {
                EVRALIX.Common.Common.ShowException(EX, typeof(WorkbenchSession));
            }

            // The recent-file list is updated with the session's Filename. InitializeReader sets
            // this value only when the file was actually read.
            if (adjustRecentFiles)
            {
                if (newSession != null)
                    AdjustRecentFileList(newSession.Filename);
            }

            return newSession;
        }

        /// <summary>
        /// Moves Filename into slot OldFile0 and shifts slots 1 to 4. For example, if Filename is
        /// found in OldFile3, OldFile3 takes the value of OldFile2, OldFile2 takes OldFile1, and
        /// OldFile0 gets Filename. If it is not found, nothing shifts and only OldFile0 is written.
        /// If it is found in OldFile1, nothing is written at all.
        /// </summary>
        static void AdjustRecentFileList(string Filename)
        {
            int EntryToRemove = 0;

            for (int entryNum = 1; entryNum < 5; entryNum++)
            {
                if (WorkbenchKeys.ReadRegistryStringOrDefault("Environment", string.Format("OldFile{0}", entryNum), "") == Filename)
                {
                    EntryToRemove = entryNum;
                    break;
                }
            }

            // The copy runs from the highest slot downward, so each slot is read before the step
            // that overwrites it.
            for (int itemNum = 4; itemNum > 0; itemNum--)
            {
                if (EntryToRemove > itemNum)
                    WorkbenchKeys.WriteRegistryValue("Environment", string.Format("OldFile{0}", itemNum + 1), WorkbenchKeys.ReadRegistryStringOrDefault("Environment", string.Format("OldFile{0}", itemNum), ""));
            }

            if (EntryToRemove != 1)
                WorkbenchKeys.WriteRegistryValue("Environment", "OldFile0", Filename);
        }

        /// <summary>
        /// Same check as IsWorkbenchSession, but for a Workbench_Diagnostic root with version
        /// 2.0.0.0.
        /// </summary>
        static bool IsWorkbenchDiagnostic(MlReader reader)
        {
            if (reader.Create("Workbench_Diagnostic", "2.0.0.0"))
                return true;

            return false;
        }

        static bool IsWorkbenchSession(MlReader reader)
        {
            if (reader.Create("Workbench_Session", "2.2.0.0"))
                return true;

            return false;
        }

        ///////////////////////////////////////////////////////////////////////
        //Interface methods from IXmlReader
        ///////////////////////////////////////////////////////////////////////

        public void InitializeReader(MlReader reader)
        {
            object[] parameters = reader.Parameters;

            Filename = ((string)parameters[0]);
            // A null flag counts as false.
            loadOnlyGuid = (bool)(parameters[1] ?? false);
            RootPath = ((string)parameters[2]);

            // A missing or malformed Guid attribute throws inside the Guid constructor. The empty
            // catch swallows it, so WorkbenchGuid keeps the value it already had.
            try
            {
                string guidStr = reader.GetAttribute("Guid");
                this.WorkbenchGuid = new System.Guid(guidStr);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true for each element name it consumes. These names match what WriteSessionData
        /// emits. Both "NotManualTestSelection" and "Technician" load into the same Technician
        /// object.
        /// </summary>
        public bool Import(MlReader reader, string enumarator)
        {
            if (loadOnlyGuid)
                return false;

            if (enumarator == "DiagnosticName")
                this.DiagnosticName = reader.ReadElementString(enumarator);
            else if (enumarator == "Strategy")
                this.DiagnosticStrategy = reader.ReadElementInt(enumarator);
            else if (enumarator == "Procedure")
                this.DiagnosticProcedure = reader.ReadElementInt(enumarator);
            else if (enumarator == "DateTime")
                this.SessionStarted = reader.ReadElementDateTime(enumarator);
            else if (enumarator == "UUT")
            {
                reader.ReadObjectData<SystemInfo>(UUT, enumarator);
            }
            else if ((enumarator == "NotManualTestSelection") || (enumarator == "Technician"))
                reader.ReadObjectData<Technician>(this.Technician, enumarator);
            else if (enumarator == "TestResults")
            {
                EVRALIX.Project.Tests.Results.TestResults results = new EVRALIX.Project.Tests.Results.TestResults();

                // Design is assigned before reading, so the results can look up their tests in it
                // while they load.
                results.Design = Design;
                reader.ReadObjectData<EVRALIX.Project.Tests.Results.TestResults>(results, enumarator);

                // A ReferenceID of -1 means there is no reference. Without a Diagnostic, no
                // reference can be resolved either.
                if (results.ReferenceID != -1 && Diagnostic != null)
                    results.Reference = Diagnostic.TestResultsConfiguration.TestResultsReferences.GetReference(results.ReferenceID);

                // Only results that have a reference are filtered. Each entry whose test cannot be
                // found in Design by Test_ID is removed. The loop walks backward so that removing
                // index i does not shift the entries not yet visited.
                if (results.Reference != null)
                {
                    results.MatchType = IDMatchTypeExtensions.ToMatchType(results.Reference.IDMatchType);
                    results.MatchName = results.Reference.AttributeName;

                    for (int i = results.Count - 1; i >= 0; i--)
                    {
                        TestResult result = results[i];

                        if (result.Test == null)
                            result.Test = results.FindTest(Design, result.Test_ID);

                        if (result.Test == null)
                            results.RemoveResult(i);
                    }
                }

                CollectedTestResults.AddResult(results, false);
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Runs after all elements have been imported, so CompileResults sees every TestResults
        /// block added by Import.
        /// </summary>
        public void ReaderPostProcessing(MlReader reader)
        {
            CollectedTestResults.CompileResults();
        }
        
        ///////////////////////////////////////////////////////////////////////
        public void WriteSessionData(XmlWriter writer, ProjectData design)
        {
            writer.WriteStartElement("Workbench_Session");
            {
                writer.WriteAttributeString("Guid", WorkbenchGuid.ToString());
                writer.WriteElementString("DiagnosticName", DiagnosticName);
                writer.WriteElementString("Strategy", DiagnosticStrategy.ToString());
                writer.WriteElementString("Procedure", DiagnosticProcedure.ToString());
                // The date is written with default string formatting, and Import reads it back
                // with ReadElementDateTime.
                writer.WriteElementString("DateTime", string.Format("{0}", SessionStarted));

                UUT.WriteXml(writer);

                Technician.WriteXml(writer, "Technician");

                // All three publishing options are enabled, so each result set is written in full.
                ResultsPubOptions opts = new ResultsPubOptions(true, true, true);

                IEnumerator<TestResults> testResultsEnumerator = CollectedTestResults.GetResultEnumerator();
                try
                {
                    while (testResultsEnumerator.MoveNext())
                        testResultsEnumerator.Current.WriteXml(writer, opts);
                }
                finally
                {
                    if (testResultsEnumerator != null)
                        testResultsEnumerator.Dispose();
                }

                // design is the subDesign passed to SaveToFile. Suspects are resolved against it
                // rather than against the session's own Design.
                WriteSuspectedFailures(writer, design);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Always writes an AllSuspects element, which is empty when AllSuspectedFailures is null.
        /// Failure modes and then functions are looked up by GUID in the design and merged under
        /// one root SuspectItem. Only direct children of that root are written.
        /// </summary>
        void WriteSuspectedFailures(XmlWriter writer, ProjectData design)
        {
            writer.WriteStartElement("AllSuspects");
            {
                SuspectedFailures subSuspects = AllSuspectedFailures;

                RootFailureCollection Failures;

                if (subSuspects != null)
                {
                    Failures = subSuspects.SuspectedFailureModes;

                    // This root item only gathers the children that CollectSuspects merges into
                    // it. The root itself is never written.
                    SuspectItem allSuspects = new SuspectItem(null, 0.0, new SuspectedConnectionCollection(), new SuspectedConnectionCollection());

                    for (int i = 0, cnt = Failures.Count; i < cnt; i++)
                    {
                        FailureMode mode = design.FailureModes.GetItemByGuid(Failures[i].SuspectID);

                        // Suspects whose failure mode or function is not in the design or has no
                        // parent item are left out of the saved output.
                        if (mode == null || mode.ParentItemObject == null)
                            continue;

                        SuspectItem tempItem = SuspectItem.FindSuspect(mode, subSuspects.RepairItems, subSuspects);
                        SuspectItem.CollectSuspects(allSuspects.Children, tempItem);
                    }

                    Failures = subSuspects.SuspectedFunctions;

                    for (int i = 0, cnt = Failures.Count; i < cnt; i++)
                    {
                        Function func = design.Functions.GetItemByGuid(Failures[i].SuspectID);

                        if (func == null || func.ParentItemObject == null)
                            continue;

                        SuspectItem tempItem = SuspectItem.FindSuspect(func, subSuspects.RepairItems, subSuspects);
                        SuspectItem.CollectSuspects(allSuspects.Children, tempItem);
                    }

                    // Children that are not SuspectItem are skipped.
                    foreach (object itemOfType in allSuspects.Children)
                    {
                        if (!(itemOfType is SuspectItem))
                            continue;

                        SuspectItem item = (SuspectItem)itemOfType;

                        writer.WriteStartElement("Items");
                        writer.WriteAttributeString("Name", item.Item.Name);
                        WriteLowestFailure(writer, item.Children, "");

                        // Each Items element stores FailProbability under Function, MinProbability
                        // under FailureMode and MaxProbability under Test, each formatted with
                        // default ToString.
                        WriteItemData(writer, "Function", item.FailProbability.ToString());
                        WriteItemData(writer, "FailureMode", item.MinProbability.ToString());
                        WriteItemData(writer, "Test", item.MaxProbability.ToString());
                        writer.WriteEndElement();
                    }
                }
            }
            writer.WriteEndElement();
        }
    }
}
