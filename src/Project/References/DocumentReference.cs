/*
 * Models one referenced document, either a link to an external file or an embedded file, together
 * with an ordered list of DesignReference entries that tie items, item objects or tests to it.
 * State is loaded from a binary project stream through Read, or from XML through InitializeReader
 * followed by Import calls for each child element. It is saved back through the matching Write or
 * WriteXml. Property setters and the add and remove methods set UpdateRequired and raise change
 * events, while handlers attached to child references pass their changes up to this object's
 * listeners. Dispose detaches those handlers and disposes the children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Text;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.References
{
    public class DocumentReference : IDSISerializer, IXmlReaderPreProcess, IXmlReader, IDisposable, IEnumerable, INameChanged
    {
        #region Fields (8) 

        private int _id;
        private bool isLink;
        private string filename;
        private string name;
        private string doctype;

        /// <summary>
        /// Child design references in insertion order until SortReferences reorders them; the
        /// indexer, Count, the enumerators and FindReferenceFor all read this list.
        /// </summary>
        private List<DesignReference> list;
        
        /// <summary>
        /// Backing flag for UpdateRequired; MarkUpdateRequired writes it directly and the setter
        /// writes it everywhere else, so only setter writes raise UpdateStateChangedEvent.
        /// </summary>
        private bool updateRequired;

        /// <summary>
        /// Version number written ahead of each binary record by Write; Read consumes the matching
        /// short.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        #endregion Fields 

        #region Events (5) 

        /// <summary>
        /// These events are raised synchronously on the caller's thread by the private On helpers
        /// below; Dispose removes the subscribers of UpdateStateChangedEvent, NameChangedEvent,
        /// ReferenceChangedEvent and DesignReferencesChangedEvent.
        /// </summary>
        public event EventHandler UpdateStateChangedEvent;

        public event EventHandler NameChangedEvent;

        public event ReferenceChangedHandler ReferenceChangedEvent;

        public event EventHandler DesignReferencesChangedEvent;

        public event EventHandler CollectionChangedEvent;

        /// <summary>
        /// Raises the event that occurs when the document reference is updated.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // Testing for null first avoids a NullReferenceException when nobody has subscribed;
            // the other raise helpers follow the same pattern.
            if (UpdateStateChangedEvent != null)
            {
                UpdateStateChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Raises the event that occurs when the reference name changes.
        /// </summary>
        /// <param name="e"></param>
        private void OnReferenceNameChanged(EventArgs e)
        {
            if (NameChangedEvent != null)
            {
                NameChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Raises the event that occurs when the reference is changed.
        /// </summary>
        /// <param name="e"></param>
        private void OnReferenceChanged(ReferenceChangedArgs e)
        {
            if (ReferenceChangedEvent != null)
            {
                ReferenceChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Raises the event that occurs when the design references change.
        /// </summary>
        private void OnDesignReferencesChanged(EventArgs e)
        {
            if (DesignReferencesChangedEvent != null)
            {
                DesignReferencesChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Raises the event that occurs when the collection changes.
        /// </summary>
        private void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChangedEvent != null)
            {
                CollectionChangedEvent(this, e);
            }
        }

        #endregion Events 

        #region Properties (8) 

        public int ID
        {
            get { return _id; }
            set
            {
                // Assigning the same id again leaves UpdateRequired untouched, so no update event
                // fires.
                if (_id != value)
                {
                    _id = value;
                    UpdateRequired = true;
                }
            }
        }

        public bool IsLink
        {
            get { return isLink; }
            set
            {
                if (isLink != value)
                {
                    isLink = value;
                    UpdateRequired = true;
                }
            }
        }

        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                // string.Compare ranks null below every string and treats two nulls as equal, so
                // changing from null to an empty string counts as a change and raises events,
                // while null to null does not.
                if (string.Compare(filename, value) != 0)
                {
                    string old = filename;
                    filename = value;
                    UpdateRequired = true;

                    // The args carry the old and new file names so listeners can see the exact
                    // change; no design reference is involved, hence null.
                    OnReferenceChanged(new ReferenceChangedArgs(ReferenceChangeType.File, this, null, old, value));
                }
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                if (string.Compare(name, value) != 0)
                {
                    string old = name;

                    name = value;
                    UpdateRequired = true;

                    // A name change notifies twice: NameChangedEvent with empty args first, then
                    // ReferenceChangedEvent with the old and new names.
                    OnReferenceNameChanged(EventArgs.Empty);
                    OnReferenceChanged(new ReferenceChangedArgs(ReferenceChangeType.Name, this, null, old, value));
                }
            }
        }

        public string DocumentType
        {
            get { return doctype; }
            set
            {
                if (string.Compare(doctype, value) != 0)
                {
                    string old = doctype;
                    doctype = value;
                    UpdateRequired = true;

                    OnReferenceChanged(new ReferenceChangedArgs(ReferenceChangeType.DocType, this, null, old, value));
                }
            }
        }

        /**
         * Specifies whether to update the document the next time the
         * repository is saved.
         */
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // Every assignment raises UpdateStateChangedEvent, even when the value is
                // unchanged, unlike the other setters, which compare first.
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }

        /// <summary>
        /// List&lt;T&gt; throws ArgumentOutOfRangeException if this is set below Count.
        /// </summary>
        public int Capacity
        {
            get { return list.Capacity; }
            set { list.Capacity = value; }
        }

        public int Count
        {
            get { return list.Count; }
        }

        #endregion Properties 

        #region Indexers (1) 

        /// <summary>
        /// Read-only access; an index outside 0 to Count-1 throws from the underlying list.
        /// </summary>
        public DesignReference this[int index]
        {
            get { return list[index]; }
        }

        #endregion Indexers 

        #region Constructors (2) 

        /// <summary>
        /// Fields are assigned directly, so constructing never raises events or sets
        /// UpdateRequired.
        /// </summary>
        public DocumentReference(int id, bool isLink, string filename, string name, string type)
        {
            _id = id;
            list = new List<DesignReference>();
            this.filename = filename;
            this.isLink = isLink;

            this.name = name;
            this.doctype = type;
        }

        public DocumentReference()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Sets id to -1, all strings to empty and isLink to false, and replaces the list with a
        /// new empty one.
        /// </summary>
        public void InitializeDefaults()
        {
            _id = -1;
            filename = string.Empty;
            isLink = false;
            name = string.Empty;
            list = new List<DesignReference>();
            doctype = string.Empty;
        }

        #endregion Constructors 

        #region IDSISerializer Members (2) 

        public void Read(EVRALIX.Serialization.ProjectReader pReader)
        {
            // The stored version short is read to advance the stream past it; the id is not part
            // of the binary record.
            pReader.ReadInt16();

            isLink = pReader.ReadBoolean();
            filename = pReader.ReadString();
            name = pReader.ReadString();
            doctype = pReader.ReadString();

            int count = pReader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                // Each child is read in turn and pointed back at this document before being
                // appended, so list order matches stream order.
                DesignReference dr = pReader.ReadObject<DesignReference>();
                dr.DocumentReference = this;
                list.Add(dr);
            }
        }

        /// <summary>
        /// Writes this object to a stream.
        /// </summary>
        public int Write(ProjectWriter pWriter)
        {
            // The returned size sums what the string writes, the count write and each child's
            // Write report, plus sizeof(short) for the version; the field order here must match
            // Read.
            int size = 0;
            pWriter.Write(FILEVER);

            pWriter.Write(isLink);
            size += pWriter.Write(filename);
            size += pWriter.Write(name);
            size += pWriter.Write(doctype);

            int cnt = list.Count;

            size += pWriter.Write(cnt);

            for (int i = 0; i < cnt; i++)
            {
                size += list[i].Write(pWriter);
            }

            return sizeof(short) + size;
        }

        #endregion IDSISerializer Members 

        #region IXmlReaderPreProcess Members (1) 

        /// <summary>
        /// Runs before Import so the Id attribute on the element is taken first; a missing
        /// attribute yields -1, matching the default constructor.
        /// </summary>
        public void InitializeReader(EVRALIX.Xml.MlReader mlreader)
        {
            _id = mlreader.GetAttribute("Id", -1);
        }

        #endregion IXmlReaderPreProcess Members 

        #region IXmlReader Members (1) 

        /// <summary>
        /// Called once per child element name; returns true when the element was consumed and false
        /// so the caller can handle unknown names. Name matching is case-sensitive.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader mlreader, string localname)
        {
            if (String.Compare(localname, "isLink") == 0)
            {
                isLink = mlreader.ReadAsBoolean(localname);
            }
            else if (String.Compare(localname, "DocumentFileName") == 0)
            {
                filename = mlreader.ReadElement(localname);
            }
            else if (String.Compare(localname, "DocumentName") == 0)
            {
                name = mlreader.ReadElement(localname);
            }
            else if (String.Compare(localname, "DocumentType") == 0)
            {
                doctype = mlreader.ReadElement(localname);
            }
            else if (String.Compare(localname, "DesignReference") == 0)
            {
                // Children loaded from XML are hooked so their ReferenceChanged events surface as
                // this object's DesignReferencesChangedEvent.
                DesignReference newReference = mlreader.ReadClassData<DesignReference>(localname);
                list.Add(newReference);
                newReference.ReferenceChanged += new EventHandler(newReference_DesignReferenceChanged);
                newReference.DocumentReference = this;
            }
            else
            {
                return false;
            }

            return true;
        }
        #endregion IXmlReader Members

        /// <summary>
        /// Relays a child's change to this document's DesignReferencesChangedEvent listeners,
        /// passing the child's event args through unchanged.
        /// </summary>
        void newReference_DesignReferenceChanged(object sender, EventArgs e)
        {
            OnDesignReferencesChanged(e);
        }
     
        #region Methods (8)

        /// <summary>
        /// Writes the same element names Import recognises, so the output can be read back; isLink
        /// is written with bool.ToString, giving True or False.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("DocumentReference");
            writer.WriteAttributeString("Id", _id.ToString());
            writer.WriteElementString("isLink", isLink.ToString());
            writer.WriteElementString("DocumentFileName", filename);
            writer.WriteElementString("DocumentName", name);
            writer.WriteElementString("DocumentType", doctype);

            foreach (DesignReference reference in list)
            {
                reference.WriteXml(writer);
            }
             
            writer.WriteEndElement();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (UpdateStateChangedEvent != null)
                {
                    // GetInvocationList returns a copy, so removing handlers while looping over it
                    // does not disturb the iteration.
                    Delegate[] d = UpdateStateChangedEvent.GetInvocationList();
                    for (int i = 0; i < d.Length; i++)
                    {
                        EventHandler h = (EventHandler)d[i];
                        this.UpdateStateChangedEvent -= h;
                    }
                }

                if (NameChangedEvent != null)
                {
                    Delegate[] d = NameChangedEvent.GetInvocationList();
                    for (int i = 0; i < d.Length; i++)
                    {
                        EventHandler h = (EventHandler)d[i];
                        this.NameChangedEvent -= h;
                    }
                }

                if (DesignReferencesChangedEvent != null)
                {
                    Delegate[] d = DesignReferencesChangedEvent.GetInvocationList();
                    for (int i = 0; i < d.Length; i++)
                    {
                        EventHandler h = (EventHandler)d[i];
                        this.DesignReferencesChangedEvent -= h;
                    }
                }

                if (ReferenceChangedEvent != null)
                {
                    Delegate[] d = ReferenceChangedEvent.GetInvocationList();
                    for (int i = 0; i < d.Length; i++)
                    {
                        ReferenceChangedHandler h = (ReferenceChangedHandler)d[i];
                        this.ReferenceChangedEvent -= h;
                    }
                }

                // Children are visited from last to first; each has both handlers detached before
                // it is disposed, so a change raised during its disposal no longer reaches this
                // object.
                for (int i = list.Count; --i >= 0; )
                {
                    DesignReference item = list[i];
                    item.StateChanged -= Item_UpdateStateChanged;
                    item.ReferenceChanged -= new EventHandler(newReference_DesignReferenceChanged);
                    item.Dispose();
                }

                list.TrimExcess();
                return;
            }
        }

        /// <summary>
        /// Returns the reference for an item, item object or test, or null.
        /// </summary>
        /// <param name="o">item, item object or test</param>
        /// <returns></returns>
        public DesignReference FindReferenceFor(object o)
        {
            // Checked first, so project data yields null whatever else it might match below.
            if (o is ProjectData)
            {
                return null;
            }
            else if (o is IItemObject)
            {
                // Items and item objects are examined only when the argument also implements
                // IItemObject; other IItemObject types fall through to null.
                if (o is Item)
                {
                    // Example: an item with eXpressID 12 and Hier_Ext_ID "A" matches the first
                    // reference whose eXpress_ID is 12 and Hier_Ext_ItemID is "A"; any later
                    // duplicate is never returned.
                    Item item = o as Item;
                    int exp_id = item.eXpressID;
                    string item_id = item.Hier_Ext_ID;

                    foreach (DesignReference itemref in list)
                    {
                        if (itemref.eXpress_ID == exp_id && string.Compare(item_id, itemref.Hier_Ext_ItemID) == 0)
                        {
                            return itemref;
                        }
                    }
                }
                else if (o is ItemObject)
                {
                    // An object reference holds the parent item's id in eXpress_ID and the
                    // object's own id in eXpress_Object_ID, so all three keys, including the
                    // parent's hierarchy id, must match.
                    ItemObject io = o as ItemObject;
                    int objid = io.eXpressID;
                    int itemid = io.ParentItem.eXpressID;
                    string item_id = io.ParentItem.Hier_Ext_ID;

                    foreach (DesignReference objectref in list)
                    {
                        if (objectref.eXpress_ID == itemid && objectref.eXpress_Object_ID == objid && 
                            string.Compare(objectref.Hier_Ext_ItemID, item_id) == 0)
                        {
                            return objectref;
                        }
                    }
                }
            }
            else if (o is EVRALIX.Project.Tests.Test)
            {
                // Tests match on their procedure's Ext_ID alone, compared with eXpress_ID.
                int ext_id = ((Tests.Test)o).Procedure.Ext_ID;
                foreach (DesignReference procref in list)
                {
                    if (procref.eXpress_ID == ext_id)
                    {
                        return procref;
                    }
                }
            }
            // Reached when nothing matched or the argument is of none of the handled types.
            return null;
        }

        /// <summary>
        /// Enumerates the live list; adding or removing references during the enumeration makes the
        /// enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerator GetReferenceEnumerator()
        {
            return list.GetEnumerator();
        }

        /// <summary>
        /// Adds a reference to a Test or Item
        /// </summary>
        /// <param name="obj"></param>
        public void AddReference(object obj, string refname, string docmdb)
        {
            AddReferenceAndNotify(obj, refname, docmdb, true);
        }

        /// <summary>
        /// The reference is added and hooked whatever notify says; with notify false no events fire
        /// and UpdateRequired keeps its current value.
        /// </summary>
        public void AddReferenceAndNotify(object obj, string refname, string docmdb, bool notify)
        {
            DesignReference newreference = new DesignReference(this, obj, refname, docmdb);

            list.Add(newreference);
            newreference.DocumentReference = this;
            newreference.StateChanged += Item_UpdateStateChanged;
            newreference.ReferenceChanged += new EventHandler(newReference_DesignReferenceChanged);

            if (!notify)
            {
                return;
            }

            // UpdateStateChangedEvent fires here and again from the UpdateRequired setter below;
            // the closing ReferenceChangedEvent reports the new name with an empty old value.
            OnUpdateStateChanged(EventArgs.Empty);
            OnCollectionChanged(EventArgs.Empty);
            OnDesignReferencesChanged(EventArgs.Empty);
            UpdateRequired = true;

            OnReferenceChanged(new ReferenceChangedArgs(ReferenceChangeType.Add, this, newreference, string.Empty, refname));
        }

        /// <summary>
        /// Any state change in a child marks this document for update, which also raises
        /// UpdateStateChangedEvent.
        /// </summary>
        void Item_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Used for cleanup when object is removed.
        /// </summary>
        /// <param name="reference"></param>
        public bool RemoveReference(DesignReference reference)
        {
            // List.Remove uses Equals and removes only the first match; a false result means
            // nothing changed and no events fire.
            bool returnvalue = list.Remove(reference);
            if (reference != null && returnvalue)
            {
                reference.DocumentReference = null;
                // A new delegate on the same method and target compares equal to the one added
                // earlier, so this unsubscribes the original handler.
                reference.StateChanged -= new EventHandler(Item_UpdateStateChanged);
                reference.ReferenceChanged -= new EventHandler(newReference_DesignReferenceChanged);
                reference.Dispose();

                OnUpdateStateChanged(EventArgs.Empty);
                UpdateRequired = true;
                OnDesignReferencesChanged(EventArgs.Empty);
                OnCollectionChanged(EventArgs.Empty);
                OnReferenceChanged(new ReferenceChangedArgs(ReferenceChangeType.Remove, this, reference, string.Empty, reference.ReferenceName));
            }

            return returnvalue;
        }

        /// <summary>
        /// Removes a reference at the specified position in the list.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveReferenceAt(int index)
        {
            // Out-of-range indexes are ignored silently instead of throwing.
            if ((index >= 0) && (index < list.Count))
            {
                DesignReference reference = list[index];
                // The entry leaves the list before cleanup and notifications, so listeners already
                // see the list without it; the notification order matches RemoveReference.
                list.RemoveAt(index);
                reference.DocumentReference = null;
                reference.StateChanged -= new EventHandler(Item_UpdateStateChanged);
                reference.ReferenceChanged -= new EventHandler(newReference_DesignReferenceChanged);
                reference.Dispose();

                OnUpdateStateChanged(EventArgs.Empty);
                UpdateRequired = true;
                OnDesignReferencesChanged(EventArgs.Empty);
                OnCollectionChanged(EventArgs.Empty);

                OnReferenceChanged(new ReferenceChangedArgs(ReferenceChangeType.Remove, this, reference, string.Empty, reference.ReferenceName));
            }
        }

        /// <summary>
        /// Sorts the List items on the display name
        /// </summary>
        public void SortReferences()
        {
            // List.Sort is not stable, so references with equal ObjectName may change their
            // relative order.
            list.Sort(CompareDesignReference);
        }

        /// <summary>
        /// Method used to sort the List items on the display name
        /// </summary>
        /// <param name="dr1"></param>
        /// <param name="dr2"></param>
        /// <returns></returns>
        private int CompareDesignReference(DesignReference dr1, DesignReference dr2)
        {
            // Culture-sensitive comparison; a null ObjectName sorts before any string.
            return string.Compare(dr1.ObjectName, dr2.ObjectName);
        }

        /// <summary>
        /// Opens the referenced document; an embedded document is taken from the given folder.
        /// </summary>
        /// <param name="folder"></param>
        public void OpenFile(string folder)
        {
            // Links are passed to the shell as stored; embedded files are first resolved inside
            // folder and skipped silently when they would fall outside it.
            string source = Filename;
            bool islink = IsLink;
            
            try
            {
                if (!islink)
                {
                    source = GetPathInFolder(folder, source);
                    if (source == null)
                    {
                        return;
                    }
                }

                // Process.Start hands the path to the shell, which opens it with the associated
                // application.
                System.Diagnostics.Process.Start(source);
            }
            catch(Exception ex)
            {
                // Any failure, such as a missing file or no associated program, is shown to the
                // user with the exception message instead of propagating.
                EvraLixMessageBox.Show(ex.Message, "Save a Copy", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Returns the full path of a file within the given folder, or null if it lies outside that folder.
        /// </summary>
        private static string GetPathInFolder(string folder, string file)
        {
            // A null or empty folder means the current directory.
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // GetFullPath resolves ".." segments, and Combine returns file unchanged when it is
            // already rooted, so relative escapes and absolute paths both meet the prefix test
            // below.
            string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, file));
            // Appending a separator keeps a sibling such as C:\docs2 from passing as inside
            // C:\docs.
            string prefix = root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                ? root
                : root + System.IO.Path.DirectorySeparatorChar;

            // Example: folder C:\docs with file ..\x.txt gives C:\x.txt, which lacks the prefix
            // C:\docs\, so null is returned; file a\b.txt gives C:\docs\a\b.txt, which is
            // returned. The comparison ignores case.
            return full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? full : null;
        }

        public override string ToString()
        {
            return Name;
        }

        public StreamType GetStreamType()
        {
            // An unset file name is treated as an MDB stream without asking the repository.
            if (string.IsNullOrEmpty(Filename))
            {
                return StreamType.MDB;
            }

            string type = DBRepository.GetRepositoryType(Filename);

            // Type names are compared, ignoring case, with the enum member names; PFX and PFM both
            // map to StreamType.PFX.
            if (string.Compare(type, DBRepository.RepositoryType.MDB.ToString(), true) == 0)
            {
                return StreamType.MDB;
            }
            else if (string.Compare(type, DBRepository.RepositoryType.QEDX.ToString(), true) == 0)
            {
                return StreamType.QEDX;
            }
            else if (string.Compare(type, DBRepository.RepositoryType.DTDX.ToString(), true) == 0)
            {
                return StreamType.DTDX;
            }
            else if (string.Compare(type, DBRepository.RepositoryType.APQP.ToString(), true) == 0)
            {
                return StreamType.APQP;
            }
            else if (string.Compare(type, DBRepository.RepositoryType.PFX.ToString(), true) == 0
                    || string.Compare(type, DBRepository.RepositoryType.PFM.ToString(), true) == 0)
            {
                return StreamType.PFX;
            }
            else if (string.Compare(type, DBRepository.RepositoryType.CCR.ToString(), true) == 0)
            {
                return StreamType.CCR;
            }
            else if (string.Compare(type, DBRepository.RepositoryType.HQD.ToString(), true) == 0)
            {
                return StreamType.HQD;
            }

            // Any repository type not matched above falls back to MDB.
            return StreamType.MDB;
        }

        #endregion Methods 

        #region IEnumerable Members


        /// <summary>
        /// Non-generic enumeration over the same list that GetReferenceEnumerator uses.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        
    }
}
