/*
 * Holds a classification: its ID, name, description, how it is defined, item-type flags and a
 * sorted list of member item IDs, and writes these as a Classification XML element. Setters ignore
 * unchanged values and otherwise set UpdateRequired, which raises StateChanged each time the flag
 * flips; Name also raises the name-changed event. Import is called once per child element while
 * reading and fills the fields directly, bypassing the setters, and WriteXml writes the element
 * names that Import recognises. ChildItems holds display items that ResetChildItems renumbers and
 * refreshes.
 */
using System;
using System.Xml;
using EVRALIX.Collections;
using EVRALIX.Xml;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Text;

namespace EVRALIX.Project.Design
{
    public class Classification : IXmlReader, IDisposable, INameChanged
    {
        public event EventHandler StateChanged;
        public event EventHandler NameChanged4;
        /// <summary>
        /// The interface event forwards subscriptions to NameChanged4, so handlers attached through
        /// INameChanged receive the same notifications.
        /// </summary>
        event EventHandler INameChanged.NameChangedEvent { add { NameChanged4 += value; } remove { NameChanged4 -= value; } }

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        private void OnNameChanged(EventArgs e)
        {
            if (NameChanged4 != null)
                NameChanged4(this, e);
        }

        private int _id;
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

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                // This resolves to the static object equality check, so a null or an equal string
                // value counts as unchanged and raises nothing.
                if (bool.Equals(_name, value))
                    return;
                _name = value;
                UpdateRequired = true;
                OnNameChanged(EventArgs.Empty);
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                if (bool.Equals(_description, value))
                    return;
                _description = value;
                UpdateRequired = true;
            }
        }

        private ClassificationDefinedBy _definedBy;
        public ClassificationDefinedBy DefinedBy
        {
            get { return _definedBy; }
            set
            {
                if (_definedBy == value)
                    return;
                _definedBy = value;
                UpdateRequired = true;
            }
        }

        private string _attributeName;
        public string AttributeName
        {
            get { return _attributeName; }
            set
            {
                if (bool.Equals(_attributeName, value))
                    return;
                _attributeName = value;
                UpdateRequired = true;
            }
        }

        private ClassificationItemType _itemType;
        public ClassificationItemType ItemType
        {
            get { return _itemType; }
            set
            {
                if (_itemType == value)
                    return;
                _itemType = value;
                UpdateRequired = true;
            }
        }

        private SortedIntList _classificationItemIDs;
        public SortedIntList ClassificationItemIDs
        {
            get { return _classificationItemIDs; }
        }

        private bool updateRequired;
        /// <summary>
        /// StateChanged fires only when the flag actually changes, so setting several properties in
        /// a row raises it once, on the first change.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                if (updateRequired == value)
                    return;
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the backing field directly, so clearing the flag here raises no StateChanged.
        /// </summary>
        public void RequireUpdate()
        {
            updateRequired = false;
        }

        #region XmlReader interface

        /// <summary>
        /// Returns false for an element name it does not handle, leaving that element to the
        /// caller; each ControlListItem element adds one ID to the sorted list.
        /// </summary>
        public bool Import(MlReader reader, string localName)
        {
            if (localName == "ID")
                _id = reader.ImportInt32(localName);
            else if (localName == "Name")
                _name = reader.ImportString(localName);
            else if (localName == "Description")
                _description = reader.ImportString(localName);
            else if (localName == "DefinedBy")
            {
                ClassificationDefinedBy def;
                // If the text does not match a known value, the previous DefinedBy is kept;
                // ItemType below works the same way.
                if (ClassificationDefinedByClass.TryGetByStringValue(reader.ImportString(localName), out def))
                    _definedBy = def;
            }
            else if (localName == "AttributeName")
                _attributeName = reader.ImportString(localName);
            else if (localName == "ItemType")
            {
                ClassificationItemType type;
                if (ClassificationItemTypeClass.TryParseFlags(reader.ImportString(localName), out type))
                    _itemType = type;
            }
            else if (localName == "ControlListItem")
                _classificationItemIDs.Add(reader.ImportInt32(localName));
            else
                return false;
            return true;
        }

        public void WriteXml(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("Classification");

            // The local ID field can be passed by ref; the loop variable below cannot, so it is
            // copied into id first.
            xmlWriter.WriteElementString("ID", StringConvert.ToString(ref _id));
            xmlWriter.WriteElementString("Name", _name);
            if (!string.IsNullOrEmpty(_description))
                xmlWriter.WriteElementString("Description", _description);
            // DefinedBy and AttributeName are written only for attribute-defined classifications,
            // so any other value reads back as the default ClassificationDefinedBy.
            if (_definedBy == ClassificationDefinedBy.DefinedByAttribute)
            {
                xmlWriter.WriteElementString("DefinedBy", ClassificationDefinedByExtensions.GetStringValue(_definedBy));
                xmlWriter.WriteElementString("AttributeName", _attributeName);
            }
            xmlWriter.WriteElementString("ItemType", ClassificationItemTypeExtensions.ToFlagString(_itemType));
            foreach (int itemID in _classificationItemIDs)
            {
                int id = itemID;
                xmlWriter.WriteElementString("ControlListItem", StringConvert.ToString(ref id));
            }

            xmlWriter.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Renumbers the child items first, then has each one refresh its descendants.
        /// </summary>
        public void ResetChildItems()
        {
            ChildItems.RenumberIndexes();
            foreach (ClassificationItem item in ChildItems)
                item.RefreshDescendants();
        }

        public ClassificationItemDisplayCollection ChildItems { get; private set; }

        /// <summary>
        /// Both constructors create ChildItems and the ID list and set AttributeName to an empty
        /// string, so Import and WriteXml always have these to work with.
        /// </summary>
        internal Classification(int id, string name, string description, ClassificationItemType itemType)
        {
            _id = id;
            _name = name;
            _description = description;
            _itemType = itemType;
            _definedBy = default(ClassificationDefinedBy);
            ChildItems = new ClassificationItemDisplayCollection();
            _classificationItemIDs = new SortedIntList();
            _attributeName = string.Empty;
        }

        /// <summary>
        /// Starts with a zero ID and a null name and description; Import is expected to fill these
        /// from XML.
        /// </summary>
        public Classification()
        {
            _id = 0;
            _name = null;
            _description = null;
            _itemType = default(ClassificationItemType);
            _definedBy = default(ClassificationDefinedBy);
            ChildItems = new ClassificationItemDisplayCollection();
            _classificationItemIDs = new SortedIntList();
            _attributeName = string.Empty;
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls
        /// <summary>
        /// disposedValue makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Each handler in the invocation list is removed one by one, so StateChanged
                    // ends with no subscribers; NameChanged4 handlers are left attached.
                    if (StateChanged != null)
                        foreach (Delegate invo in StateChanged.GetInvocationList())
                            StateChanged -= (EventHandler)invo;
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
