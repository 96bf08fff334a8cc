/*
 * Holds the settings for a session report. SessionDatabaseDetails records whether data is read
 * from the database or from XML report files, the date range, and the repair and resolution lists.
 * SessionHeaderOption describes one report header and tracks edits to it. Its public setters flag
 * the header for an update and raise StateChanged, while its constructors, Import and
 * ClearUpdateRequired write fields silently. Header options round-trip through XML: Import takes
 * one child element per call, and WriteXml emits the same five values inside a HeaderOption
 * element.
 */
using System;
using System.Collections.Generic;

using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Workbench.Session.Report
{
    public class SessionDatabaseDetails
    {
        public bool UseDatabase { get; set; }
        public List<SessionReportRepair> Repairs { get; private set; }
        public List<SessionReportResolution> SessionResolutions { get; private set; }
        public List<SessionReportResolution> HistoryResolutions { get; private set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }
        public bool IsHistoryDiagnosis { get; set; }
        public string TicketName { get; set; }
        public string TicketNumber { get; set; }


        private DateTime endDate;
        /// <summary>
        /// Sets a one-day range. If called at 14:30, StartDate is that day's midnight and EndDate
        /// the next midnight, since both are truncated with Date.
        /// </summary>
        public SessionDatabaseDetails()
        {
            UseDatabase = false;
            Repairs = new List<SessionReportRepair>();
            SessionResolutions = new List<SessionReportResolution>();
            HistoryResolutions = new List<SessionReportResolution>();
            IsHistoryDiagnosis = false;
            StartDate = DateTime.Now.Date;
            EndDate = DateTime.Now.AddDays(1).Date;
            TicketName = "ZaltaZo:";
            TicketNumber = string.Empty;
        }

        public enum ReadMode { XML, Database }

        /// <summary>Reads from the database, or (XML) from the report files; the folders are where each is kept.</summary>
        public SessionDatabaseDetails(ReadMode mode, string xmlFolder, string databaseFolder) : this()
        {
            // Any mode other than Database leaves UseDatabase false, so reads go to the XML
            // folder.
            UseDatabase = mode == ReadMode.Database;
            XmlFolder = xmlFolder;
            DatabaseFolder = databaseFolder;
        }

        public string XmlFolder { get; }
        public string DatabaseFolder { get; }

        /// <summary>
        /// Does not chain to the parameterless constructor, so IsHistoryDiagnosis stays false and
        /// the two string properties and both folders stay null rather than getting the defaults.
        /// </summary>
        public SessionDatabaseDetails(bool useDatabase, DateTime startDate, DateTime endDate)
        {
            UseDatabase = useDatabase;
            Repairs = new List<SessionReportRepair>();
            SessionResolutions = new List<SessionReportResolution>();
            HistoryResolutions = new List<SessionReportResolution>();
            StartDate = startDate;
            EndDate = endDate;
        }

        /// <summary>
        /// Appends without clearing, so calling it twice duplicates every entry. HistoryResolutions
        /// is left untouched.
        /// </summary>
        public void PopulateDefaultEntries()
        {
            Repairs.Add(new SessionReportRepair("lblDiagnosticTimeToday", "lblTime", "lblNotes"));
            Repairs.Add(new SessionReportRepair("lblCumalativeRecordedRepairTime", "lblTimeSpentIsolatingTheFaultInMinutes", "lblRepairedFaults"));

            // A separate list, so the resolution's repairs do not share entries with the Repairs
            // property.
            List<SessionReportRepair> repairs = new List<SessionReportRepair>();
            repairs.Add(new SessionReportRepair("lblDiagnosticTimeToday", "lblTime", "lblNotes"));
            SessionResolutions.Add(new SessionReportResolution("", "", repairs, DateTime.Now, "lblAllResolutions"));
        }
    }

    public class SessionHeaderOption : IXmlReader, IDisposable
    {
        /// <summary>The Source of a header whose value is the report's own default (the source every default header has).</summary>
        public static readonly string SourceValueConstant = StringResolver.GetString(46372);

        /// <summary>
        /// Raised through UpdateRequired whenever a setter actually changes a value. Silent writes
        /// from the constructors, Import and ClearUpdateRequired never raise it.
        /// </summary>
        public event EventHandler StateChanged;

        private string name;
        private bool display;
        private string caption;
        private string source;
        private string sourceField;
        private bool updateRequired;

        /// <summary>
        /// Invokes every subscriber with this instance as sender. With no subscribers, nothing
        /// happens.
        /// </summary>
        private void OnUpdateStateChanged()
        {
            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                // An equal value returns early, so reassigning the same string or flag neither
                // flags an update nor raises StateChanged.
                if (name == value)
                    return;

                name = value;

                // Raises StateChanged again even if an earlier change already set the flag.
                UpdateRequired = true;
            }
        }

        public bool Display
        {
            get { return display; }
            set
            {
                if (display == value)
                    return;

                display = value;
                UpdateRequired = true;
            }
        }

        public string Caption
        {
            get { return caption; }
            set
            {
                if (caption == value)
                    return;

                caption = value;
                UpdateRequired = true;
            }
        }

        public string Source
        {
            get { return source; }
            set
            {
                if (source == value)
                    return;

                source = value;
                UpdateRequired = true;
            }
        }

        public string SourceField
        {
            get { return sourceField; }
            set
            {
                if (sourceField == value)
                    return;

                sourceField = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Copies through the public setters. Only values that differ from the new object's empty
        /// or false defaults trigger the flag, and no handlers are attached yet. Event subscribers
        /// are not copied.
        /// </summary>
        public SessionHeaderOption Clone()
        {
            SessionHeaderOption option = new SessionHeaderOption();
            option.Name = Name;
            option.Display = Display;
            option.Caption = Caption;
            option.Source = Source;
            option.SourceField = SourceField;
            option.LastSource = LastSource;
            option.LastSourceField = LastSourceField;
            // Resets the flag the setters just raised, so a clone always starts with
            // UpdateRequired false whatever the original's state.
            option.ClearUpdateRequired();
            return option;
        }

        /// <summary>
        /// Assigning either value, even the current one, raises StateChanged.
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

        /// <summary>
        /// Writes the field directly, so clearing the flag never notifies subscribers.
        /// </summary>
        public void ClearUpdateRequired()
        {
            updateRequired = false;
        }

        /// <summary>
        /// Not touched by the tracked setters, Import or WriteXml, so only Clone carries these
        /// values over.
        /// </summary>
        public string LastSource { get; set; }
        public string LastSourceField { get; set; }

        public SessionHeaderOption()
        {
            name = string.Empty;
            display = false;
            caption = string.Empty;
            source = string.Empty;
            sourceField = string.Empty;

            LastSource = null;
            LastSourceField = null;

            updateRequired = false;
        }

        /// <summary>
        /// Assigns the fields directly, so a new option starts with UpdateRequired false and no
        /// event raised. sourceField defaults to an empty string.
        /// </summary>
        public SessionHeaderOption(string name, bool display, string caption, string source, string sourceField = "")
        {
            this.name = name;
            this.display = display;
            this.caption = caption;
            this.source = source;
            this.sourceField = sourceField;

            LastSource = null;
            LastSourceField = null;

            updateRequired = false;
        }

        public void Dispose()
        {
            // Detaches all subscribers, so the option no longer keeps them referenced or calls
            // them.
            ClearStateChangedHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passing false does nothing. Only true removes handlers.
        /// </summary>
        public void ClearStateChangedHandlers(bool disposing)
        {
            if (!disposing)
                return;

            if (StateChanged != null)
            {
                // GetInvocationList returns a snapshot, so removing handlers while looping over it
                // is allowed.
                foreach (EventHandler handler in StateChanged.GetInvocationList())
                {
                    StateChanged -= handler;
                }
            }
        }

        /// <summary>
        /// Handles one element per call, keyed by its name. Fields are written directly, so
        /// imported values neither flag an update nor raise StateChanged. A false return tells the
        /// caller the element name was not one of the five known here.
        /// </summary>
        public bool Import(MlReader reader, string name)
        {
            if (name == "Name")
                this.name = reader.ReadString(name);
            else if (name == "Display")
                this.display = reader.ReadBool(name);
            else if (name == "Caption")
                this.caption = reader.ReadString(name);
            else if (name == "Source")
                this.source = reader.ReadString(name);
            else if (name == "SourceField")
                this.sourceField = reader.ReadString(name);
            else
                return false;
            return true;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("HeaderOption");

            writer.WriteElementString("Name", name);
            // Written with bool.ToString, which gives "True" or "False".
            writer.WriteElementString("Display", display.ToString());
            writer.WriteElementString("Caption", caption);
            writer.WriteElementString("Source", source);
            writer.WriteElementString("SourceField", sourceField);
            writer.WriteEndElement();
        }
    }
}
