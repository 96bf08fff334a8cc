/*
 * Base class for project subsets that hold an id, a name and a description, track whether they
 * have unsaved changes, and save or load those fields as XML or in a binary project format. Each
 * property setter does nothing when the value is unchanged; otherwise it stores the value and sets
 * UpdateRequired, whose setter raises StateChanged only when the flag actually flips. Changing the
 * name raises NameModified before the flag is set. Binary Read and Write handle the version, id,
 * name and description in the same order, so the two must change together.
 */
using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Subsets
{
    public abstract class AbstractSubset
    {
        /// <summary>
        /// The binary format version written by Write comes from a resource array entry, narrowed
        /// to a short.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        public event EventHandler StateChanged;
        public event EventHandler CollectionModified;
        public event EventHandler NameModified;

        protected int _id;
        protected string _name;
        protected string _description;
        private bool updateRequired;

        protected void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        /// <summary>
        /// Subclasses call this when their contents change; the base class itself never raises
        /// CollectionModified.
        /// </summary>
        protected void OnCollectionChanged(EventArgs e)
        {
            if (CollectionModified != null)
            {
                CollectionModified(this, e);
            }
        }

        protected void OnNameChanged(EventArgs e)
        {
            if (NameModified != null)
            {
                NameModified(this, e);
            }
        }

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    // Setting the flag raises StateChanged only on the first change; later edits
                    // while it is already true raise nothing.
                    UpdateRequired = true;
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // NameModified fires before UpdateRequired is set, so its handlers see the
                    // flag still at its previous value.
                    OnNameChanged(EventArgs.Empty);
                    UpdateRequired = true;
                }
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    UpdateRequired = true;
                }
            }
        }

        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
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
        /// Writes the field directly, so clearing the flag after a save raises no StateChanged.
        /// </summary>
        public void ClearUpdateRequired()
        {
            updateRequired = false;
        }

        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        public AbstractSubset()
        {
            _id = -1;
            _name = string.Empty;
            // Constructors set the backing fields directly, so building an object raises no events
            // and leaves it unmodified.
            updateRequired = false;
            _description = string.Empty;
        }

        internal AbstractSubset(int id, string name, string description)
        {
            _id = id;
            _name = name;
            updateRequired = false;
            _description = description;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Walks each event's invocation list and removes every handler, so subscribers no longer
        /// hold on to this object.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clear the subscribers.
                if (StateChanged != null)
                {
                    Delegate[] delegates = StateChanged.GetInvocationList();
                    for (int i = 0; i < delegates.Length; i++)
                    {
                        StateChanged -= (EventHandler)delegates[i];
                    }
                }
                if (CollectionModified != null)
                {
                    Delegate[] delegates = CollectionModified.GetInvocationList();
                    for (int i = 0; i < delegates.Length; i++)
                    {
                        CollectionModified -= (EventHandler)delegates[i];
                    }
                }
                if (NameModified != null)
                {
                    Delegate[] delegates = NameModified.GetInvocationList();
                    for (int i = 0; i < delegates.Length; i++)
                    {
                        NameModified -= (EventHandler)delegates[i];
                    }
                }
            }
        }

        /// <summary>
        /// Goes through the properties, so loading can raise NameModified and StateChanged and
        /// leave UpdateRequired true.
        /// </summary>
        public virtual void InitializeReader(MlReader reader)
        {
            ID = reader.ReadInt(MlElements.ID);
            Name = reader.ReadString(MlElements.SUBSETNAME);
        }

        /// <summary>
        /// Returns false for any tag other than the description, so the caller can pass that tag to
        /// other handlers; the description is stored without marking the object as changed.
        /// </summary>
        public virtual bool Import(MlReader reader, string tagName)
        {
            if (tagName == MlElements.DESCRIPTION)
                _description = reader.ReadString(tagName);
            else
                return false;
            return true;
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(MlElements.ID);
            writer.WriteValue(_id.ToString());
            writer.WriteEndElement();
            writer.WriteElementString(MlElements.NAME, _name);
            // A null or empty description writes no element, and on reading it keeps the
            // constructor's empty default.
            if (!string.IsNullOrEmpty(_description))
                writer.WriteElementString(MlElements.DESCRIPTION, _description);
        }

        public virtual void Read(ProjectReader reader)
        {
            // The version value is read to advance the stream but is not checked here.
            reader.ReadFileVersion();
            _id = reader.ReadInt32();
            _name = reader.ReadString();
            _description = reader.ReadString();
        }

        public virtual int Write(ProjectWriter writer)
        {
            int byteCount = 0;
            writer.WriteFileVersion(FILEVER);
            writer.WriteInt32(_id);
            byteCount = writer.WriteString(_name);
            byteCount = writer.WriteString(_description);
            // The returned count adds 6 to only the last WriteString result, since byteCount is
            // overwritten rather than summed; the name's byte count is not included.
            return 6 + byteCount;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
