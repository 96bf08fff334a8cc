/*
 * Holds the display settings for a suspect list and tracks whether they have changed since the
 * last update. Each setter that changes a value sets UpdateRequired, which raises StateChanged for
 * subscribers, and RequestUpdate clears that flag again. The settings are saved in two forms: a
 * binary form through Read and Write, which must keep the same field order, and an XML form that
 * WriteXml writes as one element and Import reads back one child node at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Configuration
{
    public partial class SuspectListConfiguration : IDSISerializer, IXmlReader
    {
        /// <summary>
        /// Version number written at the start of the binary form.
        /// </summary>
        private static readonly short FILEVER = 5;
        /// <summary>
        /// Backing delegate for StateChanged; the event accessors replace it atomically, and
        /// OnUpdateStateChanged invokes it.
        /// </summary>
        private EventHandler UpdateStateChanged;
        private String _sortSuspectsBy = "FailureModeHQI";
        private Boolean _showSuspectedConnections;
        private Boolean _showProbabilities;
        private Boolean _showRootFailures;
        private List<String> _displayAttributes;
        private IndependentModeListType _independentModeListType;
        private Boolean _alwaysDisplayByType;
        /// <summary>
        /// True once any setting has changed; cleared by RequestUpdate.
        /// </summary>
        private Boolean _updateRequired;
        /// <summary>
        /// The add and remove accessors change the delegate without a lock. If another thread swaps
        /// the delegate between the read and CompareExchange, the exchange returns that newer
        /// delegate instead of the one read, and the loop retries the combine against it.
        /// </summary>
        public event EventHandler StateChanged
        {
            add
            {
                var originalHandler = UpdateStateChanged;
                EventHandler originalHandlerOriginalValue;
                EventHandler updatedHandler;
                do
                {
                    originalHandlerOriginalValue = originalHandler;
                    updatedHandler = originalHandlerOriginalValue + value;

                    originalHandler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, updatedHandler, originalHandlerOriginalValue);
                }
                while (originalHandler != originalHandlerOriginalValue);
            }
            remove
            {
                var originalHandler = UpdateStateChanged;
                EventHandler originalHandlerOriginalValue;
                EventHandler updatedHandler;
                do
                {
                    originalHandlerOriginalValue = originalHandler;
                    // Removing a handler that was never added leaves the delegate unchanged, so
                    // the exchange still succeeds and the loop ends.
                    updatedHandler = originalHandlerOriginalValue - value;

                    originalHandler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, updatedHandler, originalHandlerOriginalValue);
                }
                while (originalHandler != originalHandlerOriginalValue);
            }
        }

        /// <summary>
        /// Invokes every subscriber with this configuration as the sender; with no subscribers it
        /// does nothing.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        public String SortSuspectsBy
        {
            get
            {
                return _sortSuspectsBy;
            }
            set
            {
                // Assigning the current value returns early, so neither UpdateRequired nor
                // StateChanged is touched.
                if (_sortSuspectsBy == value)
                    return;
                _sortSuspectsBy = value;
                UpdateRequired = true;
            }
        }

        public Boolean ShowSuspectedConnections
        {
            get
            {
                return _showSuspectedConnections;
            }
            set
            {
                if (_showSuspectedConnections == value)
                    return;
                _showSuspectedConnections = value;
                UpdateRequired = true;
            }
        }

        public Boolean ShowProbabilities
        {
            get
            {
                return _showProbabilities;
            }
            set
            {
                if (_showProbabilities == value)
                    return;
                _showProbabilities = value;
                UpdateRequired = true;
            }
        }

        public Boolean ShowRootFailures
        {
            get
            {
                return _showRootFailures;
            }
            set
            {
                if (_showRootFailures == value)
                    return;
                _showRootFailures = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Returns the live list itself, so additions or removals made through it do not set
        /// UpdateRequired.
        /// </summary>
        public List<String> DisplayAtributes
        {
            get
            {
                return _displayAttributes;
            }
        }

        public IndependentModeListType IndependentModeListType
        {
            get
            {
                return _independentModeListType;
            }
            set
            {
                if (_independentModeListType == value)
                    return;
                _independentModeListType = value;
                UpdateRequired = true;
            }
        }

        public Boolean AlwaysDisplayByType
        {
            get
            {
                return _alwaysDisplayByType;
            }
            set
            {
                if (_alwaysDisplayByType == value)
                    return;
                _alwaysDisplayByType = value;
                UpdateRequired = true;
            }
        }

        public Boolean UpdateRequired
        {
            get
            {
                return _updateRequired;
            }
            // Raises StateChanged on every assignment, even when the value is unchanged or false.
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the flag through the field, so no StateChanged is raised.
        /// </summary>
        public void RequestUpdate()
        {
            _updateRequired = false;
        }

        /// <summary>
        /// Has the EventHandler signature, so it can be attached to another object's change event
        /// to mark this configuration as needing an update.
        /// </summary>
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Fields are set directly so the constructor raises no event; _updateRequired starts true,
        /// which marks a new configuration for update.
        /// </summary>
        public SuspectListConfiguration()
        {
            _sortSuspectsBy = "FailureModeHQI";
            _updateRequired = true;
            _alwaysDisplayByType = true;
            _independentModeListType = IndependentModeListType.Grouped;
            _showSuspectedConnections = false;
            _showRootFailures = false;
            _displayAttributes = new List<String>();
            _showProbabilities = true;
        }

        /// <summary>
        /// GC.SuppressFinalize tells the runtime not to run a finalizer for this object.
        /// </summary>
        public void ResetSubscriptions()
        {
            ClearStateSubscribers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Takes a snapshot of the invocation list first, then removes each handler through the
        /// event's remove accessor. Passing false, or having no subscribers, leaves everything as
        /// it is.
        /// </summary>
        public void ClearStateSubscribers(Boolean clearHandlers)
        {
            if (!clearHandlers)
                return;
            if (UpdateStateChanged == null)
                return;
            Delegate[] handlers = UpdateStateChanged.GetInvocationList();
            for (Int32 lp = 0; lp < handlers.Length; lp++)
                StateChanged -= (EventHandler)handlers[lp];
        }

        /// <summary>
        /// Reads the fields in exactly the order Write writes them; changing either method means
        /// changing the other to match.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            // The version is read to move past it, but nothing below depends on its value.
            Int16 Version = reader.ReadInt16();
            _showSuspectedConnections = reader.ReadBoolean();
            _showRootFailures = reader.ReadBoolean();
            _sortSuspectsBy = reader.ReadString();
            // The attribute count comes before ShowProbabilities, and the attribute strings come
            // after it, as in Write.
            Int32 num_attribs = reader.ReadInt32();
            _showProbabilities = reader.ReadBoolean();
            for (Int32 lp = 0; lp < num_attribs; lp++)
                _displayAttributes.Add(reader.ReadString());
            // The enum is stored as one byte.
            _independentModeListType = (IndependentModeListType)reader.ReadByte();
            _alwaysDisplayByType = reader.ReadBoolean();
        }

        /// <summary>
        /// l_Size adds up the values returned by the string writes; the Boolean, count, version and
        /// byte writes add nothing to it.
        /// </summary>
        public Int32 Write(ProjectWriter writer)
        {
            Int32 l_Size = 0;
            writer.WriteUShort(FILEVER);
            writer.Write(_showSuspectedConnections);
            writer.Write(_showRootFailures);
            l_Size = l_Size + writer.Write(_sortSuspectsBy);
            Int32 num_attrib_count = _displayAttributes.Count;
            writer.Write(num_attrib_count);
            writer.Write(_showProbabilities);
            for (Int32 lp = 0; lp < num_attrib_count; lp++)
                l_Size = l_Size + writer.Write(_displayAttributes.ElementAt(lp));
            writer.Write((Byte)_independentModeListType);
            writer.Write(_alwaysDisplayByType);
            return l_Size;
        }

        /// <summary>
        /// Returns true when nodeName is one of the suspect settings and its value has been stored,
        /// and false for any other node name.
        /// </summary>
        public Boolean Import(MlReader a_Reader, String nodeName)
        {
            if (nodeName == A_Suspect_SortType)
            {
                _sortSuspectsBy = a_Reader.ReadData(nodeName);
                return true;
            }
            if (nodeName == A_Suspect_ShowSuspectedConnections)
            {
                _showSuspectedConnections = a_Reader.ReadDataAsBool(nodeName);
                return true;
            }
            if (nodeName == A_Suspect_ShowProbability)
            {
                _showProbabilities = a_Reader.ReadDataAsBool(nodeName);
                return true;
            }
            if (nodeName == A_Suspect_ShowRootFailures)
            {
                _showRootFailures = a_Reader.ReadDataAsBool(nodeName);
                return true;
            }
            // Each display-attribute node adds one entry, and an empty value is skipped. Two nodes
            // with "A" and "" add only "A".
            if (nodeName == N_Suspect_DisplayAttribute)
            {
                String attrib = a_Reader.ReadData(nodeName);
                if (attrib != "")
                    _displayAttributes.Add(attrib);
                return true;
            }
            if (nodeName == A_Suspect_IndependentMode)
            {
                // The text is turned back into the enum through ParseByName, which matches the
                // enum name that WriteXml writes.
                _independentModeListType = IndependentModeListTypeClass.ParseByName(a_Reader.ReadData(nodeName));
                return true;
            }
            if (nodeName == A_Suspect_AlwaysDisplayType)
            {
                _alwaysDisplayByType = a_Reader.ReadDataAsBool(nodeName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes every setting as a child element of one element; Booleans are written through
        /// ToString, which gives "True" or "False".
        /// </summary>
        public void WriteXml(XmlWriter a_Writer)
        {
            a_Writer.WriteStartElement(X_SuspectSettings);
            a_Writer.WriteElementString(A_Suspect_ShowSuspectedConnections, _showSuspectedConnections.ToString());
            a_Writer.WriteElementString(A_Suspect_ShowProbability, _showProbabilities.ToString());
            a_Writer.WriteElementString(A_Suspect_ShowRootFailures, _showRootFailures.ToString());
            a_Writer.WriteElementString(A_Suspect_SortType, _sortSuspectsBy);
            // Writes one repeated element per display attribute, in list order; an empty list
            // writes none.
            foreach (String attrib in _displayAttributes)
                a_Writer.WriteElementString(N_Suspect_DisplayAttribute, attrib);
            a_Writer.WriteElementString(A_Suspect_IndependentMode, _independentModeListType.ToString());
            a_Writer.WriteElementString(A_Suspect_AlwaysDisplayType, _alwaysDisplayByType.ToString());
            a_Writer.WriteEndElement();
        }
    }
}
