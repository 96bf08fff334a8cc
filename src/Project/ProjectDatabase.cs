/*
 * Holds a project's database and troubleshooting-ticket settings, tracks whether they changed, and
 * persists them either as XML elements or through the binary ProjectReader/ProjectWriter pair.
 * Most property setters compare against the stored value and, on a real change, assign
 * UpdateRequired, which raises StateChanged. UseDatabase and HistoryOnly also raise their own
 * events, and HistoryOnly sets the flag field directly rather than going through UpdateRequired.
 * Constructors, Import and Read assign fields directly, so loading raises no events and leaves the
 * flag as it was. ParseTicketFormat turns the ticket format into a prefix, a resolved placeholder
 * and a postfix.
 */
using System;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project.Views;
using System.Text;

namespace EVRALIX.Project
{
    public class ProjectDatabase : IXmlReader, IDisposable, IDSISerializer

    {
        /// <summary>
        /// Raised on every assignment of UpdateRequired, including an assignment of the value it
        /// already holds.
        /// </summary>
        public event EventHandler StateChanged;
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }
        public event EventHandler DatabaseUsageChanged;
        private void OnUseDatabaseChanged(EventArgs e)
        {
            if (DatabaseUsageChanged != null)
                DatabaseUsageChanged(this, e);
        }
        public event EventHandler HistoryOnlyModeChanged;
        private void OnHistoryOnlyChanged(EventArgs e)
        {
            if (HistoryOnlyModeChanged != null)
                HistoryOnlyModeChanged(this, e);
        }
        /// <summary>
        /// Version stamp that Write puts ahead of the binary fields; Read consumes it through
        /// ReadVersion before reading any field.
        /// </summary>
        static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(361);

        bool _useDatabase;
        bool requireUserLogins;
        bool saveSessionsToDatabase;
        bool useTroubleshootingTickets;
        bool displayTicketCustomer;
        bool displayTicketProject;
        string configurationFile;
        string ticketFormat;
        int startTicketID;
        int defaultCustomerID;
        bool _historyOnly;

        /// <summary>
        /// Dirty flag set by the setters and cleared by ResetUpdateFlag; constructors, Import and
        /// Read never touch it.
        /// </summary>
        bool updateRequired;

