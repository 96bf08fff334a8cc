using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Reports;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Workbench.Reports;

namespace EVRALIX.Workbench.Session.Report
{
    /// <summary>
    /// Collection of <see cref="SessionHeaderOption"/> values for the
    /// <see cref="SessionReportSettings"/>.
    /// </summary>
    public class SessionReportHeaderCollection : IEnumerable<SessionHeaderOption>, IXmlReader, IDisposable, IXmlReaderPreProcess, IXmlReaderPostProcessing
    {
        #region Fields
        private List<SessionHeaderOption> _list;  // Storage for list of option values.
        #endregion

        #region Events
        #region IXmlReaderPostProcessing Members
        /// <summary>
        /// Notifies when the boolean state of the UpdateRequired 
        /// property has changed.
        /// </summary>
        public event EventHandler StateChanged;
        // This is the method that is called to raise the StateChanged event.
        private void OnUpdateStateChanged() { if (StateChanged != null) StateChanged(this, EventArgs.Empty); }

        private bool updateRequired;
        /// <summary>
        /// Flag that this collection has been updated and it needs to be saved 
        /// to the <see cref="LocalRegistry"/>.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Every assignment raises StateChanged, even when the value does not change.
            set
            {
                updateRequired = value;
                OnUpdateStateChanged();
            }
        }
        #endregion

        /// <summary>
        /// Notifies when the array of objects has changed.
        /// </summary>
        public event EventHandler ContentsChanged;
        // This is the method that is called to raise the ContentsChanged event.
        private void OnCollectionChanged() { if (ContentsChanged != null) ContentsChanged(this, EventArgs.Empty); }
        #endregion

        #region Methods
        /// <summary>
        /// Clear the update flag without raising the StateChanged event.
        /// </summary>
        public void ResetUpdateRequired()
        {
            // Writes the field directly so that resetting the flag after loading does not notify
            // listeners.
            updateRequired = false;
        }

        public SessionReportHeaderCollection()
        {
            _list = new List<SessionHeaderOption>();
            // Starts clean so a new collection is not reported as needing to be saved.
            ResetUpdateRequired();
        }
        /// <summary>
        /// Implementation of the IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            DetachAndClear(true);
            // No finalizer cleanup is needed once everything has been released here.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Release the event subscriptions and the headers held by this instance.
        /// </summary>
        /// <param name="disposed">True to release everything; False leaves this instance unchanged.</param>
        public void DetachAndClear(bool disposed)
        {
            // A False argument returns at once and leaves events and headers untouched.
            if (!disposed) return;
            // Ensure that the StateChanged event does not get anything after this point.
            if (StateChanged != null)
                foreach (EventHandler handler in StateChanged.GetInvocationList())
                    StateChanged -= handler;
            // Ensure that the ContentsChanged event does not get anything after this point.
            if (ContentsChanged != null)
                foreach (EventHandler handler in ContentsChanged.GetInvocationList())
                    ContentsChanged -= handler;
            // Ensure that all headers have been released.
            if (_list != null)
            {
                // Headers are detached before disposal so their StateChanged cannot reach this
                // collection afterwards.
                foreach (SessionHeaderOption header in _list)
                {
                    // Unsubscribing with a new delegate instance works because delegate removal
                    // matches on target and method, so this detaches the handler added in
                    // AddHeader.
                    header.StateChanged -= new EventHandler(header_UpdateStateChanged);
                    header.Dispose();
                }
                // The list object itself is kept, so the instance stays usable but empty after
                // disposal.
                _list.Clear();
            }
        }

        /// <summary>
        /// Clear all of the SessionHeaderOption entries from this collection and
        /// then rebuild the default set.
        /// </summary>
        /// <remarks>These default values will be used if there are no entries stored in the
        /// registry user settings.</remarks>
        public void PopulateDefaults()
        {
            // Existing headers are dropped from the list without being detached or disposed.
            _list.Clear();
            // Each default is built from resolved strings, so names and captions follow the
            // current string resources.
            _list.Add(new SessionHeaderOption(StringResolver.GetString(46586), false,
                StringResolver.GetString(46586), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(46395), false,
                StringResolver.GetString(46367), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(46767), true,
                StringResolver.GetString(46803), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(46637), true,
                StringResolver.GetString(45706), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(45724), false,
                StringResolver.GetString(45815), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(45631), true,
                StringResolver.GetString(45631), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(45924), false,
                StringResolver.GetString(45924), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(38248), true,
                StringResolver.GetString(37235), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(37196), true,
                StringResolver.GetString(37509), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(97381), false,
                StringResolver.GetString(97381), StringResolver.GetString(46372), ""));
            _list.Add(new SessionHeaderOption(StringResolver.GetString(97406), true,
                StringResolver.GetString(97696), StringResolver.GetString(46372), ""));
            foreach (SessionHeaderOption header in _list)
                header.StateChanged += new EventHandler(header_UpdateStateChanged);
        }

