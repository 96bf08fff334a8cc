/*
 * Describes how one selection set, referenced by ID, is merged into a subset with an operator, and
 * carries a run-time index. CompileIntoSubset applies that merge to a diagnostic's design. Each
 * property setter ignores an unchanged value and otherwise sets UpdateRequired, whose setter
 * raises StateChanged only when the flag actually flips. The object persists as a versioned binary
 * record through Write and Read, and as an XML element through WriteXml and InitializeReader. Both
 * loaders assign the backing fields directly, so loading raises no events.
 */
using System;
using System.Xml.Serialization;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;
using workbench = EVRALIX.Workbench;

namespace EVRALIX.Project.Subsets
{
    public class SelectionSetCombination : IDisposable, EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlReaderPreProcess, EVRALIX.Serialization.IDSISerializer
    {
        #region Constructors

        /// <summary>
        /// Create a new SelectionSetCombination object with all of the default properties.
        /// </summary>
        public SelectionSetCombination()
            : base()
        {
            // Starts the index and the ID at -1 rather than 0, writing the fields directly so the
            // setters' change tracking is bypassed.
            _index = -1;
            _selectionSetID = -1;
            this.MarkUpdateRequired();
            _operator = default(SubsetOperator);
        }

        public SelectionSetCombination(int index, SubsetOperator op, int setId)
            : base() 
        {
            // Goes through the setters, so any non-default argument sets UpdateRequired: for (2,
            // op, 7) the Index setter flips it to true, and MarkUpdateRequired at the end clears
            // it again, so the new instance starts with the flag false.
            this.Index = index;
            this.Operator = op;
            this.SelectionSetID = setId;
            this.MarkUpdateRequired();
        }


