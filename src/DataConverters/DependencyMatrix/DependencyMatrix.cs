/*
 * Defines two XML-serializable records: a group with an id, name, description and list of item
 * ids, and a reference with an id, name and filename. Import is called with each child element
 * name and returns false for names it does not handle. WriteXml writes the object back as an
 * "item" element. Property setters set UpdateRequired only when a value really changes, and each
 * flip of that flag raises StateChanged. Import, CopyFrom and MarkUpdateRequired assign fields
 * directly, so they never raise the event.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using EVRALIX.Collections;
using EVRALIX.Xml;
using System.Linq;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    #region Dependency Groups

    class DependencyGroup : IXmlReader
    {
        #region Events
        /// <summary>
        /// Backing delegate for StateChanged; the custom add and remove accessors replace it with
        /// compare-and-exchange so that concurrent subscribers do not overwrite each other's
        /// handlers.
        /// </summary>
        private EventHandler UpdateStateChanged;
        public event EventHandler StateChanged
        {
            add
            {
                EventHandler initial = UpdateStateChanged;
                EventHandler compare;

                // Combine builds a new delegate from the snapshot, and CompareExchange stores it
                // only if the field still holds that snapshot; otherwise the current value comes
                // back in initial and the loop rebuilds from it.
                do
                {
                    compare = initial;

                    EventHandler final = (EventHandler)Delegate.Combine(compare, value);

                    initial = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, final, compare);

                } while (initial != compare);
            }
            remove
            {
                EventHandler initial = UpdateStateChanged;
                EventHandler compare;

                // Same retry pattern as add, using Delegate.Remove; removing a handler that is not
                // subscribed leaves the list unchanged.
                do
                {
                    compare = initial;

                    EventHandler final = (EventHandler)Delegate.Remove(compare, value);

                    initial = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, final, compare);

                } while (initial != compare);

            }
        }
        /// <summary>
        /// Called only from the UpdateRequired setter, when the flag flips in either direction.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }
        #endregion

        #region Public Properties

        private int _id;
        public int ID
        {
            get { return _id; }
            set
            {
                // An equal value returns early, so assigning the current id does not flag an
                // update.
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
                if (_name == value)
                    return;

                _name = value;
                UpdateRequired = true;
            }
        }

        private string _description;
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

        #region Properties - UpdateRequired
        private bool updateRequired;
        /// <summary>
        /// With the flag false, setting ID from 5 to 6 sets it true and fires StateChanged once; a
        /// later change to 7 finds it already true and fires nothing more.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Writes the backing field directly, so unlike assigning UpdateRequired = false,
        /// subscribers are not notified.
        /// </summary>
        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }
        #endregion

        public SortedIntList ItemIDs { get; private set; }

        #endregion

        #region IXmlReader Members

        /// <summary>
        /// Each recognized name reads straight into its field without touching UpdateRequired; true
        /// tells the caller that this element was consumed.
        /// </summary>
        public bool Import(MlReader reader, string name)
        {
            if (name.Equals("id"))
            {
                _id = reader.ReadInt32(name);
                return true;
            }

            if (name.Equals("name"))
            {
                _name = reader.ReadString(name);
                return true;
            }

            if (name.Equals("description"))
            {
                _description = reader.ReadString(name);
                return true;
            }

            if (name.Equals("matrix"))
            {
                // Ids are separated by single spaces, and tokens that fail int parsing are
                // skipped, including the empty ones left by doubled spaces; "3  x 7" adds 3 and 7.
                string[] ids = reader.ReadString(name).Split(new Char[] { ' ' });

                int itemID;

                for (int i = 0; i < ids.Length; i++)
                {
                    if(int.TryParse(ids[i], out itemID))
                        ItemIDs.Add(itemID);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Always writes id and name, writes description only when it is non-empty, and writes
        /// matrix only when there is at least one id; these are the element names Import accepts.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("item");

            writer.WriteElementString("id", _id.ToString());

            writer.WriteElementString("name", _name);

            if(!string.IsNullOrEmpty(_description))
                writer.WriteElementString("description", _description);

            // Starts with room for about four characters per id, and the builder grows past that
            // if needed; ids 3 and 7 become "3 7", which Import splits back.
            StringBuilder ids = new StringBuilder(ItemIDs.Count * 4);

            foreach (int itemID in ItemIDs)
            {
                if (ids.Length > 0)
                    ids.Append(" ");

                 ids.Append(itemID.ToString());
            }

            if (ids.Length > 0)
                writer.WriteElementString("matrix", ids.ToString());

            writer.WriteEndElement();
        }
        #endregion
    }

    #endregion
    #region Dependency References

    /// <summary>
    /// Uses the same change tracking and event pattern as DependencyGroup, but id and name are XML
    /// attributes and only filename is a child element.
    /// </summary>
    class DependencyMatrixReference : IXmlReader
    {
        #region Events
        private EventHandler UpdateStateChanged;
        public event EventHandler StateChanged
        {
            add
            {
                EventHandler initial = UpdateStateChanged;
                EventHandler compare;

                do
                {
                    compare = initial;

                    EventHandler final = (EventHandler)Delegate.Combine(compare, value);

                    initial = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, final, compare);

                } while (initial != compare);
            }
            remove
            {
                EventHandler initial = UpdateStateChanged;
                EventHandler compare;

                do
                {
                    compare = initial;

                    EventHandler final = (EventHandler)Delegate.Remove(compare, value);

                    initial = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, final, compare);

                } while (initial != compare);

            }
        }
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }
        #endregion

        #region Public Properties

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
                if (_name == value)
                    return;

                _name = value;
                UpdateRequired = true;
            }
        }

        private string _filename;
        public string Filename
        {
            get { return _filename; }
            set
            {
                if (_filename == value)
                    return;

                _filename = value;
                UpdateRequired = true;
            }
        }

        #region Properties - UpdateRequired
        private bool updateRequired;
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }
        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Defaults to id -1 and empty strings, so WriteXml emits id "-1" and omits filename.
        /// </summary>
        public DependencyMatrixReference()
        {
            _id = -1;
            _name = string.Empty;
            _filename = string.Empty;
        }

        internal DependencyMatrixReference(int id)
        {
            _id = id;
            _filename = string.Empty;
            _name = string.Empty;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Set on the first Dispose call so that later calls do nothing.
        /// </summary>
        bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Walks a snapshot of the invocation list and unsubscribes each handler
                    // through the remove accessor, which leaves the field null once every handler
                    // is gone.
                    if (UpdateStateChanged != null)
                    {
                        var invocationList = UpdateStateChanged.GetInvocationList();

                        int i = 0;

                        for (i = 0; i < invocationList.Length; i++)
                        {
                            StateChanged -= (EventHandler)invocationList[i];
                        }
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs the disposing path and tells the runtime not to finalize this object.
        /// </summary>
        public void Dispose2()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Assigns fields directly, so UpdateRequired and StateChanged stay untouched; a null
        /// source leaves this object unchanged.
        /// </summary>
        public void CopyFrom(DependencyMatrixReference source)
        {
             if (source == null)
                return;

            _id = source.ID;
            _filename = source.Filename;
            _name = source.Name;
        }

        #endregion

        #region IXmlReader Members

        /// <summary>
        /// Goes through the setters, unlike Import, so an id or name that differs sets
        /// UpdateRequired and can raise StateChanged.
        /// </summary>
        public void ReadXml(MlReader reader)
        {
            ID = reader.ReadAttributeInt32("id");
            Name = reader.ReadAttributeString("name");
        }

        public bool Import(MlReader reader, string name)
        {
            if (name.Equals("filename"))
            {
                _filename = reader.ReadString(name);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes id and name as attributes for ReadXml, and filename as a child element for Import
        /// only when it is non-empty.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("item");

            writer.WriteAttributeString("id", _id.ToString());
            writer.WriteAttributeString("name", _name);

            if(!string.IsNullOrEmpty(_filename))
                writer.WriteElementString("filename", _filename);
                
            writer.WriteEndElement();
        }
        #endregion
    }

    #endregion
}
