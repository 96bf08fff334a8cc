/*
 * Models one maintenance type: an ID, a name, a description and a MainType value. Every change
 * through a property setter sets UpdateRequired, and that raises StateChanged so subscribers can
 * see the object is dirty. Loading from XML goes through InitializeReader, which reads the ID
 * attribute, and then Import, which is called once per child element name. These loaders assign
 * the fields directly, so loading never marks the object for update. WriteXml writes the same
 * structure back out, and ClearUpdateRequired resets the dirty flag without raising the event.
 */
using System;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Project.Maintenance
{
    internal class MaintenanceType : IXmlReaderPreProcess, IXmlReader
    {
        #region Events
        /// <summary>
        /// Backing delegate for StateChanged. Its add and remove accessors update it with a
        /// compare-exchange loop, so that subscriptions made at the same moment on different
        /// threads are not lost.
        /// </summary>
        private EventHandler UpdateStateChanged;
        public event EventHandler StateChanged
        {
            add
            {
                EventHandler originalValue;
                EventHandler currentValue = UpdateStateChanged;
                do
                {
                    originalValue = currentValue;
                    EventHandler newValue = (EventHandler)Delegate.Combine(originalValue, value);
                    // If another thread replaced the delegate after it was read, CompareExchange
                    // returns that newer value and the loop retries against it.
                    currentValue = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newValue, originalValue);
                }
                while (currentValue != originalValue);
            }
            remove
            {
                EventHandler originalValue;
                EventHandler currentValue = UpdateStateChanged;
                do
                {
                    originalValue = currentValue;
                    EventHandler newValue = (EventHandler)Delegate.Remove(originalValue, value);
                    currentValue = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newValue, originalValue);
                }
                while (currentValue != originalValue);
            }
        }
        /// <summary>
        /// Passes this instance as the sender. Does nothing when there are no subscribers.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null) UpdateStateChanged(this, e);
        }
        #endregion Events

        #region Fields
        /// <summary>
        /// A value of -1 means no ID has been assigned. WriteXml leaves out the MaintenanceTypeID
        /// attribute for any negative value.
        /// </summary>
        private int _id = -1;

        private string _name;
        private string _description;

        private MainType _diagMLMaintenanceType;

        private bool updateRequired = false;
        #endregion Fields

        #region Properties
        public int ID
        {
            get { return _id; }
            set
            {
                // Because of this equality check, assigning the current value neither sets
                // UpdateRequired nor raises StateChanged. The Name, Description and
                // DiagMLMaintenanceType setters follow the same rule.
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
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                    return;

                _description = value;
                UpdateRequired = true;
            }
        }

        public MainType DiagMLMaintenanceType
        {
            get { return _diagMLMaintenanceType; }
            set
            {
                if (_diagMLMaintenanceType == value)
                    return;

                _diagMLMaintenanceType = value;
                UpdateRequired = true;
            }
        }

        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // StateChanged is raised on every assignment, even when the new value equals the
                // old one or is false.
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void ClearUpdateRequired()
        {
            // Unlike setting UpdateRequired to false, this does not raise StateChanged.
            this.updateRequired = false;
        }

        #endregion Properties

        #region Public Methods

        public MaintenanceType()
        {
            this._name = string.Empty;
            this._description = string.Empty;
            // Name and Description start empty and the type starts as Fixed, so a freshly built
            // instance writes a valid DiagMLMaintenanceType element.
            this._diagMLMaintenanceType = MainType.Fixed;
        }

        public void InitializeReader(MlReader reader)
        {
            _id = reader.ReadElementAttributeAsInt("MaintenanceTypeID");
        }

        /// <summary>
        /// Returns true when localName is one of the three known elements and its content was
        /// accepted. Returns false otherwise.
        /// </summary>
        public bool Import(MlReader mlReader, string localName)
        {
            if (localName == "Name")
            {
                _name = mlReader.ReadElementString(localName);
                return true;
            }

            if (localName == "Description")
            {
                _description = mlReader.ReadElementString(localName);
                return true;
            }

            if (localName == "DiagMLMaintenanceType")
            {
                MainType mtyp;
                // The string is read before the lookup. If the value is not recognised, the method
                // returns false and _diagMLMaintenanceType keeps its previous value.
                if (!MainTypeClass.TryGetByStringValue(mlReader.ReadElementString(localName), out mtyp))
                    return false;

                _diagMLMaintenanceType = mtyp;
                return true;
            }

            return false;
        }

        public void WriteXml(XmlWriter writer)
        {
            // Prepare
            writer.WriteStartElement("MaintenanceType");

            // Write the attributes
            if (_id >= 0) writer.WriteAttributeString("MaintenanceTypeID", _id.ToString());
            // Name and Description are written as child elements, matching what Import reads.

            // Write the elements
            if (!string.IsNullOrEmpty(_name)) writer.WriteElementString("Name", _name);
            // A null or empty name or description is skipped entirely. On reload, Import never
            // sees it, and the field stays at the constructor's empty string.
            if (!string.IsNullOrEmpty(_description)) writer.WriteElementString("Description", _description);
            // This element is always written, because the type always holds a value.
            writer.WriteElementString("DiagMLMaintenanceType", _diagMLMaintenanceType.GetStringValue());

            // Finish
            writer.WriteEndElement();
        }
        #endregion Public Methods
    }
}