        /// <summary>
        /// Dispose of any resources used by the SelectionSetCombination object and remove all associated event handlers.
        /// </summary>
        public void Dispose()
        {
            // Passes true so that ReleaseEventHandlers actually detaches subscribers.
            ReleaseEventHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release the handlers attached to the StateChanged event if indicated by the disposing parameter.
        /// </summary>
        /// <param name="disposing">Indicator to sever associations between this object and event subscriptions.</param>
        public void ReleaseEventHandlers(bool disposing)
        {
            // Nothing is done when not disposing or when no handler is attached.
            if (!disposing || UpdateStateChanged == null)
                return;
            // Takes a snapshot of the subscribers first, because each removal replaces the
            // delegate stored in UpdateStateChanged; removing through StateChanged's remove
            // accessor empties it one handler at a time.
            Delegate[] handlers = UpdateStateChanged.GetInvocationList();
            for (int i = 0; i < handlers.Length; i++)
            {
                this.StateChanged -= (EventHandler)handlers[i];
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Written by both Write and WriteXml, although XmlIgnore keeps it out of XmlSerializer
        /// output.
        /// </summary>
        private int _index;
        /// <summary>
        /// An index not saved with the engine model that is assigned ad hoc at run-time.
        /// </summary>
        [XmlIgnore]
        public int Index
        {
            get { return _index; }
            set
            {
                // A same-value assignment returns early, so it never sets UpdateRequired or raises
                // StateChanged; Operator and SelectionSetID follow the same pattern.
                if (_index == value)
                    return;
                _index = value;
                this.UpdateRequired = true;
            }
        }

        private SubsetOperator _operator;
        /// <summary>
        /// An operator defining how this SelectionSet should be applied to an existing subset.
        /// </summary>
        [XmlAttribute]
        public SubsetOperator Operator
        {
            get => _operator; set
            {
                if (_operator == value)
                    return;
                _operator = value;
                this.UpdateRequired = true;
            }
        }

        private int _selectionSetID;
        /// <summary>
        /// The index of the SelectionSet to apply.
        /// </summary>
        [XmlAttribute]
        public int SelectionSetID
        {
            get => _selectionSetID; set
            {
                if (_selectionSetID == value)
                    return;
                _selectionSetID = value;
                this.UpdateRequired = true;
            }
        }

        private bool updateRequired;
        /// <summary>
        /// Indicates whether the subset set  needs to be recalculated from its meta-data.
        /// </summary>
        [XmlIgnore]
        public bool UpdateRequired
        {
            get => updateRequired;
            set
            {
                // Only a real change raises StateChanged, in either direction: going from true to
                // false notifies subscribers just as going from false to true does.
                if (updateRequired == value)
                    return;
                updateRequired = value;
                this.OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Private backing delegate for StateChanged, so that ReleaseEventHandlers can read its
        /// invocation list.
        /// </summary>
        private EventHandler UpdateStateChanged;
        public event EventHandler StateChanged
        {
            add { UpdateStateChanged += value; }
            remove { UpdateStateChanged -= value; }
        }
        private void OnUpdateStateChanged(EventArgs e)
        {
            // The delegate is null when nobody is subscribed, and then the change goes
            // unannounced.
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }
        #endregion Properties

        #region Methods

        internal void CompileIntoSubset(workbench.WorkbenchDiagnostic diagnostic, EVRALIX.Collections.SortedIntList rootFailures,SubsetRootFailureType rootFailureType)
        {
            // Each guard exits silently: no diagnostic, no design on it, or no selection set at
            // SelectionSetID leaves the target and rootFailures untouched.
            if (diagnostic == null)
                return;
            ProjectData target = diagnostic.Design;
            if (target == null)
                return;
            SelectionSet sel = diagnostic.SelectionSets[this.SelectionSetID];
            if (sel == null)
                return;
            // SelectByAttribute runs against the target before any merge, and it runs even when
            // the operator matches none of the cases below.
            sel.SelectByAttribute(target);
            switch (this.Operator)
            {
                case SubsetOperator.Add:
                    sel.AddSelectionSet(target, rootFailures,rootFailureType);
                    break;
                case SubsetOperator.Subtract:
                    sel.SubtractSelectionSet(target, rootFailures,rootFailureType);
                    break;
                case SubsetOperator.Intersection:
                    sel.IntersectSelectionSet(target, rootFailures,rootFailureType);
                    break;
                // Any other operator value merges nothing.
                default: break;
            }
        }

        /// <summary>
        /// Clears the flag by writing the field directly, so StateChanged is not raised and
        /// subscribers see no transition.
        /// </summary>
        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }

        /// <summary>
        /// Sets the flag through the property, so StateChanged fires if the flag was clear.
        /// </summary>
        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            this.UpdateRequired = true;
        }

        #endregion Methods

        #region Serialization

        /// <summary>
        /// Format version written at the head of each binary record; Read consumes it without
        /// checking its value.
        /// </summary>
        private static readonly System.Int16 FILEVER = 5;

        public void Read(ProjectReader reader)
        {
            // Field order must match Write exactly: Int16 version, Int32 ID, operator byte, Int32
            // index.
            reader.ReadInt16();
            _selectionSetID = reader.ReadInt32();
            this._operator = (SubsetOperator)reader.ReadByte();
            _index = reader.ReadInt32();
        }

        public int Write(ProjectWriter writer)
        {
            writer.Write(FILEVER);

            writer.Write(this._selectionSetID);
            writer.Write((Byte)_operator);

            writer.Write(_index);

            return 1;
        }

        public bool Import(MlReader reader, string xmlSet)
        {
            // Reads nothing from the reader and reports success for any xmlSet.
            return true;
        }


        public void InitializeReader(MlReader rdr)
        {
            this._index = rdr.ReadInt32(Attributes.At);
            // If the attribute text does not parse, the operator keeps its current value, which on
            // an object from the default constructor is the enum default.
            if (SubsetOperatorClass.TryParseOperator(rdr.ReadString(Attributes.Operator), out var op))
                this._operator = op;
            this._selectionSetID = rdr.ReadInt32(Attributes.References);
        }

        public void WriteXml(XmlWriter writer)
        {
            // Emits one empty element with three attributes; the operator goes out as its
            // StringValue text, or an empty string if that member has none.
            writer.WriteStartElement(Elements.SelectionSetCombination);
            writer.WriteAttributeString(Attributes.References, this._selectionSetID.ToString());
            writer.WriteAttributeString(Attributes.At, this._index.ToString());
            writer.WriteAttributeString(Attributes.Operator, SubsetOperatorExtensions.GetStringValue(this._operator));
            writer.WriteEndElement();
        }

        #endregion Serialization
    }
}
