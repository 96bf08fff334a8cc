/*
 * Holds four on/off display flags for connection categories (external, internal, upstream,
 * downstream) and tracks whether a change still needs to be applied. Changing a flag through its
 * property marks an update as required, which raises StateChanged for listeners.
 * ClearUpdateRequired resets that marker. The flags round-trip through a binary project stream via
 * Read and Write, which must keep the same field order, and through XML via Import and WriteXml.
 * Loading paths assign fields directly, so they neither raise StateChanged nor set the update
 * marker.
 */
namespace EVRALIX.Workbench.Configuration
{
    using EVRALIX;
    using EVRALIX.Xml;

    using System;
    using System.Xml;

    public class SuspectedConnectionsConfiguration : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader
    {
        /// <summary>
        /// Version marker written ahead of the flags; Read consumes and discards it.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        /// <summary>
        /// Backing delegate for StateChanged; null when no handler is attached.
        /// </summary>
        private EventHandler UpdateStateChanged;
        private bool _displayExternalConnections;
        private bool _displayInternalConnections;
        private bool _displayUpstreamConnections;
        private bool _displayDownStreamConnections;
        private bool _updateRequired;

        public event EventHandler StateChanged
        {
            // Lock-free add: combine onto a snapshot and publish only if the field still holds
            // that snapshot. If another thread changed it in between, the loop retries with the
            // newer value.
            add
            {
                EventHandler prev;
                EventHandler current = UpdateStateChanged;
                do
                {
                    prev = current;
                    EventHandler updated = (EventHandler)System.Delegate.Combine(prev, value);
                    current = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, updated, prev);
                } while (current != prev);
            }
            // Same compare-and-swap retry as add, removing the handler instead of combining it.
            remove
            {
                EventHandler prev;
                EventHandler current = UpdateStateChanged;
                do
                {
                    prev = current;
                    EventHandler updated = (EventHandler)System.Delegate.Remove(prev, value);
                    current = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, updated, prev);
                } while (current != prev);
            }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            // Raises the event only when at least one handler is attached.
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }

        public bool DisplayExternalConnections
        {
            get
            {
                return _displayExternalConnections;
            }
            set
            {
                // Assigning the current value is a no-op, so listeners are not notified for
                // unchanged settings.
                if (_displayExternalConnections == value) return;

                _displayExternalConnections = value;
                // Goes through the property rather than the field so that StateChanged fires.
                UpdateRequired = true;
            }
        }

        public bool DisplayInternalConnections
        {
            get
            {
                return _displayInternalConnections;
            }
            set
            {
                if (_displayInternalConnections == value) return;

                _displayInternalConnections = value;
                UpdateRequired = true;
            }
        }

        public bool DisplayUpstreamConnections
        {
            get
            {
                return _displayUpstreamConnections;
            }
            set
            {
                if (_displayUpstreamConnections == value) return;

                _displayUpstreamConnections = value;
                UpdateRequired = true;
            }
        }

        public bool DisplayDownStreamConnections
        {
            get
            {
                return _displayDownStreamConnections;
            }
            set
            {
                if (_displayDownStreamConnections == value) return;

                _displayDownStreamConnections = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Any assignment, including false, raises StateChanged.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return _updateRequired;
            }
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the field directly, so clearing the marker does not notify listeners.
        /// </summary>
        public void ClearUpdateRequired()
        {
            _updateRequired = false;
        }

        /// <summary>
        /// Matches the EventHandler signature, so it can listen to another object's notifications
        /// and relay them as a required update on this object.
        /// </summary>
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        public SuspectedConnectionsConfiguration()
        {
            // Everything is displayed by default with no pending update; fields are set directly,
            // so no event fires during construction.
            _displayExternalConnections = true;
            _displayInternalConnections = true;
            _displayUpstreamConnections = true;
            _displayDownStreamConnections = true;
            _updateRequired = false;
        }

        public void Reset()
        {
            // Removes every StateChanged handler.
            DetachStateChanged(true);
            GC.SuppressFinalize(this);
        }

        public void DetachStateChanged(bool detach)
        {
            // Passing false leaves all handlers attached.
            if (!detach) return;
            if (UpdateStateChanged == null) return;

            // Works on a copy of the invocation list, so removing handlers one by one through the
            // remove accessor does not disturb the loop. A handler subscribed twice appears twice
            // and is removed on each pass.
            Delegate[] handlers = UpdateStateChanged.GetInvocationList();
            for (int i = 0; i < handlers.Length; i++)
            {
                StateChanged -= (EventHandler)handlers[i];
            }
        }

        #region Serializer Support
        public void Read(EVRALIX.Serialization.ProjectReader pr)
        {
            // The version value is read only to advance the stream.
            pr.ReadShort();
            // Order is external, upstream, internal, downstream, matching Write; reordering either
            // side would swap flags on load.
            _displayExternalConnections = pr.ReadBool();
            _displayUpstreamConnections = pr.ReadBool();
            _displayInternalConnections = pr.ReadBool();
            _displayDownStreamConnections = pr.ReadBool();
        }

        public int Write(EVRALIX.Serialization.ProjectWriter pw)
        {
            pw.WriteShort(FILEVER);

            pw.WriteBool(_displayExternalConnections);

            pw.WriteBool(_displayUpstreamConnections);

            pw.WriteBool(_displayInternalConnections);

            pw.WriteBool(_displayDownStreamConnections);

            // The return value comes from a resource table; the flag values written do not affect
            // it.
            return ResourceArrays.GetInt32Element(28);
        }

        public bool Import(MlReader xr, string name)
        {
            // Each known element name sets its flag and returns true. An unrecognized name returns
            // false and leaves the flags unchanged, so the caller can route it elsewhere. Fields
            // are set directly, so importing raises no StateChanged.
            if(name == "breadcrumbConfig_externalConnections")
            {
                _displayExternalConnections = xr.ConvertElementBool(name);
                return true;
            }
            if(name == "breadcrumbConfig_internalConnections")
            {
                _displayInternalConnections = xr.ConvertElementBool(name);
                return true;
            }
            if(name == "breadcrumbConfig_upStreamConnections")
            {
                _displayUpstreamConnections = xr.ConvertElementBool(name);
                return true;
            }
            if(name == "breadcrumbConfig_downStreamConnections")
            {
                _displayDownStreamConnections = xr.ConvertElementBool(name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the four flags as child elements of one breadcrumbConfig element, using the same
        /// names Import matches.
        /// </summary>
        public void WriteXml(XmlWriter xr)
        {
            xr.WriteStartElement("breadcrumbConfig");
            xr.ConvertAttributeValue("breadcrumbConfig_externalConnections", ref _displayExternalConnections);
            xr.ConvertAttributeValue("breadcrumbConfig_internalConnections", ref _displayInternalConnections);
            xr.ConvertAttributeValue("breadcrumbConfig_upStreamConnections", ref _displayUpstreamConnections);
            xr.ConvertAttributeValue("breadcrumbConfig_downStreamConnections", ref _displayDownStreamConnections);
            xr.WriteEndElement();
        }
        #endregion
    }
}
