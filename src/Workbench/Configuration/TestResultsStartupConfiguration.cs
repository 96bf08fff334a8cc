/*
 * Holds sorting, filtering and column-hiding settings and persists them in two forms: a versioned
 * binary layout through Read and Write, and XML through WriteXml plus per-element Import. Every
 * property setter changes state only on a real change and then sets UpdateRequired. Each
 * assignment to UpdateRequired raises StateChanged, and ResetUpdateRequired clears the flag
 * without raising it. Binary Read and Write must keep an identical field order.
 * DetachStateHandlers and ResetConfiguration remove every StateChanged subscriber.
 */
using EVRALIX.Project.Tests.Results;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Workbench.Configuration
{
    public class TestResultsStartupConfiguration : IDSISerializer, IXmlReader
    {
        #region Versioning Constants

        // file version number constant, must be updated each time the file format changes
        private static readonly Int16 FILEVER = 2;

        #endregion

        #region Fields

        /// <summary>
        /// Together with the constructor this sets the defaults: sort by Probability, Descending
        /// order, an empty filter and all hide flags false.
        /// </summary>
        private SortTestsBy _sortTestsBy = SortTestsBy.Probability;
        /// <summary>
        /// Binary Read can set this to null through ReadNullableString, and WriteXml omits the
        /// element for null or whitespace values.
        /// </summary>
        private String _attribute = String.Empty;
        private SortOrder _sortOrder;
        /// <summary>
        /// Import fills this existing instance in place, so it must not be null when XML is read.
        /// </summary>
        private TestResultsFilter _testResultsFilter;

        private Boolean _hideSourceDetails;
        private Boolean _hideAttributeColumn;
        private Boolean _hideProbabilityColumn;
        private Boolean _hideSourceColumn;
        private Boolean _hideSkipColumn;
        private Boolean _hidePassColumn;
        private Boolean _hideFailColumn;
        private Boolean _hideUnknownColumn;

        /// <summary>
        /// A dirty flag for the whole configuration; only setters and Member_UpdateStateChanged set
        /// it to true.
        /// </summary>
        private Boolean _updateRequired;
        #endregion

        #region eventing

        /// <summary>
        /// Raised on every assignment to UpdateRequired, including setting true when it is already
        /// true; ResetUpdateRequired does not raise it.
        /// </summary>
        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }
        #endregion

        #region Accessors

        public SortTestsBy SortTestsBy
        {
            get
            {
                return _sortTestsBy;
            }
            set
            {
                // Comparing first means that assigning the current value neither marks the
                // configuration dirty nor raises StateChanged.
                if (_sortTestsBy != value)
                {
                    _sortTestsBy = value;
                    UpdateRequired = true;
                }
            }
        }

        public String Attribute
        {
            get
            {
                return _attribute;
            }
            set
            {
                // String inequality compares contents, so assigning an equal string held in a
                // different instance marks nothing dirty.
                if (_attribute != value)
                {
                    _attribute = value;
                    UpdateRequired = true;
                }
            }
        }

        public SortOrder SortOrder
        {
            get
            {
                return _sortOrder;
            }
            set
            {
                if (_sortOrder != value)
                {
                    _sortOrder = value;
                    UpdateRequired = true;
                }
            }
        }

        public TestResultsFilter TestResultsFilter
        {
            get
            {
                return _testResultsFilter;
            }
            set
            {
                if (_testResultsFilter != value)
                {
                    _testResultsFilter = value;
                    UpdateRequired = true;
                }
            }
        }

        public Boolean HideSourceDetails
        {
            get
            {
                return _hideSourceDetails;
            }
            set
            {
                if (_hideSourceDetails != value)
                {
                    _hideSourceDetails = value;
                    UpdateRequired = true;
                }
            }
        }

        public Boolean HideAttributeColumn
        {
            get
            {
                return _hideAttributeColumn;
            }
            set
            {
                if (_hideAttributeColumn != value)
                {
                    _hideAttributeColumn = value;
                    UpdateRequired = true;
                }
            }
        }

        public Boolean HideProbabilityColumn
        {
            get
            {
                return _hideProbabilityColumn;
            }
            set
            {
                if (_hideProbabilityColumn != value)
                {
                    _hideProbabilityColumn = value;
                    UpdateRequired = true;
                }
            }
        }

        public Boolean HideSourceColumn
        {
            get
            {
                return _hideSourceColumn;
            }
            set
            {
                if (_hideSourceColumn != value)
                {
                    _hideSourceColumn = value;
                    UpdateRequired = true;
                }
            }
        }

        public Boolean HideSkipColumn
        {
            get
            {
                return _hideSkipColumn;
            }
            set
            {
                if (_hideSkipColumn != value)
                {
                    _hideSkipColumn = value;
                    UpdateRequired = true;
                }
            }
        }

        public Boolean HidePassColumn
        {
            get
            {
                return _hidePassColumn;
            }
            set
            {
                if (_hidePassColumn != value)
                {
                    _hidePassColumn = value;
                    UpdateRequired = true;
                }
            }
        }

        public Boolean HideFailColumn
        {
            get
            {
                return _hideFailColumn;
            }
            set
            {
                if (_hideFailColumn != value)
                {
                    _hideFailColumn = value;
                    UpdateRequired = true;
                }
            }
        }

        public Boolean HideUnknownColumn
        {
            get
            {
                return _hideUnknownColumn;
            }
            set
            {
                if (_hideUnknownColumn != value)
                {
                    _hideUnknownColumn = value;
                    UpdateRequired = true;
                }
            }
        }
        #endregion

        #region Construction
        // default constructor
        public TestResultsStartupConfiguration()
        {
            // The filter is created here because Import and binary Read both work from the current
            // instance rather than a null one.
            _testResultsFilter = new TestResultsFilter();
            _sortOrder = SortOrder.Descending;
        }
        #endregion

        #region Update status methods

        public Boolean UpdateRequired
        {
            get
            {
                return _updateRequired;
            }
            set
            {
                // No equality check here, unlike the other setters, so every assignment notifies
                // subscribers.
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Marks this configuration dirty when any source it is subscribed to raises its event.
        /// </summary>
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }
        #endregion

        #region ResetUpdateRequired

        /// <summary>
        /// Clears the field directly instead of going through the setter, so no StateChanged is
        /// raised when the flag is reset.
        /// </summary>
        public void ResetUpdateRequired()
        {
            _updateRequired = false;
        }

        #endregion

        #region Serialization members

        public void ResetConfiguration()
        {
            // Removes every StateChanged subscriber and then calls GC.SuppressFinalize on this
            // instance.
            DetachStateHandlers(true);
            GC.SuppressFinalize(this);
        }

        // set all events equal to null to prevent memory leaks
        public void DetachStateHandlers(Boolean isUnused)
        {
            // Passing false leaves every subscriber attached.
            if (isUnused)
            {
                if (StateChanged != null)
                {
                    // GetInvocationList returns an array copy, so removing each delegate from the
                    // event during the loop does not disturb the iteration.
                    foreach (EventHandler del in StateChanged.GetInvocationList())
                    {
                        StateChanged -= del;
                    }
                }
            }
        }

        // note: easier to maintain read and write methods if they are close together.
        #region Read

        public void Read(ProjectReader f)
        {
            // The version number is read and discarded. The remaining fields are always read in
            // the order Write emits them, so the two methods must change together.
            f.ReadInt16();

            _testResultsFilter = f.ReadClassData<TestResultsFilter>(_testResultsFilter);

            // Enum values are stored as single bytes. The cast back is not range-checked, so a
            // byte with no matching member still becomes an enum value.
            _sortOrder = (SortOrder)f.ReadByte();

            _hideAttributeColumn = f.ReadBoolean();

            _hideProbabilityColumn = f.ReadBoolean();

            _sortTestsBy = (SortTestsBy)f.ReadByte();

            _hidePassColumn = f.ReadBoolean();

            _hideUnknownColumn = f.ReadBoolean();

            _hideSourceDetails = f.ReadBoolean();

            _hideSkipColumn = f.ReadBoolean();

            _hideFailColumn = f.ReadBoolean();

            _hideSourceColumn = f.ReadBoolean();

            // The attribute comes last and may be null after this call.
            _attribute = f.ReadNullableString();
        }
        #endregion

        #region Write

        /// <summary>
        /// Writes an Int16 version, then the filter, sort order byte, attribute and probability
        /// hide flags, sort field byte, six more hide flags and finally the attribute string. This
        /// is exactly the sequence Read consumes.
        /// </summary>
        public Int32 Write(ProjectWriter f)
        {
            // FILEVER must be bumped whenever this sequence changes, although Read does not
            // currently inspect it.
            f.Write(FILEVER);

            f.Write(_testResultsFilter);

            // Each enum is narrowed to one byte so that Read can restore it with ReadByte.
            f.Write((Byte)_sortOrder);

            f.Write(_hideAttributeColumn);

            f.Write(_hideProbabilityColumn);

            f.Write((Byte)_sortTestsBy);

            f.Write(_hidePassColumn);

            f.Write(_hideUnknownColumn);

            f.Write(_hideSourceDetails);

            f.Write(_hideSkipColumn);

            f.Write(_hideFailColumn);

            f.Write(_hideSourceColumn);

            f.Write(_attribute);

            // The return value is always 0.
            return 0;
        }
        #endregion

        #endregion

        #region Xml methods

        #region Read
        /// <summary>
        /// Handles one XML element per call, chosen by its case-sensitive name e, and returns true
        /// when the name was recognized. An unknown name returns false without reading, and
        /// elements that never arrive leave their fields unchanged.
        /// </summary>
        public Boolean Import(MlReader f, String e)
        {
            if (e == "SortTestsBy")
            {
                // The text is mapped back to an enum through the same string forms that WriteXml
                // produces with GetStringValue.
                _sortTestsBy = SortTestsByClass.FindSortTestsByString(f.ReadValue(e));
            }
            else if (e == "Attribute")
            {
                _attribute = f.ReadValue(e);
            }
            else if (e == "SortOrder")
            {
                _sortOrder = SortOrderByClass.FindSortOrderByString(f.ReadValue(e));
            }
            else if (e == "Test_Results_Filter")
            {
                // The existing filter instance is populated in place rather than replaced.
                f.ReadObjectData(_testResultsFilter, e);
            }
            else if (e == "HideSourceDetails")
            {
                // WriteXml emits hide flags only when they are true. On a new instance a missing
                // element therefore leaves the flag at its default of false.
                _hideSourceDetails = f.ReadBoolean(e);
            }
            else if (e == "HideAttributeColumn")
            {
                _hideAttributeColumn = f.ReadBoolean(e);
            }
            else if (e == "HideProbabilityColumn")
            {
                _hideProbabilityColumn = f.ReadBoolean(e);
            }
            else if (e == "HideSourceColumn")
            {
                _hideSourceColumn = f.ReadBoolean(e);
            }
            else if (e == "HideSkipColumn")
            {
                _hideSkipColumn = f.ReadBoolean(e);
            }
            else if (e == "HidePassColumn")
            {
                _hidePassColumn = f.ReadBoolean(e);
            }
            else if (e == "HideFailColumn")
            {
                _hideFailColumn = f.ReadBoolean(e);
            }
            else if (e == "HideUnknownColumn")
            {
                _hideUnknownColumn = f.ReadBoolean(e);
            }
            else
            {
                // unknown element
                return false;
            }

            return true;
        }

        #endregion

        #region Write

        public void WriteXml(XmlWriter x)
        {
            x.WriteStartElement("TestResultsStartupConfiguration");

            // The sort field and sort order are always written, while the attribute and the hide
            // flags are optional.
            x.WriteElementString("SortTestsBy", SortTestsByExtensions.GetStringValue(_sortTestsBy));

            // A blank value such as "  " produces no element, so a later Import keeps whatever
            // attribute the target already had.
            if (String.IsNullOrWhiteSpace(_attribute) == false)
            {
                x.WriteElementString("Attribute", _attribute);
            }

            x.WriteElementString("SortOrder", SortOrderExtensions.GetStringValue(_sortOrder));

            // The filter writes its own element, which Import expects under the name
            // Test_Results_Filter.
            TestResultsFilter.WriteXml(x);

            // Boolean.ToString produces "True", which is the only value these elements ever carry.
            // A false flag is represented by leaving the element out.
            if (_hideSourceDetails)
            {
                x.WriteElementString("HideSourceDetails", _hideSourceDetails.ToString());
            }

            if (_hideAttributeColumn)
            {
                x.WriteElementString("HideAttributeColumn", _hideAttributeColumn.ToString());
            }

            if (_hideProbabilityColumn)
            {
                x.WriteElementString("HideProbabilityColumn", _hideProbabilityColumn.ToString());
            }

            if (_hideSourceColumn)
            {
                x.WriteElementString("HideSourceColumn", _hideSourceColumn.ToString());
            }

            if (_hideSkipColumn)
            {
                x.WriteElementString("HideSkipColumn", _hideSkipColumn.ToString());
            }

            if (_hidePassColumn)
            {
                x.WriteElementString("HidePassColumn", _hidePassColumn.ToString());
            }

            if (_hideFailColumn)
            {
                x.WriteElementString("HideFailColumn", _hideFailColumn.ToString());
            }

            if (_hideUnknownColumn)
            {
                x.WriteElementString("HideUnknownColumn", _hideUnknownColumn.ToString());
            }

            // Closes the TestResultsStartupConfiguration element opened at the start, after all
            // child elements have been written.
            x.WriteEndElement();
        }
        #endregion

        #endregion
    }
}