        public bool UseDatabase
        {
            get { return _useDatabase; }
            set
            {
                // The early return keeps a same-value assignment from raising DatabaseUsageChanged
                // or marking the settings dirty.
                if (_useDatabase == value)
                    return;
                _useDatabase = value;
                OnUseDatabaseChanged(EventArgs.Empty);
                // DatabaseUsageChanged handlers run before this line, so they still see the
                // previous UpdateRequired value; StateChanged follows from this assignment.
                UpdateRequired = true;
            }
        }
        public bool HistoryOnly
        {
            get { return _historyOnly; }
            set
            {
                if (_historyOnly == value)
                    return;
                _historyOnly = value;
                // Writing the field rather than UpdateRequired sets the flag without raising
                // StateChanged, and HistoryOnlyModeChanged handlers already see the flag as true.
                updateRequired = true;
                OnHistoryOnlyChanged(EventArgs.Empty);
            }
        }
        public string ConfigurationFile
        {
            get { return configurationFile; }
            set
            {
                // The string != comparison is ordinal, so a change in letter case alone counts as
                // a change and marks the settings dirty.
                if (configurationFile != value)
                {
                    configurationFile = value;
                    UpdateRequired = true;
                }
            }
        }
        public bool RequireUserLogins
        {
            get { return requireUserLogins; }
            set
            {
                if (requireUserLogins != value)
                {
                    requireUserLogins = value;
                    UpdateRequired = true;
                }
            }
        }
        public bool SaveSessionsToDatabase
        {
            get { return saveSessionsToDatabase; }
            set
            {
                if (saveSessionsToDatabase != value)
                {
                    saveSessionsToDatabase = value;
                    UpdateRequired = true;
                }
            }
        }
        public bool UseTroubleshootingTickets
        {
            get { return useTroubleshootingTickets; }
            set
            {
                if (useTroubleshootingTickets != value)
                {
                    useTroubleshootingTickets = value;
                    UpdateRequired = true;
                }
            }
        }
        public string TicketFormat
        {
            get { return ticketFormat; }
            set
            {
                if (ticketFormat != value)
                {
                    ticketFormat = value;
                    UpdateRequired = true;
                }
            }
        }
        public int StartTicketID
        {
            get { return startTicketID; }
            set
            {
                if (startTicketID == value)
                    return;
                startTicketID = value;
                UpdateRequired = true;
            }
        }
        public bool DisplayTicketCustomer
        {
            get { return displayTicketCustomer; }
            set
            {
                if (displayTicketCustomer != value)
                {
                    displayTicketCustomer = value;
                    UpdateRequired = true;
                }
            }
        }
        public bool DisplayTicketProject
        {
            get { return displayTicketProject; }
            set
            {
                if (displayTicketProject != value)
                {
                    displayTicketProject = value;
                    UpdateRequired = true;
                }
            }
        }
        public int DefaultCustomerID
        {
            get { return defaultCustomerID; }
            set
            {
                if (defaultCustomerID != value)
                {
                    defaultCustomerID = value;
                    UpdateRequired = true;
                }
            }
        }
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // StateChanged fires whatever value is assigned, so setting false also notifies
                // subscribers.
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Clears the flag without raising StateChanged, unlike assigning UpdateRequired = false.
        /// </summary>
        public void ResetUpdateFlag()
        {
            updateRequired = false;
        }
        public string ParseTicketFormat(out string prefix, out string postfix)
        {
            // Both out values are cleared first, so every early return leaves prefix and postfix
            // empty.
            prefix = string.Empty;
            postfix = string.Empty;
            // Only the first '{' and the first '}' after it are used. Any later brace pairs stay
            // inside the postfix as literal text.
            int variableBegin = ticketFormat.IndexOf('{');
            if (variableBegin < 0)
                return string.Concat(ticketFormat, StringResolver.GetString(48146));
            int variableEnd = ticketFormat.IndexOf('}', variableBegin);
            if (variableEnd < 0)
                // Unbalanced brackets.
                return StringResolver.GetString(48146);
            // For "TK-{ab}-A", variableBegin is 3 and variableEnd is 6, so the prefix is "TK-" and
            // the postfix is "-A".
            prefix = variableBegin > 0 ? ticketFormat.Substring(0, variableBegin) : string.Empty;
            // When '}' is the last character, as at index 2 in "{x}", Substring(variableEnd + 1)
            // would be empty anyway, and the check just returns string.Empty directly.
            postfix = variableEnd < ticketFormat.Length - 1 ? ticketFormat.Substring(variableEnd + 1) : string.Empty;
            // Empty braces "{}" put variableEnd at variableBegin + 1, so the placeholder defaults
            // to "$base" without taking a substring.
            string variable = variableEnd == variableBegin + 1 ? "$base" : ticketFormat.Substring(variableBegin + 1, variableEnd - variableBegin - 1);
            StringBuilder base36 = new StringBuilder(variable.Length);
            for (int i = 0; i < variable.Length; ++i)
            {
                char c = variable[i];
                // Each character equal to the marker character from ResourceArrays adds one
                // "$base"; all other characters are dropped. Two markers therefore give
                // "$base$base".
                if (c.Equals((char)ResourceArrays.GetInt32Element(249)))
                    base36.Append("$base");
            }
            // If no character matched, the builder is empty and the placeholder falls back to a
            // single "$base".
            variable = base36.Length > 0 ? base36.ToString() : "$base";
            // The result is prefix, a resource string, the placeholder, a second resource string
            // and the postfix, joined in that order.
            return string.Concat(new string[] { prefix, StringResolver.GetString(49022), variable, StringResolver.GetString(48113), postfix });
        }
        public ProjectDatabase()
        {
            // Logins, session saving and tickets default to enabled and the start ticket ID to 1.
            // The display flags and DefaultCustomerID keep their default values of false and 0.
            _useDatabase = false;
            startTicketID = 1;
            saveSessionsToDatabase = true;
            useTroubleshootingTickets = true;
            configurationFile = string.Empty;
            requireUserLogins = true;
            ticketFormat = string.Empty;
            _historyOnly = false;
        }
        /// <summary>
        /// Takes its database mode, history mode, configuration file and start ticket ID from the
        /// arguments, and uses the same defaults as the parameterless constructor for everything
        /// else.
        /// </summary>
        public ProjectDatabase(bool useDatabase, bool historyOnly, string configFile, int ticketID)
        {
            _useDatabase = useDatabase;
            startTicketID = ticketID;
            saveSessionsToDatabase = true;
            requireUserLogins = true;
            configurationFile = configFile;
            _historyOnly = historyOnly;
            useTroubleshootingTickets = true;
            // The configFile argument is stored as the configuration file, and the ticket format
            // starts empty.
            ticketFormat = string.Empty;
        }
        public void Dispose()
        {
            // Passing true runs the managed cleanup in ReleaseResources; SuppressFinalize then
            // skips finalization for this instance.
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }
        public void ReleaseResources(bool disposing)
        {
            // With disposing false nothing is released.
            if (!disposing)
                return;
            // Each handler in StateChanged's invocation list is removed one by one.
            // DatabaseUsageChanged and HistoryOnlyModeChanged keep their subscribers.
            if (StateChanged != null)
            {
                Delegate[] delegates = StateChanged.GetInvocationList();
                for (int i = 0; i < delegates.Length; i++)
                    StateChanged -= (EventHandler)delegates[i];
            }
        }
        /// <summary>
        /// Called with a node name and reads that node's value only if the name is one of eight
        /// known, case-sensitive names. Any other name returns false and changes nothing. Fields
        /// are set directly, with no events or dirty flag.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (string.Equals(NodeName, "connection"))
                _useDatabase = reader.ReadBool(NodeName);
            else if (string.Equals(NodeName, "HistoryOnly"))
                _historyOnly = reader.ReadBool(NodeName);
            else if (string.Equals(NodeName, "configuration_file"))
                configurationFile = reader.ReadString(NodeName);
            else if (string.Equals(NodeName, "require_logins"))
                requireUserLogins = reader.ReadBool(NodeName);
            else if (string.Equals(NodeName, "save_session"))
                saveSessionsToDatabase = reader.ReadBool(NodeName);
            else if (string.Equals(NodeName, "use_tickets"))
                useTroubleshootingTickets = reader.ReadBool(NodeName);
            else if (string.Equals(NodeName, "ticket_format"))
                ticketFormat = reader.ReadString(NodeName);
            else if (string.Equals(NodeName, "ticket_id"))
                startTicketID = reader.ReadInt(NodeName);
            else
                return false;
            return true;
        }
        public void WriteSettings(System.Xml.XmlWriter writer)
        {
            // The element names match those Import recognises, and booleans are written through
            // ToString as "True" or "False".
            writer.WriteStartElement("database");
            writer.WriteElementString("use_tickets", useTroubleshootingTickets.ToString());
            writer.WriteElementString("connection", _useDatabase.ToString());
            writer.WriteElementString("HistoryOnly", _historyOnly.ToString());
            writer.WriteElementString("require_logins", requireUserLogins.ToString());
            writer.WriteElementString("ticket_format", ticketFormat);
            writer.WriteElementString("ticket_id", startTicketID.ToString());
            writer.WriteEndElement();
            // save_session and configuration_file are written after the database element is
            // closed, so they sit beside it rather than inside it.
            writer.WriteElementString("save_session", saveSessionsToDatabase.ToString());
            writer.WriteElementString("configuration_file", configurationFile);
        }
        public void Read(EVRALIX.Serialization.ProjectReader a)
        {
            // The fields must be read in the same order Write emits them: the version, three
            // booleans, the configuration file string and then the database flag.
            a.ReadVersion();
            saveSessionsToDatabase = a.ReadBool();
            requireUserLogins = a.ReadBool();
            useTroubleshootingTickets = a.ReadBool();
            configurationFile = a.ReadString();
            _useDatabase = a.ReadBool();
        }
        public int Write(EVRALIX.Serialization.ProjectWriter a)
        {
            int l = 0;
            a.WriteVersion(FILEVER);
            a.WriteBool(saveSessionsToDatabase);
            a.WriteBool(requireUserLogins);
            a.WriteBool(useTroubleshootingTickets);
            l += a.WriteString(configurationFile);
            a.WriteBool(_useDatabase);
            // Returns the length reported by WriteString plus a fixed amount taken from
            // ResourceArrays. The return values of the WriteBool calls are not added.
            return ResourceArrays.GetInt32Element(49) + l;
        }
    }
}
