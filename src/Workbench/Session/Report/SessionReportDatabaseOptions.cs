/*
 * Holds the settings that decide which database sections a session report shows: repairs,
 * resolutions, resolution history, history age in days, and inclusion by step and by test. Values
 * come from fixed defaults or the registry at construction, can be imported one named value at a
 * time through Import, written out with WriteXml, and persisted with SaveToRegistry. The setters
 * of the seven scalar options set UpdateRequired only when the value actually changes, and every
 * assignment to UpdateRequired raises StateChanged. Import and LoadFromRegistry write the backing
 * fields directly, so they raise no event.
 */
using EVRALIX.DataConverters;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Workbench.Session.Report
{
    public class SessionReportDatabaseOptions: IXmlReader, IDisposable
    {
        /// <summary>
        /// When UseDefaults is true the options come from the registry, otherwise from fixed
        /// values. Either way the fields are set directly, so no event fires. DatabaseDetails
        /// always starts as a fresh object.
        /// </summary>
        public SessionReportDatabaseOptions (bool UseDefaults)
        {
            if (UseDefaults)
                LoadFromRegistry ();
            else
            {
                _allowDatabaseSectionSelection = true;
                _displayRepairs = DisplayRepairType.All;
                _displayResolutionHistory = false;
                _includeByStep = true;
                _displayResolutions = DisplayResolutionType.All;
                _daysBeforeHistory = 30;
                _includeByTest = true;
            }

            DatabaseDetails = new SessionDatabaseDetails ();
        }

        #region Events

        /// <summary>
        /// Raised by every assignment to UpdateRequired, including an assignment of the value it
        /// already holds.
        /// </summary>
        public event EventHandler StateChanged;

        void OnUpdateStateChanged ()
        {
            if (StateChanged != null)
                StateChanged (this, EventArgs.Empty);
        }

        /// <summary>
        /// Drops every StateChanged subscriber, so later flag changes notify nobody.
        /// </summary>
        public void Dispose ()
        {
            DetachStateHandlers (true);
            GC.SuppressFinalize (this);
        }

        /// <summary>
        /// Only acts when disposing is true. With false, subscribers stay attached.
        /// </summary>
        public void DetachStateHandlers (bool disposing)
        {
            if (disposing)
            {
                if (StateChanged != null)
                {
                    // GetInvocationList returns a separate array, so unsubscribing inside the loop
                    // does not disturb the iteration.
                    var delegates = StateChanged.GetInvocationList ();
                    for (int index = 0; index < delegates.Length; index++)
                        StateChanged -= (EventHandler)delegates[index];
                }
            }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Uses the fixed values, never the registry.
        /// </summary>
        static public SessionReportDatabaseOptions CreateDefault()
        {
            return new SessionReportDatabaseOptions (false);
        }

        public SessionReportDatabaseOptions Clone()
        {
            // Starts from the fixed values so the copy does not read the registry. Each setter
            // below then flags UpdateRequired only where this instance differs from those fixed
            // values.
            var retValue = new SessionReportDatabaseOptions (false);

            retValue.AllowDatabaseSectionSelection = AllowDatabaseSectionSelection;
            retValue.DisplayRepairs = DisplayRepairs;
            retValue.DisplayResolutions = DisplayResolutions;
            retValue.DisplayResolutionHistory = DisplayResolutionHistory;
            retValue.DaysBeforeHistory = DaysBeforeHistory;
            // DatabaseDetails and CurrentStep are shared by reference with the source.
            // SuspectedFailures gets its own clone, or an empty instance when the source has none.
            retValue.DatabaseDetails = DatabaseDetails;
            retValue.SuspectedFailures = SuspectedFailures == null ? new SuspectedFailures () : SuspectedFailures.Clone ();
            retValue.CurrentStep = CurrentStep;
            retValue.IncludeByStep = IncludeByStep;
            retValue.IncludeByTest = IncludeByTest;
            // Clears the flag raised by the setters above without raising StateChanged, so the
            // copy starts with UpdateRequired false. The events fired while copying reached
            // nobody, since the new object has no subscribers yet.
            retValue.MarkUpdateRequired ();

            return retValue;
        }

        #endregion

        #region Properties

        bool _allowDatabaseSectionSelection;

        public bool AllowDatabaseSectionSelection
        {
            get => _allowDatabaseSectionSelection;
            set
            {
                // Assigning the current value is ignored, so UpdateRequired and StateChanged are
                // untouched. The other option setters below follow the same pattern.
                if (_allowDatabaseSectionSelection == value) return;
                _allowDatabaseSectionSelection = value;
                UpdateRequired = true;
            }
        }

        DisplayRepairType _displayRepairs;

        public DisplayRepairType DisplayRepairs
        {
            get => _displayRepairs;
            set
            {
                if (_displayRepairs == value)
                    return;
                _displayRepairs = value;
                UpdateRequired = true;
            }
        }

        DisplayResolutionType _displayResolutions;

        public DisplayResolutionType DisplayResolutions
        {
            get => _displayResolutions;
            set
            {
                if (_displayResolutions == value)
                    return;
                _displayResolutions = value;
                UpdateRequired = true;
            }
        }

        bool _displayResolutionHistory;

        public bool DisplayResolutionHistory
        {
            get => _displayResolutionHistory;
            set
            {
                if (_displayResolutionHistory == value)
                    return;
                _displayResolutionHistory = value;
                UpdateRequired = true;
            }
        }

        int _daysBeforeHistory;

        public int DaysBeforeHistory
        {
            get => _daysBeforeHistory;
            set
            {
                if (_daysBeforeHistory == value)
                    return;
                _daysBeforeHistory = value;
                UpdateRequired = true;
            }
        }

        bool _includeByStep;

        public bool IncludeByStep
        {
            get => _includeByStep;
            set
            {
                if (_includeByStep == value)
                    return;
                _includeByStep = value;
                UpdateRequired = true;
            }
        }

        bool _includeByTest;

        public bool IncludeByTest
        {
            get => _includeByTest;
            set
            {
                if (_includeByTest == value)
                    return;
                _includeByTest = value;
                UpdateRequired = true;
            }
        }

        SessionDatabaseDetails _DatabaseDetails;

        /// <summary>
        /// Plain property: assigning it does not touch UpdateRequired or raise StateChanged, and
        /// the same holds for SuspectedFailures and CurrentStep.
        /// </summary>
        public SessionDatabaseDetails DatabaseDetails
        {
            get => _DatabaseDetails;
            set => _DatabaseDetails = value;
        }

        SuspectedFailures _FailedStepsFilter;

        public SuspectedFailures SuspectedFailures
        {
            get => _FailedStepsFilter;
            set => _FailedStepsFilter = value;
        }

        AbstractStep _CurrentStep;

        public AbstractStep CurrentStep
        {
            get => _CurrentStep;
            set => _CurrentStep = value;
        }


        bool updateRequired;                        // Update required
        /// <summary>
        /// Unlike the option setters, this setter raises StateChanged on every assignment, even
        /// when the value does not change.
        /// </summary>
        public bool UpdateRequired
        {
            get => updateRequired;
            set
            {
                updateRequired = value;
                OnUpdateStateChanged ();
            }
        }

        /// <summary>
        /// Clears the flag by writing the field directly, bypassing the setter, so no StateChanged
        /// event is raised.
        /// </summary>
        public void MarkUpdateRequired () => updateRequired = false;

        #endregion

        #region IXmlReader Implementation


        /// <summary>
        /// Returns true when Name matches one of the seven known options and false for any other
        /// name. Enum options are read as text and mapped back through FromStringValue. Fields are
        /// assigned directly, so an import neither sets UpdateRequired nor raises StateChanged.
        /// </summary>
        public bool Import (MlReader reader, string Name)
        {
            if (Name == "AllowDatabaseSectionSelection")
                _allowDatabaseSectionSelection = reader.ReadBoolean (Name);

            else if (Name == "DisplayRepairs")
                _displayRepairs = DisplayRepairTypeClass.FromStringValue (reader.ReadString (Name));

            else if (Name == "DisplayResolutions")
                _displayResolutions = DisplayResolutionTypeClass.FromStringValue (reader.ReadString (Name));

            else if (Name == "DisplayResolutionHistory")
                _displayResolutionHistory = reader.ReadBoolean (Name);

            else if (Name == "DaysBeforeHistory")
                _daysBeforeHistory = reader.ReadInt32 (Name);

            else if (Name == "IncludeByStep")
                _includeByStep = reader.ReadBoolean (Name);

            else if (Name == "IncludeByTest")
                _includeByTest = reader.ReadBoolean (Name);

            else
                return (false);
            

            return (true);
        }


        /// <summary>
        /// Writes the options inside one SessionReportDatabaseOptions element. The two enums go out
        /// as child elements holding their GetStringValue text, the form Import passes to
        /// FromStringValue, and the rest go through WriteAttribute.
        /// </summary>
        public void WriteXml (XmlWriter writer)
        {
            writer.WriteStartElement ("SessionReportDatabaseOptions");

            writer.WriteAttribute ("AllowDatabaseSectionSelection", ref _allowDatabaseSectionSelection);
            writer.WriteElementString("DisplayRepairs", DisplayRepairs.GetStringValue ());
            writer.WriteElementString("DisplayResolutions", DisplayResolutions.GetStringValue ());
            writer.WriteAttribute ("DisplayResolutionHistory", ref _displayResolutionHistory);
            writer.WriteAttribute ("DaysBeforeHistory", ref _daysBeforeHistory);
            writer.WriteAttribute ("IncludeByStep", ref _includeByStep);
            writer.WriteAttribute ("IncludeByTest", ref _includeByTest);

            writer.WriteEndElement ();
        }

        #endregion

        /// <summary>
        /// Reads six options, and each lookup opens its own RegistryView on the same path. The
        /// fallbacks are true for each boolean and the GetStringValue text of each enum's default
        /// value.
        /// </summary>
        public void LoadFromRegistry ()
        {
            _allowDatabaseSectionSelection = GetBooleanRegistryEntry ("AllowDatabaseSectionSelection", true);
            _displayRepairs = DisplayRepairTypeClass.FromStringValue (GetStringRegistryEntry ("DisplayRepairs", default (DisplayRepairType).GetStringValue ()));
            _displayResolutions = DisplayResolutionTypeClass.FromStringValue (GetStringRegistryEntry ("DisplayResolutions", default (DisplayResolutionType).GetStringValue ()));
            _displayResolutionHistory = GetBooleanRegistryEntry ("DisplayResolutionHistory", true);
            _includeByStep = GetBooleanRegistryEntry ("IncludeByStep", true);
            _includeByTest = GetBooleanRegistryEntry ("IncludeByTest", true);
        }

        bool GetBooleanRegistryEntry (string ValueName, bool defaultValue)
        {
            var registry = new RegistryView(RegistryView.SessionReportDatabaseOptionsRegistryPath);
            bool value;
            // QueryValue receives the fallback as text, which bool.ToString gives as "True" or
            // "False". Anything bool.TryParse rejects, for example a stored "yes", also falls back
            // to defaultValue.
            if (!bool.TryParse (registry.QueryValue (ValueName, defaultValue.ToString ()), out value))
                value = defaultValue;
            return value;
        }

        string GetStringRegistryEntry (string ValueName, string defaultValue)
        {
            // Returns the stored text unparsed. The caller converts it with FromStringValue.
            return new RegistryView(RegistryView.SessionReportDatabaseOptionsRegistryPath).QueryValue (ValueName, defaultValue);
        }

        /// <summary>
        /// Writes back the same six options LoadFromRegistry reads. Enums are stored as their
        /// GetStringValue text so FromStringValue can read them back.
        /// </summary>
        public void SaveToRegistry ()
        {
            var registry = new RegistryView (RegistryView.SessionReportDatabaseOptionsRegistryPath);

            registry.AddValue ("AllowDatabaseSectionSelection", AllowDatabaseSectionSelection);
            registry.AddValue ("IncludeByStep", IncludeByStep);
            registry.AddValue ("IncludeByTest", IncludeByTest);
            registry.AddValue ("DisplayRepairs", DisplayRepairs.GetStringValue ());
            registry.AddValue ("DisplayResolutions", DisplayResolutions.GetStringValue ());
            registry.AddValue ("DisplayResolutionHistory", DisplayResolutionHistory);
        }
    }
}
