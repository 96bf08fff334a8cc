/*
 * Holds one named message set with an ID, a parent ID and a description, and tracks whether it has
 * changed since it was last cleared. Setting ID, Name, Description or ParentID to a new value sets
 * UpdateRequired, which raises StateChanged; Name and Description raise NameChangedNotice first.
 * Reading from XML goes through InitializeReader for the element's guid and name attributes, then
 * Import for each child element, and WriteXml writes the same shape back. Dispose removes every
 * subscriber from both events.
 */
using EVRALIX.Project.IDs;
using System;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Project.Views;

namespace EVRALIX.Workbench.PopupMessages
{
    public class MessageSet : IID, IDisposable, IXmlReader, IXmlReaderPreProcess
    {
        #region Instantiation

        public MessageSet()
        {
            // The value -1 marks an unassigned ID, and WriteXml uses the same value to leave out
            // the parent element.
            _id = -1;
            _name = string.Empty;
            _parentID = -1;
            _description = string.Empty;
        }

        /// <summary>
        /// Fields are assigned directly, so no event is raised and UpdateRequired stays false; note
        /// that the ID comes before the parent ID in the parameter list.
        /// </summary>
        public MessageSet(int id, int parentid, string name)
        {
            _id = id;
            _name = name;
            _description = string.Empty;
            _parentID = parentid;
        }

        #endregion

        #region Events

        public event EventHandler StateChanged;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if(StateChanged != null)
                StateChanged(this, e);
        }

        /// <summary>
        /// Occurs when Name or Description property changes
        /// </summary>
        public event EventHandler NameChangedNotice;

        /// <summary>
        /// Raises NameChangedNotice event
        /// </summary>
        /// <param name="e">Arguments.</param>
        private void OnNameChanged(EventArgs e)
        {
            if(NameChangedNotice != null)
                NameChangedNotice(this, e);
        }

        #endregion

        #region Properties

        private int _id;
        /// <summary>
        /// Returns the ID of the element.
        /// </summary>
        public int ID
        {
            get
            {
                return _id;
            }

            set
            {
                if(_id != value)
                {
                    _id = value;
                    UpdateRequired = true;
                }
            }
        }

        private string _name;
        /// <summary>
        /// Gets or sets Name of the model.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if(_name != value)
                {
                    _name = value;
                    // NameChangedNotice is raised before UpdateRequired is set, so its handlers
                    // run before the StateChanged handlers.
                    OnNameChanged(EventArgs.Empty);
                    UpdateRequired = true;
                }
            }
        }

        private string _description;
        /// <summary>
        /// Gets or sets Description.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if(_description != value)
                {
                    _description = value;
                    // A Description change raises the same name notice as a Name change.
                    OnNameChanged(EventArgs.Empty);
                    UpdateRequired = true;
                }
            }
        }

        private int _parentID;
        /// <summary>
        /// Gets the parent profile ID
        /// </summary>
        public int ParentID
        {
            get
            {
                return _parentID;
            }
            set
            {
                if(_parentID != value)
                {
                    _parentID = value;
                    UpdateRequired = true;
                }
            }
        }

        private bool updateRequired;
        /// <summary>
        /// Gets the update state of the element.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                // The event is raised on every assignment, even when the value is false or
                // unchanged.
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Resets the flag without raising StateChanged, unlike assigning false to UpdateRequired.
        /// </summary>
        public void ClearUpdateRequired()
        {
            updateRequired = false;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Free resources.
        /// </summary>
        public void Dispose()
        {
            DetachHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing when disposing is false. Each event's invocation list is copied first and
        /// then each handler is removed, which leaves the event with no subscribers; being public,
        /// this can be called without disposing.
        /// </summary>
        public void DetachHandlers(bool disposing)
        {
            if(disposing)
            {
                if(StateChanged != null)
                {
                    Delegate[] invocationList = StateChanged.GetInvocationList();
                    for(int i = 0; i < invocationList.Length; i++)
                    {
                        EventHandler eventToBeRemoved = (EventHandler)invocationList[i];
                        StateChanged -= eventToBeRemoved;
                    }
                }
                if(NameChangedNotice != null)
                {
                    Delegate[] invocationList = NameChangedNotice.GetInvocationList();
                    for(int i = 0; i < invocationList.Length; i++)
                    {
                        EventHandler eventToBeRemoved = (EventHandler)invocationList[i];
                        NameChangedNotice -= eventToBeRemoved;
                    }
                }
            }
        }

        public void InitializeReader(MlReader reader)
        {
            // These go through the property setters, so each value that differs from the current
            // one sets UpdateRequired and raises StateChanged, and a new name also raises
            // NameChangedNotice.
            this.ID = reader.ReadAttributeInteger("guid");
            this.Name = reader.ReadAttributeString("name");
        }

        /// <summary>
        /// Unlike InitializeReader, matched values are written straight to the fields, so no event
        /// is raised and UpdateRequired is unchanged; any other element name returns false without
        /// reading anything.
        /// </summary>
        public bool Import(MlReader reader, string elementName)
        {
            if(elementName == "Description")
                this._description = reader.ReadElementString(elementName);
            else if(elementName == "DefaultLayoutName")
                this._parentID = reader.ReadElementInteger(elementName);
            else
                return false;
            return true;
        }

        public void WriteXml(XmlWriter writer)
        {
            // Element, attribute and child names are the ones MessageSetCollection.Import,
            // InitializeReader and Import read back.
            writer.WriteStartElement("TA_Administration");
            writer.WriteAttributeString("name", _name);

            writer.WriteAttributeString("guid", _id.ToString());
            // With the default parent of -1 the element is left out, and when DefaultLayoutName is
            // absent on import _parentID keeps its prior value, for example -1 from the default
            // constructor.
            if(_parentID != -1)
                writer.WriteElementString("DefaultLayoutName", _parentID.ToString());
            // A null or empty description writes no element, so reading it back keeps the empty
            // string that the constructors set.
            if(!string.IsNullOrEmpty(_description))
                writer.WriteElementString("Description", _description);

            writer.WriteEndElement();
        }

        public override string ToString()
        {
            // Returns the name as stored, without the ID or description.
            return this.Name;
        }

        #endregion
    }
}
