/*
 * Keeps the test results of a workbench session that differ from an original set, and stores them
 * with a session state string as a SessionUpdates XML document. Setting Session subscribes to the
 * session's main-diagnosis changes, which set CurrentDiagnosis, whose step changes in turn rebuild
 * Results through UpdateResults. SaveCurrent refreshes Results and writes them through SaveAs and
 * WriteXml. Open reads such a file back, handing the session to InitializeReader through the
 * reader's Parameters, while Import adds each TestResult whose test exists in the design.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Events;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Workbench.Session.Report;
using EVRALIX.Xml;
using System;
using System.IO;
using System.Xml;

namespace EVRALIX.Workbench.Session
{
    internal class SessionUpdates : IDisposable, IXmlReader, IXmlReaderPreProcess
    {
        WorkbenchSession _session;
        public WorkbenchSession Session
        {
            get
            {
                return _session;
            }

            set
            {
                // Reassigning the same session is ignored, so its handler is not attached a second
                // time.
                if (System.Object.ReferenceEquals(_session, value))
                    return;
                if (_session != null)
                {
                    // Detaching from the old session first stops it from changing this object's
                    // CurrentDiagnosis after the switch.
                    _session.CurrentMainDiagnosisChangedEvent -= _session_CurrentMainDiagnosisChanged;
                }
                _session = value;
                if (_session != null)
                {
                    _session.CurrentMainDiagnosisChangedEvent += _session_CurrentMainDiagnosisChanged;
                    // Picks up the diagnosis that is already current, because the event only
                    // reports later changes.
                    CurrentDiagnosis = Session.CurrentMainDiagnosis;
                }
                else
                {
                    CurrentDiagnosis = null;
                }
            }
        }

        private void _session_CurrentMainDiagnosisChanged(object sender, EventArgs e)
        {
            CurrentDiagnosis = Session.CurrentMainDiagnosis;
        }

        private DiagnosticProcedureDiagnosis currentDiagnosis;

        public DiagnosticProcedureDiagnosis CurrentDiagnosis
        {
            get
            {
                return currentDiagnosis;
            }
            set
            {
                // Same guard as Session: skipping an identical value avoids a duplicate
                // StepChanged subscription.
                if (System.Object.ReferenceEquals(currentDiagnosis, value))
                    return;

                if (currentDiagnosis != null)
                {
                    currentDiagnosis.StepChanged -= new CurrentStepChangedHandler(currentDiagnosis_CurrentStepChanged);
                }

                currentDiagnosis = value;

                if (currentDiagnosis != null)
                {
                    currentDiagnosis.StepChanged += new CurrentStepChangedHandler(currentDiagnosis_CurrentStepChanged);
                }
            }
        }

        public TestResults OriginalResults { get; private set; }
        public string Filename { get; set; }
        public TestResults Results { get; private set; }
        public string SessionState { get; set; }
        public SessionUpdates()
        {
            this.Filename = null;
            this.SessionState = WorkbenchSession.DEFAULT_STATE;
            this.Results = new TestResults();
            this.OriginalResults = null;
            this.Session = null;
        }

        /// <summary>
        /// UpdateResults runs before Session is set, so CurrentDiagnosis is still null and Results
        /// stays empty until a step change or SaveCurrent. originalResults must not be null,
        /// because its Results are mixed into a fresh copy.
        /// </summary>
        public SessionUpdates(string filename, TestResults originalResults, WorkbenchSession session)
        {
            this.Filename = filename;
            this.OriginalResults = new TestResults();
            this.Results = new TestResults();
            this.UpdateResults();
            this.Session = session;
            this.OriginalResults.Mix(originalResults.Results);
        }

        public void Dispose()
        {
            ReleaseSession(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only detaches the two event handlers; the session and diagnosis references stay set, and
        /// passing false does nothing.
        /// </summary>
        public void ReleaseSession(bool disposing)
        {
            if (disposing)
            {
                if (_session != null)
                {
                    // A new delegate for the same method and target removes the earlier
                    // subscription, because delegates compare by method and target.
                    _session.CurrentMainDiagnosisChangedEvent -= new EventHandler(_session_CurrentMainDiagnosisChanged);
                }
                if (currentDiagnosis != null)
                {
                    currentDiagnosis.StepChanged -= new CurrentStepChangedHandler(currentDiagnosis_CurrentStepChanged);
                }
            }
        }

        void currentDiagnosis_CurrentStepChanged(object sender, CurrentStepChangedArgs e)
        {
            UpdateResults();
        }

        /// <summary>
        /// Rebuilds Results from scratch. Each compiled result is added unless OriginalResults
        /// holds a result for the same test ID with an equal Result. For example, test 7 that was P
        /// and is still P is skipped, while a change to F adds it. A test with no original is also
        /// added.
        /// </summary>
        void UpdateResults()
        {
            Results.Clear();

            if (CurrentDiagnosis == null)
                return;

            foreach (var result in Session.CollectedTestResults.CompiledResults)
            {
                TestResult orig = (OriginalResults == null) ? null : OriginalResults.GetTestResult(result.Test.ID);
                if (orig != null && orig.Result == result.Result)
                {
                    continue;
                }

                Results.AddChanged(result);
            }            
        }

        /// <summary>
        /// Saves the current updates as to an XML file.
        /// </summary>
        public void SaveCurrent()
        {   
            // Refreshing first makes the file reflect the latest compiled results rather than
            // those from the last step change.
            UpdateResults();

            SaveAs(this.Filename);
        }

        public void SaveAs(string filename)
        {
            if (this.Filename != filename)
                this.Filename = filename;

            // An existing file is deleted before writing; if it still exists afterwards, the
            // method returns without writing anything.
            if (File.Exists(filename))
            {
                File.Delete(filename);
                if (File.Exists(filename))
                {
                    return;
                }
            }
            XmlWriterSettings xml_settings = new XmlWriterSettings();
            xml_settings.Indent = true;
            XmlWriter writer = XmlWriter.Create(filename, xml_settings);
            using (writer)
            {
                writer.WriteStartDocument();
                this.WriteXml(writer);
                writer.WriteEndDocument();
                writer.Flush();
            }
        }

        private void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("SessionUpdates");
            ResultsPubOptions pub_options = new ResultsPubOptions(false, false, true);
            // SessionState is written before any result because InitializeReader reads it as the
            // first element when the file is opened.
            writer.WriteElementString("SessionState", this.SessionState);

            using (System.Collections.Generic.IEnumerator<TestResult> result_enum = this.Results.GetEnumerator())
            {
                while (result_enum.MoveNext())
                {
                    result_enum.Current.ExportXml(writer, pub_options);
                }
            }

            writer.WriteEndElement();
            return;
        }

        public static SessionUpdates Open(Uri filename, WorkbenchSession session)
        {
            return SessionUpdates.Open(filename.LocalPath, session);
        }

        /// <summary>
        /// Opens the current updates from an XML file.
        /// </summary>
        public static SessionUpdates Open(string filename, WorkbenchSession session)
        {
            // Returns null when the file is missing, when its first element is not SessionUpdates,
            // or when any exception is thrown while reading, because the catch swallows every
            // error.
            MlReader reader = null;
            SessionUpdates updates = null;

            try
            {
                if (File.Exists(filename))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.CloseInput = false;
                    settings.ConformanceLevel = ConformanceLevel.Fragment;
                    settings.IgnoreComments = true;
                    settings.IgnoreWhitespace = true;
                    using (XmlReader xmlReader = XmlReader.Create(filename, settings))
                    {
                        reader = new MlReader(xmlReader);
                        if (IsSessionUpdates(reader))
                        {
                            // The session must be placed in Parameters before ReadClassData, since
                            // InitializeReader takes it from Parameters[0]; the parameters are
                            // cleared afterwards.
                            reader.Parameters = new object[] { session };
                            updates = reader.ReadClassData<SessionUpdates>("SessionUpdates");
                            reader.Parameters = null;
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (reader != null)
                ((IDisposable)reader).Dispose();
            }
            return updates;
        }

        static bool IsSessionUpdates(MlReader reader)
        {
            try
            {
                // Skips leading nodes such as the XML declaration until it reaches the first start
                // element or the end of input.
                while (!reader.IsStartElement())
                {
                    if (reader.EOF)
                        break;
                    reader.Read();
                }
                // Reaching EOF without a start element, or finding a first element with another
                // name, yields false; so does any exception.
                if (!reader.IsStartElement())
                    return false;
                if (reader.Name == "SessionUpdates")
                    return true;
            }
            catch
            {
            }
            return false;
        }

        public bool Import(MlReader reader, string name)
        {
            // Every TestResult element returns true, whether the result is kept or dropped; any
            // other element name returns false.
            if (name == "TestResult")
            {
                TestResult result = reader.ReadClassData<TestResult>(name);
                // Results are dropped when they cannot be read or when there is no session,
                // diagnostic or design to resolve their test against.
                if ((result == null) || (Session == null) || (Session.Diagnostic == null) || (Session.Diagnostic.Design == null))
                    return true;
                ProjectData design = Session.Diagnostic.Design;
                int uid = 0;
                // TryParse leaves uid at 0 on failure, so a Test_ID of "12" looks up test 12 while
                // "abc" looks up ID 0.
                int.TryParse(result.Test_ID, out uid);
                result.Test = design.Tests.FindByID(uid);
                if (result.Test == null)
                    return true;
                Results.AddChanged(result);
            }
            else
            {
                return false;
            }
            return true;
        }

        public void InitializeReader(MlReader reader)
        {
            this.SessionState = reader.ReadElementString("SessionState");

            // The 'as' cast gives null when the first parameter is not a WorkbenchSession;
            // assigning Session also wires up the diagnosis events.
            if (reader.Parameters.Length != 0)
                this.Session = reader.Parameters[0] as WorkbenchSession;
        }
    }
}