        /// <summary>
        /// Add a SessionHeaderOption.
        /// </summary>
        /// <param name="header">SessionHeaderOption to append to the collection.</param>
        public void AddHeader(SessionHeaderOption header)
        {
            // The list is never null after construction, so this guard only matters if the field
            // is cleared elsewhere.
            if (_list == null) return;
            // Names are unique within the collection: a header whose Name already exists is
            // ignored silently, and the passed instance is neither stored nor disposed.
            if (FindHeader(header.Name) == null)
            {
                _list.Add(header);
                // Subscribing here is what lets a change to any header mark the whole collection
                // as needing to be saved.
                header.StateChanged += new EventHandler(header_UpdateStateChanged);
            }
        }

        /// <summary>
        /// Remove the specified SessionHeaderOption.
        /// </summary>
        /// <param name="header">Instance of SessionHeaderOption to be removed.</param>
        public void RemoveHeader(SessionHeaderOption header)
        {
            if (_list == null) return;
            // Detach and dispose run whether or not the header was found in the list.
            _list.Remove(header);
            header.StateChanged -= new EventHandler(header_UpdateStateChanged);
            header.Dispose();
        }
        /// <summary>
        /// Remove a SessionHeaderOption at the specified index.
        /// </summary>
        /// <param name="index">Index for the entry to be removed.</param>
        public void RemoveHeaderAt(int index)
        {
            if (_list == null) return;
            // Out-of-range indexes, including negatives, are ignored rather than throwing.
            if ((index > _list.Count - 1) || (index < 0)) return;
            // The header is taken before removal so it can still be detached and disposed.
            SessionHeaderOption header = _list[index];
            _list.RemoveAt(index);
            header.StateChanged -= new EventHandler(header_UpdateStateChanged);
            header.Dispose();
        }
        /// <summary>
        /// Find the first SessionHeaderOption in the collection with the given name.
        /// </summary>
        /// <param name="name">Name (as maintained in Name property) of the object to be found.</param>
        /// <returns>Returns null if no SessionHeaderOption instance is found in the
        /// collection with the specified name.</returns>
        public const string ID = "ID", Name = "Name", Position = "Position";

        public SessionHeaderOption this[string name] => FindHeader(name);

        public SessionHeaderOption FindHeader(string name)
        {
            // Name comparison is ordinal and case-sensitive; only the first match is returned.
            return _list.Find(delegate(SessionHeaderOption h) { return h.Name == name; });
        }

        /// <summary>
        /// Event hander to monitor StateChanged events from the stored headers.
        /// </summary>
        private void header_UpdateStateChanged(object sender, EventArgs e)
        {
            // Any header state change marks the collection as needing to be saved and, through the
            // property, raises StateChanged.
            UpdateRequired = true;
        }
        #region IXmlReader Members
        /// <summary>
        /// Import a SessionHeaderOption instance from the specified XML reader.
        /// </summary>
        /// <param name="reader">Open XML reader to be used for the import operation.</param>
        /// <param name="nodeName">Valid xml node name to be imported as one option in the
        /// collection.</param>
        /// <returns>Returns True if a valid header option was obtained from the reader.</returns>
        public bool Import(MlReader reader, string nodeName)
        {
            // Any other node name is left to the caller by returning False, so nothing is added
            // for it.
            if (nodeName != "HeaderOption") return false;
            // Headers read from XML are appended in stored order without the name check in
            // AddHeader, so a repeated entry in the saved XML stays as a repeat.
            SessionHeaderOption header = reader.ReadClassData<SessionHeaderOption>(nodeName);
            _list.Add(header);
            header.StateChanged += new EventHandler(header_UpdateStateChanged);
            return true;

        }
        /// <summary>
        /// Write the collection to the given XmlWriter.
        /// </summary>
        /// <param name="writer"><see cref="System.Xml.XmlWriter"/> to be used in the
        /// write operation.</param>
        public void WriteXml(XmlWriter writer)
        {
            // Headers are written in list order inside one wrapper element, so an empty collection
            // still writes the element with no children.
            writer.WriteStartElement("Workbench_Session_Report_Header_Collection");
            foreach (SessionHeaderOption header in _list)
                header.WriteXml(writer);
            writer.WriteEndElement();
        }
        #endregion
        #region IXmlReaderPreProcess Members
        /// <summary>
        /// Prepare this object to be used in a Xml Read operation.
        /// </summary>
        /// <param name="reader"><see cref="MlReader"/> that provides access 
        /// to the Xml document being used.</param>
        /// <remarks>This method will clear the internal SessionHeaderOption collection and check if EventHandlers have been
        /// assigned to any current members of the collection, and make sure they have been properly released.</remarks>
        public void InitializeReader(MlReader reader)
        {
            // Clearing before the read keeps loaded headers from being mixed with the defaults or
            // with a previous load.
            if (_list == null) return;
            foreach (SessionHeaderOption header in _list)
            {
                // Each header is detached before it is disposed, so a disposed header can no
                // longer raise UpdateRequired on this collection.
                header.StateChanged -= new EventHandler(header_UpdateStateChanged);
                header.Dispose();
            }
            _list.Clear();
        }
        #endregion
        /// <summary>
        /// Check that all of the standard Headers are present in this collection,
        /// adding new ones if any of the standard headers are missing.
        /// </summary>
        /// <param name="reader"><see cref="MlReader"/> that provides access 
        /// to the Xml document being used.</param>
        public void ReaderPostProcessing(MlReader reader)
        {
            // Runs after every stored header has been imported, so only entries absent from the
            // saved settings are added here; the added ones go through AddHeader and are the only
            // ones in this method that get the StateChanged subscription.
            if (_list.Find(h => h.Name == StringResolver.GetString(124757)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(95787), true, StringResolver.GetString(95036), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(129138)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(95075), true, StringResolver.GetString(85174), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(129886)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(85233), true, StringResolver.GetString(84683), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(127710)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(83262), false, StringResolver.GetString(83221), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(127572)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(83304), true, StringResolver.GetString(83584), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(127872)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(83611), true, StringResolver.GetString(83700), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(117165)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(82397), true, StringResolver.GetString(82397), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(116654)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(82452), false, StringResolver.GetString(88268), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(116615)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(88352), false, StringResolver.GetString(88352), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(114972)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(88360), false, StringResolver.GetString(88360), StringResolver.GetString(94976), ""));
            if (_list.Find(h => h.Name == StringResolver.GetString(115362)) == null)
                AddHeader(new SessionHeaderOption(StringResolver.GetString(88379), false, StringResolver.GetString(88379), StringResolver.GetString(94976), ""));
        }

