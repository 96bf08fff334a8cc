/*
 * Holds one saved configuration for a session report: which headers it lists, whether and where an
 * XML copy and a rendered document are saved, the output format, and two nested option objects for
 * the general and database sections. Every public setter changes its field only when the value
 * differs, then sets UpdateRequired, which raises StateChanged. Changes inside the nested option
 * objects reach the same flag through Member_UpdateStateChanged. Loading writes straight to the
 * fields, so it does not mark the object as changed: InitializeReader takes the id, name and
 * default flag, and Import takes one child element per call. WriteXml writes the same data back,
 * and Clone and Reload clear the flag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using EVRALIX.DataConverters;
using EVRALIX.Xml;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Workbench.Reports;
using EVRALIX.Workbench.Session;

using static EVRALIX.Workbench.Session.SessionReportUtilities;

using XmlElement = EVRALIX.Workbench.Session.SessionReportUtilities.XmlElement;
using XmlAttribute = EVRALIX.Workbench.Session.SessionReportUtilities.XmlAttribute;

namespace EVRALIX.Workbench.Session.Report
{
    public class SessionReportOptions : IXmlReader, IDisposable, IXmlReaderPreProcess, IReportConfiguration, EVRALIX.Project.Text.INameChanged
    {
        #region Events

        /// <summary>
        /// Raised each time UpdateRequired is assigned, even when its value does not change. Reload
        /// clears the flag without raising it.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// Raised only by the Name setter, and only when the new name differs from the stored one.
        /// </summary>
        public event EventHandler NameChangedEvent;

        private void OnUpdateStateChanged()
        {
            if (StateChanged != null)
                StateChanged(this, EventArgs.Empty);
        }

        private void OnNameChanged(EventArgs e)
        {
            if (NameChangedEvent != null)
                NameChangedEvent(this, e);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Stays -1 until it is set through ID, or until InitializeReader parses a valid integer.
        /// </summary>
        private int _id = -1;
        private string _name = string.Empty;

        private bool _isDefault = false;
        /// <summary>
        /// Created empty here. CreateDefault fills it with PopulateDefaults, and Import can add to
        /// it.
        /// </summary>
        private SessionReportHeaderCollection headers = new SessionReportHeaderCollection();
        private bool _saveXmlReport = false;
        private string _xmlReportLocation = string.Empty;

        private bool _saveReportDocument = false;
        private string _reportDocumentLocation = string.Empty;

        /// <summary>
        /// Defaults to true. Neither WriteXml nor Import handles this flag, so it keeps this
        /// default after a save and reload.
        /// </summary>
        private bool _viewReport = true;
        private ReportFormat _reportFormat = ReportFormat.PDF;

        /// <summary>
        /// Both nested objects are assigned only through their private setters, so this object's
        /// handler is always attached to the current instance.
        /// </summary>
        private SessionReportDatabaseOptions _databaseOptions;
        private SessionReportGeneralOptions _generalOptions;

        /// <summary>
        /// Backing field for UpdateRequired. Reload and Clone reset it without raising
        /// StateChanged.
        /// </summary>
        private bool updateRequired = false;

        #endregion

        #region Properties

        public int ID
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                UpdateRequired = true;
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;

                _name = value;
                UpdateRequired = true;

                // Raised after UpdateRequired is set, so StateChanged handlers run before
                // NameChangedEvent handlers.
                OnNameChanged(EventArgs.Empty);
            }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                if (_isDefault == value)
                    return;

                _isDefault = value;
                UpdateRequired = true;
            }
        }

        public ReportType ReportType => ReportType.SessionReport;
        public SessionReportHeaderCollection Headers => headers;

        public bool SaveXmlReport
        {
            get { return _saveXmlReport; }
            set
            {
                if (_saveXmlReport == value)
                    return;

                _saveXmlReport = value;
                UpdateRequired = true;
            }
        }
        public bool ViewReport
        {
            get { return _viewReport; }
            set
            {
                if (_viewReport == value)
                    return;

                _viewReport = value;
                UpdateRequired = true;
            }
        }
        public string XmlReportLocation
        {
            get { return _xmlReportLocation; }
            set
            {
                if (_xmlReportLocation == value)
                    return;

                _xmlReportLocation = value;
                UpdateRequired = true;
            }
        }

        public bool SaveReportDocument
        {
            get { return _saveReportDocument; }
            set
            {
                if (_saveReportDocument == value)
                    return;

                _saveReportDocument = value;
                UpdateRequired = true;
            }
        }
        public ReportFormat ReportFormat
        {
            get { return _reportFormat; }
            set
            {
                if (_reportFormat == value)
                    return;

                _reportFormat = value;
                UpdateRequired = true;
            }
        }
        public string ReportDocumentLocation
        {
            get { return _reportDocumentLocation; }
            set
            {
                if (_reportDocumentLocation == value)
                    return;

                _reportDocumentLocation = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// The private setter moves Member_UpdateStateChanged from the old instance to the new one.
        /// A replaced options object can therefore no longer mark this configuration as changed.
        /// </summary>
        public SessionReportDatabaseOptions DatabaseOptions
        {
            get { return _databaseOptions; }
            private set
            {
                if (_databaseOptions == value)
                    return;

                if (_databaseOptions != null)
                    _databaseOptions.StateChanged -= Member_UpdateStateChanged;

                _databaseOptions = value;

                if (_databaseOptions != null)
                    _databaseOptions.StateChanged += Member_UpdateStateChanged;
            }
        }

        public SessionReportGeneralOptions GeneralOptions
        {
            get { return _generalOptions; }
            private set
            {
                if (_generalOptions == value)
                    return;

                if (_generalOptions != null)
                    _generalOptions.StateChanged -= Member_UpdateStateChanged;

                _generalOptions = value;

                if (_generalOptions != null)
                    _generalOptions.StateChanged += Member_UpdateStateChanged;
            }
        }

        /// <summary>
        /// Forwards any state change in a nested option object into this object's UpdateRequired
        /// flag.
        /// </summary>
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        #endregion

        #region IUpdatable Members

        /// <summary>
        /// The setter does not compare the old and new values. Assigning true when the flag is
        /// already true still raises StateChanged.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                updateRequired = value;
                OnUpdateStateChanged();
            }
        }

        public void Reload()
        {
            updateRequired = false;
        }

        #endregion

        #region Public Accessors

        /// <summary>
        /// Not written by WriteXml or read by Import. Clone shares this same reference rather than
        /// copying it.
        /// </summary>
        public TestResults Results { get; set; }

        #endregion

        #region Constructor

        public SessionReportOptions()
        {
            // Assigning through the private setters subscribes this object to both nested
            // StateChanged events from the start.
            GeneralOptions = new SessionReportGeneralOptions(false);
            DatabaseOptions = new SessionReportDatabaseOptions(false);
        }

        #endregion

        #region Clone

        /// <summary>
        /// Creates a new instance and copies most settings through the public setters. Reload then
        /// clears the flag those setters raised. The name goes straight to the field, so no
        /// NameChangedEvent fires. ID and IsDefault are not copied, so the copy keeps -1 and false.
        /// </summary>
        public SessionReportOptions Clone()
        {
            SessionReportOptions report = new SessionReportOptions();
            report._name = _name;

            // Each header is cloned one by one, so editing the copy's headers leaves this object's
            // headers unchanged.
            using (IEnumerator<SessionHeaderOption> enumerator = headers.CreateEnumerator())
            {
                while (enumerator.MoveNext())
                    report.Headers.AddHeader(enumerator.Current.Clone());
            }

            report.SaveXmlReport = SaveXmlReport;
            report.ViewReport = ViewReport;
            report.XmlReportLocation = XmlReportLocation;
            report.SaveReportDocument = SaveReportDocument;
            report.ReportFormat = ReportFormat;
            report.ReportDocumentLocation = ReportDocumentLocation;
            // The nested options are cloned rather than shared. The private setter attaches the
            // copy's own handler to each clone.
            report.GeneralOptions = GeneralOptions.Clone();
            report.DatabaseOptions = DatabaseOptions.Clone();
            report.Results = Results;
            report.Reload();

            return report;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With false it returns at once. With true it clears all subscribers from both events,
        /// then detaches and disposes the nested options and sets them to null. After this,
        /// GeneralOptions and DatabaseOptions return null, so WriteXml, Clone and the Import
        /// branches that use them need an object that has not been disposed.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            // Unsubscribe events
            if (StateChanged != null)
            {
                // GetInvocationList returns a snapshot array, so handlers can be removed while
                // looping over it.
                Delegate[] delegates = StateChanged.GetInvocationList();
                for (int i = 0; i < delegates.Length; i++)
                {
                    EventHandler d = (EventHandler)delegates[i];
                    StateChanged -= d;
                }
            }
            if (NameChangedEvent != null)
            {
                Delegate[] delegates = NameChangedEvent.GetInvocationList();
                for (int i = 0; i < delegates.Length; i++)
                {
                    EventHandler d = (EventHandler)delegates[i];
                    NameChangedEvent -= d;
                }
            }

            // The handler is detached before Dispose is called on the nested object and the
            // reference is dropped.
            if (_generalOptions != null)
            {
                _generalOptions.StateChanged -= Member_UpdateStateChanged;
                _generalOptions.Dispose();
                _generalOptions = null;
            }

            if (_databaseOptions != null)
            {
                _databaseOptions.StateChanged -= Member_UpdateStateChanged;
                _databaseOptions.Dispose();
                _databaseOptions = null;

            }
        }

        #endregion

        #region Public Static Accessors

        /// <summary>
        /// Unlike the plain constructor, it also fills the header collection with PopulateDefaults.
        /// </summary>
        public static SessionReportOptions CreateDefault()
        {
            SessionReportOptions report = new SessionReportOptions();

            report.Headers.PopulateDefaults();

            return report;
        }

        #endregion

        #region Load/Save

        #region Implementation of IXmlReader

        /// <summary>
        /// Handles one child element per call and returns false for any name it does not recognise.
        /// Plain settings are written to fields without setting UpdateRequired. The Display, Cost,
        /// Time and Probability elements are applied through GeneralOptions properties, so those
        /// values end up in the general section options.
        /// </summary>
        public bool Import(MlReader reader, string elementName)
        {
            if (elementName.Equals(XmlElement.SaveXMLReport))
            {
                _saveXmlReport = reader.ReadBoolean(elementName);
            }
            else if (elementName.Equals(XmlElement.XmlReportHeaders))
            {
                // A header collection element is read into the existing collection. A single
                // header element instead appends one new SessionHeaderOption.
                reader.ReadObjectData(headers, elementName);
            }
            else if (elementName.Equals(XmlElement.XmlReportHeader))
            {
                Headers.AddHeader(reader.ReadClassData<SessionHeaderOption>(elementName));
            }
            else if (elementName.Equals(XmlElement.SaveXMLReport))
            {
                _saveXmlReport = reader.ReadBoolean(elementName);
            }
            else if (elementName.Equals(XmlElement.XmlReportLocation))
            {
                _xmlReportLocation = reader.ReadString(elementName);
            }
            else if (elementName.Equals(XmlElement.SaveReportDocument))
            {
                _saveReportDocument = reader.ReadBoolean(elementName);
            }
            else if (elementName.Equals(XmlElement.ReportFormat))
            {
                // The stored text is turned back into a ReportFormat by ReportFormatClass.Parse.
                // WriteXml produces that text with GetText.
                _reportFormat = ReportFormatClass.Parse(reader.ReadString(elementName));
            }
            else if (elementName.Equals(XmlElement.ReportDocumentLocation))
            {
                _reportDocumentLocation = reader.ReadString(elementName);
            }

            else if (elementName.Equals(XmlElement.DisplayCombinedSections))
            {
                GeneralOptions.CombineSections = reader.ReadBoolean(elementName);
            }
            else if (elementName.Equals(XmlElement.DisplaySessionStatus))
            {
                GeneralOptions.DisplaySessionStatus = reader.ReadBoolean(elementName);
            }
            else if (elementName.Equals(XmlElement.DisplayRootFailures))
            {
                GeneralOptions.DisplayRootFailures = reader.ReadBoolean(elementName);
            }
            else if (elementName.Equals(XmlElement.DisplayNoTestResults))
            {
                // These two elements only ever set DisplayTestResults; a false value leaves it
                // unchanged. If both are present and true, the one read later wins. For example, a
                // true DisplayNoTestResults followed by a true DisplayFullTestResults ends as
                // DisplayAll.
                if (reader.ReadBoolean(elementName))
                    GeneralOptions.DisplayTestResults = SessionReportTestResults.DisplayNone;
            }
            else if (elementName.Equals(XmlElement.DisplayFullTestResults))
            {
                if (reader.ReadBoolean(elementName))
                    GeneralOptions.DisplayTestResults = SessionReportTestResults.DisplayAll;
            }
            else if (elementName.Equals(XmlElement.DisplaySuspectedLinks))
            {
                GeneralOptions.DisplaySuspectedConnections = reader.ReadBoolean(elementName);
            }

            else if (elementName.Equals(XmlElement.GeneralSectionOptions))
            {
                reader.ReadObjectData(GeneralOptions, elementName);
            }

            else if (elementName.Equals(XmlElement.DatabaseSectionOptions))
            {
                reader.ReadObjectData(DatabaseOptions, elementName);
            }

            else if (elementName.Equals(XmlElement.CostSectionOptions))
            {
                GeneralOptions.DisplayCost = reader.ReadBoolean(elementName);
            }

            else if (elementName.Equals(XmlElement.TimeSectionOptions))
            {
                GeneralOptions.DisplayTime = reader.ReadBoolean(elementName);
            }

            else if (elementName.Equals(XmlElement.ProbabilitySectionOptions))
            {
                GeneralOptions.DisplayProbability = reader.ReadBoolean(elementName);
            }

            else
                return false;

            return true;
        }

        /// <summary>
        /// The id, name and default flag go out as attributes before any child element, because
        /// XmlWriter only accepts attributes before content is written. The default attribute is
        /// written only when IsDefault is true. Booleans are written with ToString as "True" or
        /// "False".
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(XmlElement.XML_REPORT_OPTIONS);

            writer.WriteAttributeString(XmlElement.Id, ID.ToString());
            writer.WriteAttributeString(XmlElement.Name, Name);

            if (IsDefault)
                writer.WriteAttributeString(XmlAttribute.DefaultConfiguration, bool.TrueString);

            Headers.WriteXml(writer);

            writer.WriteElementString(XmlElement.SaveXMLReport, SaveXmlReport.ToString());
            writer.WriteElementString(XmlElement.XmlReportLocation, XmlReportLocation);

            writer.WriteElementString(XmlElement.SaveReportDocument, SaveReportDocument.ToString());
            writer.WriteElementString(XmlElement.ReportFormat, ReportFormat.GetText());
            writer.WriteElementString(XmlElement.ReportDocumentLocation, ReportDocumentLocation);

            // Each nested options object writes its own XML inside this element, in this order
            // after the document settings.
            GeneralOptions.WriteXml(writer);

            DatabaseOptions.WriteXml(writer);

            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Builds the report rows from the header collection alone, using the given session.
        /// </summary>
        public ReportRecord[] GetRecords(WorkbenchSession session)
        {
            return Headers.BuildReportRecords(session);
        }

        #region IXmlReaderPreProcess Members

        /// <summary>
        /// Reads the id, name and default flag into fields until the reader reports no more, so
        /// none of them raise StateChanged. An id that does not parse leaves _id unchanged. A
        /// default value that does not parse leaves _isDefault unchanged.
        /// </summary>
        public void InitializeReader(MlReader reader)
        {
            bool nameRead = false;

            // Import the common module members
            #region Import Loop

            while (reader.Read())
            {
                switch (reader.Name)
                {
                    case XmlElement.Id:
                        int id;
                        if (int.TryParse(reader.ReadString(), out id))
                            _id = id;
                        break;
                    case XmlElement.Name:
                        _name = reader.ReadString();
                        nameRead = true;
                        break;
                    // Both IsDefault and DefaultConfiguration are accepted as the default flag,
                    // but WriteXml writes only DefaultConfiguration.
                    case XmlAttribute.IsDefault:
                    case XmlAttribute.DefaultConfiguration:
                        bool defaultConfiguration;
                        if (bool.TryParse(reader.ReadString(), out defaultConfiguration))
                            _isDefault = defaultConfiguration;
                        break;
                }
            }

            #endregion

            // The fallback goes through the Name setter, unlike the read above. A configuration
            // without a name attribute is therefore marked as changed and raises
            // NameChangedEvent after loading.
            if (!nameRead)
                Name = "default";
        }

        #endregion

        #endregion
    }
}
