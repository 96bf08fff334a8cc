/*
 * Defines the abstract base for report data fields: a named value with source, entity and
 * list-selection settings, a tree of child fields, and XML load and save. Each change-tracked
 * setter ignores unchanged values and otherwise sets UpdateRequired, whose setter raises
 * StateChanged, so listeners hear of every real edit; MarkUpToDate clears the flag silently.
 * Loading goes through Import, called once per XML node name and returning whether that name was
 * handled, and it writes the backing fields directly without raising events. Saving goes through
 * WriteXml, which wraps whatever elements the overridable WriteXmlElements emits.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Workbench;

namespace EVRALIX.DataConverters.MSWordReports
{
    public abstract class DataField : IXmlReader, IDisposable
    {
        #region EventHandlers
        /// <summary>
        /// Backing delegate for StateChanged; the custom accessors and Dispose change it, and
        /// OnUpdateStateChanged invokes it.
        /// </summary>
        private EventHandler UpdateStateChanged;
        #endregion

        #region Members
        /// <summary>
        /// Cached hash of _name; every place that assigns _name (the Name setter, each constructor,
        /// Import) recomputes it, so it stays in step with the name.
        /// </summary>
        private int _hashCode;
        private string _name;
        private string _description;
        private string _value;
        private string _attributeName;
        private DataFieldSource _source;
        private int _entityID;
        private DataFieldEntityField _entityField;
        private DataSelection _listItemSelection;
        private DataFieldListSortBy _sortBy;
        private bool _updateRequired;
        #endregion

        #region Events
        public event EventHandler StateChanged
        {
            // Adds without a lock: it combines against a snapshot and publishes with
            // CompareExchange, retrying whenever another thread replaced the delegate in between,
            // so no concurrent add or remove is lost.
            add
            {
                EventHandler eventHandler = UpdateStateChanged;
                EventHandler oldHandler;
                do
                {
                    oldHandler = eventHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, oldHandler);
                }
                while (eventHandler != oldHandler);
            }
            // Mirror of add: Delegate.Remove against a snapshot, retried until the exchange finds
            // the snapshot unchanged; removing a handler that is not subscribed leaves the list as
            // it was.
            remove
            {
                EventHandler eventHandler = UpdateStateChanged;
                EventHandler oldHandler;
                do
                {
                    oldHandler = eventHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, oldHandler);
                }
                while (eventHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raises StateChanged with this field as sender; with no subscribers nothing happens. The
        /// UpdateRequired setter calls it.
        /// </summary>
        protected void OnUpdateStateChanged(EventArgs e)
        {
            if(UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Read-only; comes from the name's string hash, so two fields with equal names report the
        /// same value.
        /// </summary>
        public int HashCode
        {
            get
            {
                return _hashCode;
            }
        }

        public string Name
        {
            get { return _name; }
            set 
            { 
                // Equal assignments return early, so no event fires and the cached hash is
                // untouched.
                if( _name == value)
                {
                    return;
                }

                _name = value;
                // A null value throws NullReferenceException here, after _name has already been
                // assigned, so callers must pass a non-null name.
                _hashCode = _name.GetHashCode();
                UpdateRequired = true;
            }
        }
        
        public string Description
        {
            get { return _description; }
            set 
            { 
                if(_description == value)
                {
                    return;
                }

                _description = value;
                UpdateRequired = true;
            }
        }
        
        public string Value
        {
            get { return _value; }
            set 
            {
                if(_value == value)
                {
                    return;
                }

                _value = value;
                UpdateRequired = true;
            }
        }
        
        public string AttributeName
        {
            get { return _attributeName; }
            set 
            { 
                if(_attributeName == value)
                {
                    return;
                }

                _attributeName = value;
                UpdateRequired = true;
            }
        }
        
        /// <summary>
        /// Virtual, so a subclass may override it; the base setter keeps the same equal-value
        /// short-circuit as the other tracked setters.
        /// </summary>
        public virtual DataFieldSource Source
        {
            get
            {
                return _source;
            }
            set
            {
                if (_source == value)
                {
                    return;
                }

                _source = value;
                UpdateRequired = true;
            }
        }

        public int EntityID
        {
            get
            {
                return _entityID;
            }
            set
            {
                if (_entityID == value)
                {
                    return;
                }

                _entityID = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Unlike the tracked properties, assigning this one, Diagnostic, Parent or TemplateObject
        /// sets no update flag and raises no event.
        /// </summary>
        public object SelectedEntity
        {
            get;
            set;
        }

        public DataFieldEntityField EntityField
        {
            get
            {
                return _entityField;
            }
            set
            {
                if (_entityField == value)
                {
                    return;
                }

                _entityField = value;
                UpdateRequired = true;
            }
        }

        public DataSelection ListItemSelection
        {
            get
            {
                return _listItemSelection;
            }
            set
            {
                if (_listItemSelection == value)
                {
                    return;
                }

                _listItemSelection = value;
                UpdateRequired = true;
            }
        }

        public DataFieldListSortBy SortBy
        {
            get
            {
                return _sortBy;
            }
            set
            {
                if (_sortBy == value)
                {
                    return;
                }

                _sortBy = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// The setter raises StateChanged on every assignment, including assigning false or
        /// repeating the current value.
        /// </summary>
        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set 
            { 
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the flag without raising StateChanged, unlike assigning UpdateRequired = false.
        /// </summary>
        public void MarkUpToDate()
        {
            _updateRequired = false;
        }

        public WorkbenchDiagnostic Diagnostic
        {
            get;
            set;
        }

        public DataField Parent
        {
            get;
            set;
        }

        /// <summary>
        /// Child fields; every constructor creates a fresh empty collection, and only this class
        /// can replace it.
        /// </summary>
        public DataFieldCollection Fields
        {
            get;
            private set;
        }

        public object TemplateObject
        {
            get;
            set;
        }
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Strings start empty rather than null and the entity ID starts at -1; no setter runs, so
        /// UpdateRequired stays false and no event fires.
        /// </summary>
        public DataField()
        {
            _name = string.Empty;
            _description = string.Empty;
            _value = string.Empty;
            _attributeName = string.Empty;
            _source = DataFieldSource.DesignDataField;
            _entityID = -1;
            _entityField = DataFieldEntityField.Unknown;
            _listItemSelection = DataSelection.SelectedParentItem;
            _sortBy = DataFieldListSortBy.Original;
            _hashCode = _name.GetHashCode();
            Fields = new DataFieldCollection();
            Parent = null;
            SelectedEntity = null;
            TemplateObject = null;
        }

        /// <summary>
        /// Same defaults as the parameterless constructor apart from name and description; a null
        /// name throws when its hash is computed.
        /// </summary>
        public DataField(string name, string description)
        {
            _name = name;
            _description = description;
            _value = string.Empty;
            _attributeName = string.Empty;
            _source = DataFieldSource.DesignDataField;
            _entityID = -1;
            _entityField = DataFieldEntityField.Unknown;
            _listItemSelection = DataSelection.SelectedParentItem;
            _sortBy = DataFieldListSortBy.Original;
            _hashCode = _name.GetHashCode();
            Fields = new DataFieldCollection();
            Parent = null;
            SelectedEntity = null;
            TemplateObject = null;
        }

        /// <summary>
        /// Copies the scalar settings and the SelectedEntity reference, but starts SortBy at
        /// Original, leaves Diagnostic and TemplateObject unset and sets Parent to null, so the
        /// copy is detached from any tree.
        /// </summary>
        public DataField(DataField other)
        {
            _name = other._name;
            _description = other._description;
            _source = other._source;
            _value = other._value;
            _attributeName = other._attributeName;
            _entityID = other._entityID;
            _entityField = other._entityField;
            SelectedEntity = other.SelectedEntity;
            _listItemSelection = other._listItemSelection;
            _sortBy = DataFieldListSortBy.Original;
            _hashCode = _name.GetHashCode();
            Fields = new DataFieldCollection();

            // Children are deep-copied through each child's own Clone, so the new tree shares no
            // DataField objects with the source; the using block disposes the enumerator.
            using (IEnumerator<DataField> enumerator = other.Fields.Enumerate())
            {
                while (enumerator.MoveNext())
                {
                    Fields.AddField(enumerator.Current.Clone());
                }
            }

            Parent = null;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Standard dispose pattern; SuppressFinalize follows the managed cleanup.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposedValue = false;

        /// <summary>
        /// Runs once, guarded by disposedValue; with disposing true it walks the current invocation
        /// list and unsubscribes each entry through the remove accessor.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!disposedValue)
            {
                if(disposing)
                {
                    if(UpdateStateChanged != null)
                    {
                        Delegate[] delegateList = UpdateStateChanged.GetInvocationList();

                        for(int i = 0; i < delegateList.Length; i++)
                        {
                            EventHandler eventHandler = (EventHandler)delegateList[i];
                            StateChanged -= eventHandler;
                        }
                    }
                }

                disposedValue = true;
            }
        }

        public abstract bool Accepts(ITextContent content);

        /// <summary>
        /// Concrete types return a copy of themselves; the copy constructor calls it on each child
        /// to build the deep copy.
        /// </summary>
        public abstract DataField Clone();

        /// <summary>
        /// Handles one node by name and returns true whenever the name is known, even if its text
        /// fails to parse, so the caller treats the node as consumed; false means an override or
        /// the caller must handle it. Values go straight into the fields, so no StateChanged is
        /// raised and UpdateRequired keeps its value.
        /// </summary>
        public virtual bool Import(MlReader reader, string node)
        {
            if (node == "Name")
            {
                _name = reader.ReadNodeText(node);
                _hashCode = _name.GetHashCode();
                return true;
            }

            if (node == "Description")
            {
                _description = reader.ReadNodeText(node);
                return true;
            }

            if (node == "Source")
            {
                DataFieldSource result = DataFieldSource.DesignDataField;
                // Text matching no enum string leaves _source at whatever the constructor or an
                // earlier node set, yet the node still reports as handled.
                if (!DataFieldSourceClass.TryParse(reader.ReadNodeText(node), out result))
                {
                    return true;
                }

                _source = result;
                return true;
            }
            
            if (node == "Value")
            {
                _value = reader.ReadNodeText(node);
                return true;
            }

            if (node == "AttributeName")
            {
                _attributeName = reader.ReadNodeText(node);
                return true;
            }

            if (node == "EntityID")
            {
                _entityID = reader.ReadNodeInt(node);
                return true;
            }

            if (node == "EntityField")
            {
                DataFieldEntityField result = DataFieldEntityField.Unknown;
                if (!DataFieldEntityFieldClass.TryParse(reader.ReadNodeText(node), out result))
                {
                    return true;
                }

                _entityField = result;
                return true;
            }

            if (node == "ListItemSelection")
            {
                DataSelection result = DataSelection.SelectedParentItem;
                if (!DataSelectionClass.TryParse(reader.ReadNodeText(node), out result))
                {
                    return true;
                }

                _listItemSelection = result;
                return true;
            }

            if (node == "SortBy")
            {
                // The text is read so the node counts as handled, while _sortBy keeps its value.
                reader.ReadNodeText(node);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Emits one DataField element with Source as an attribute and WriteXmlElements' output as
        /// its content; the writer must be at a spot where an element is allowed.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("DataField");
            writer.WriteAttributeString("Source", DataFieldSourceClass.GetStringValue(Source));
            WriteXmlElements(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The base writes only Name and Description; overrides can add elements, which land inside
        /// the element that WriteXml opened.
        /// </summary>
        protected virtual void WriteXmlElements(XmlWriter writer)
        {
            writer.WriteElementString("Name", _name);
            writer.WriteElementString("Description", _description);
        }
        #endregion Methods
    }
}