        /// <summary>
        /// Returns an array of report records based on the currently "active" settings in this collection
        /// of SessionHeaderOptions and the data provided in the "session" input argument.
        /// </summary>
        /// <param name="session">WorkbenchSession to be used to get the report record info from.</param>
        public ReportRecord[] BuildReportRecords(WorkbenchSession session)
        {
            List<ReportRecord> list = new List<ReportRecord>();
            foreach (SessionHeaderOption header in _list)
            {
                // Headers not marked for display produce no row; the rows keep the collection's
                // order.
                if (!header.Display) continue;
                string name = header.Name;
                // These names are skipped even when marked for display, so they never produce a
                // row in the session report.
                if (name == StringResolver.GetString(73717) ||
                    name == StringResolver.GetString(70045) ||
                    name == StringResolver.GetString(70115) ||
                    name == StringResolver.GetString(87394) ||
                    name == StringResolver.GetString(86239) ||
                    name == StringResolver.GetString(86448) ||
                    name == StringResolver.GetString(86025) ||
                    name == StringResolver.GetString(86057) ||
                    name == StringResolver.GetString(86046) ||
                    name == StringResolver.GetString(86425) ||
                    name == StringResolver.GetString(66771))
                    continue;

                // The header's Caption, not its Name, is passed as the row label.
                ReportRecord record = session.CollectedTestResults.GetReportRecord(header, session.CollectedTestResults, header.Caption, String.Empty);
                list.Add(record);
            }
            // Returns an empty array, never null, when no header qualifies.
            return list.ToArray();
        }

        public ReportRecord[] GenerateHeaders(TestResultsCollection testResults) => BuildResultRecords(testResults);
        public ReportRecord[] BuildResultRecords(TestResultsCollection testResults)
        {
            List<ReportRecord> list = new List<ReportRecord>();

            // Only these three fixed names are looked for; a missing header or one not marked for
            // display adds no row, so the result can be empty.
            SessionHeaderOption header = FindHeader("Test Object");
            if (header != null)
                if (header.Display) list.Add(testResults.GetReportRecord(header, testResults, "Test Object", String.Empty));

            header = FindHeader("Seat");
            if (header != null)
                if (header.Display) list.Add(testResults.GetReportRecord(header, testResults, "Seat", String.Empty));

            header = FindHeader("Statures");
            if (header != null)
                if (header.Display) list.Add(testResults.GetReportRecord(header, testResults, "Statures", String.Empty));

            // Rows are always in this fixed order, whatever the order of the collection.
            return list.ToArray();
        }
        #region IEnumerable<SessionHeaderOption> Members

        /// <summary>
        /// Creates an enumerator over the stored headers.
        /// </summary>
        /// <returns>Returns 'Enumerator' of the internal list of SessionHeaderOption instances.</returns>
        public IEnumerator<SessionHeaderOption> CreateEnumerator()
        {
            // Enumerates the live list, so adding or removing headers during enumeration makes the
            // enumerator throw.
            return _list.GetEnumerator();
        }

        /// <summary>
        /// IEnumerator for de facto IEnumerable implementation.
        /// </summary>
        /// <returns>Returns 'Enumerator' of the internal list of SessionHeaderOption instances.</returns>
        IEnumerator<SessionHeaderOption> IEnumerable<SessionHeaderOption>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
        /// <summary>
        /// IEnumerator for de facto IEnumerable implementation.
        /// </summary>
        /// <returns>Returns 'Enumerator' of the internal list of SessionHeaderOption instances.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion
    }
}
