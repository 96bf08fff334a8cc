/*
 * Holds a serializable pointer from a project to one of four targets: an item, a child object of
 * an item, a test, or the design. The pointer is stored as IDs plus file and document details, and
 * can be turned back into a live object on demand. Data comes in through the constructors,
 * BindItem, the binary Read or XML Import, and goes out through Write and WriteXml, which emit the
 * fields in the order and under the names their readers expect. Public setters set UpdateRequired
 * when a value changes, and every assignment to that flag raises StateChanged; most direct field
 * writes bypass it. ReferencedObject is only useful after ResolveReferencedObject or BindItem has
 * filled it.
 */
namespace EVRALIX.Project.References
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    using EVRALIX;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;
    using EVRALIX.Project.Design;
    using EVRALIX.Project.Tests;
    using EVRALIX.Utility;

    /// <summary>
    /// The IDs below are the only lasting link to the target, so ReferencedObject is a cache
    /// rebuilt by ResolveReferencedObject or BindItem.
    /// </summary>
    public class ObjectReference : IDSISerializer, IXmlReader, IDisposable
    {
        /// <summary>
        /// Format version written ahead of each record. Read compares it against 6 to decide
        /// whether a page topic follows, so raise it whenever Write gains a field, and guard the
        /// new read the same way.
        /// </summary>
        private static readonly short FILEVER = 6;

        /// <summary>
        /// Backing delegate for StateChanged, holding the combined handlers; Dispose walks its
        /// invocation list.
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// Says what the IDs point at and picks the branch taken in ResolveReferencedObject.
        /// </summary>
        private ReferenceObject type;
        private string hier_Ext_ItemID;
        private int express_ID;
        /// <summary>
        /// Zero when the reference targets a whole item or a test; nonzero names a child object of
        /// the item given by express_ID.
        /// </summary>
        private int express_Object_ID;
        private bool isLink;
        private string filename;
        private string name;
        private string doctype;
        private string pageTopic;

        public event EventHandler StateChanged
        {
            add
            {
                EventHandler oldHandler;
                System.EventHandler currentHandler = this.UpdateStateChanged;
                do
                {
                    oldHandler = currentHandler;
                    // Lock-free subscribe: combine onto the delegate read a moment ago and swap it
                    // in only if the field still holds that delegate. If another thread changed it
                    // meanwhile, the loop retries with the new value.
                    currentHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.UpdateStateChanged, (EventHandler)System.Delegate.Combine(oldHandler, value), oldHandler);
                } while (currentHandler != oldHandler);
            }
            remove
            {
                EventHandler oldHandler;
                System.EventHandler currentHandler = this.UpdateStateChanged;
                do
                {
                    oldHandler = currentHandler;
                    // Same compare-and-swap retry as add, using Delegate.Remove.
                    currentHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.UpdateStateChanged, (EventHandler)System.Delegate.Remove(oldHandler, value), oldHandler);
                } while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raises StateChanged with this object as sender, only when at least one handler is
        /// attached.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (this.UpdateStateChanged != null)
            {
                this.UpdateStateChanged(this, e);
            }
        }

        /// <summary>
        /// Each public setter below sets UpdateRequired only when the new value differs, so
        /// assigning the same value raises no event; strings compare by content.
        /// </summary>
        public ReferenceObject ReferenceType
        {
            get
            { return this.type; }
            set
            {
                if (this.type != value)
                {
                    this.type = value;
                    this.UpdateRequired = true;
                }
            }
        }
        public string Hier_Ext_ItemID
        {
            get
            { return this.hier_Ext_ItemID; }
            set
            {
                if (this.hier_Ext_ItemID != value)
                {
                    this.hier_Ext_ItemID = value;
                    this.UpdateRequired = true;
                }
            }
        }
        public int eXpress_ID
        {
            get
            { return this.express_ID; }
            set
            {
                if (this.express_ID != value)
                {
                    this.express_ID = value;
                    this.UpdateRequired = true;
                }
            }
        }
        public int eXpress_Object_ID
        {
            get
            { return this.express_Object_ID; }
            set
            {
                if (this.express_Object_ID != value)
                {
                    this.express_Object_ID = value;
                    this.UpdateRequired = true;
                }
            }
        }
        public bool IsLink
        {
            get
            { return this.isLink; }
            set
            {
                if (this.isLink != value)
                {
                    this.isLink = value;
                    this.UpdateRequired = true;
                }
            }
        }
        public string Filename
        {
            get
            { return this.filename; }
            set
            {
                if (this.filename != value)
                {
                    this.filename = value;
                    this.UpdateRequired = true;
                }
            }
        }
        public string Name
        {
            get
            { return this.name; }
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    this.UpdateRequired = true;
                }
            }
        }
        public string DocumentType
        {
            get
            { return this.doctype; }
            set
            {
                if (this.doctype != value)
                {
                    this.doctype = value;
                    this.UpdateRequired = true;
                }
            }
        }
        public string PageTopic
        {
            get
            { return this.pageTopic; }
            set
            {
                if (this.pageTopic != value)
                {
                    this.pageTopic = value;
                    this.UpdateRequired = true;
                }
            }
        }

        private bool updateRequired;
        /// <summary>
        /// Every assignment raises StateChanged, even when the value is unchanged or false, so
        /// listeners see each write to the flag.
        /// </summary>
        public bool UpdateRequired
        {
            get
            { return this.updateRequired; }
            set
            {
                this.updateRequired = value;
                this.OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Clears the flag through the field, so no StateChanged event is raised, unlike assigning
        /// false to UpdateRequired.
        /// </summary>
        public void ClearUpdateRequired()
        {
            this.updateRequired = false;
        }

        /// <summary>
        /// Cached target, written by neither Write nor WriteXml, so after Read or Import it keeps
        /// its previous value until resolved again.
        /// </summary>
        public object ReferencedObject { get; set; }
        /// <summary>
        /// Maps the stored IDs back to a live object in ProjectData; call it after loading.
        /// </summary>
        public void ResolveReferencedObject(ProjectData ProjectData)
        {
            switch (this.ReferenceType)
            {
                case ReferenceObject.Unspecified:
                default:
                    this.ReferencedObject = null;
                    break;
                // Looking up an item or child by its IDs is left to the project data.
                case ReferenceObject.Item:
                    this.ReferencedObject = ProjectData.FindObjectByReference(this);
                    break;
                case ReferenceObject.Test:
                    // Linear search for the first test whose procedure's Ext_ID equals express_ID;
                    // the break leaves only the loop. When no test matches, ReferencedObject keeps
                    // whatever it held before.
                    foreach (Test test in ProjectData.Tests)
                    {
                        if (test.Procedure.Ext_ID == this.express_ID)
                        {
                            this.ReferencedObject = test;
                            break;
                        }
                    }
                    break;
                // A design reference resolves to the project data itself.
                case ReferenceObject.Design:
                    this.ReferencedObject = ProjectData;
                    break;
            }
        }

        // create a reference to an item/item child
        public ObjectReference(DesignObject Object, bool isLink,
            string filename,
            string name, string docType, string pageTopic)
        {
            // The type is set through the field, but Hier_Ext_ItemID below goes through its
            // property, so construction can set UpdateRequired and raise StateChanged.
            this.type = ReferenceObject.Item;

            // A whole item stores its own IDs with object ID 0. A child object stores its parent
            // item's IDs plus its own ID: child 7 of item 42 gives express_ID 42 and
            // express_Object_ID 7. Any other DesignObject leaves the IDs at their defaults.
            if (Object as Item != null)
            {
                Item item = (Object as Item);
                this.Hier_Ext_ItemID = ((Item)Object).Hier_Ext_ID;
                this.express_ID = ((Item)Object).eXpressID;
                this.express_Object_ID = 0;
            }
            else if (Object is ItemObject)
            {
                ItemObject itemObject = (Object as ItemObject);
                Item item = itemObject.ParentItem;
                this.Hier_Ext_ItemID = item.Hier_Ext_ID;
                this.express_ID = item.eXpressID;
                this.express_Object_ID = itemObject.eXpressID;
            }
            this.isLink = isLink;
            this.filename = filename;
            this.name = name;
            this.doctype = docType;
            this.pageTopic = pageTopic;
        }
        // create a referecnce to a test
        public ObjectReference(Test test, bool isLink,
            string filename,
            string name, string docType, string pageTopic)
        {
            // Tests carry no hierarchy ID; only the procedure's Ext_ID identifies them, and
            // ResolveReferencedObject matches against it.
            this.type = ReferenceObject.Test;
            this.express_Object_ID = 0;
            this.name = name;
            this.filename = filename;
            this.express_ID = test.Procedure.Ext_ID;
            this.isLink = isLink;
            this.doctype = docType;
            this.hier_Ext_ItemID = string.Empty;
            this.pageTopic = pageTopic;
        }
        /// <summary>
        /// Repoints an existing reference at an item or child object, using the same ID mapping as
        /// the item constructor. It sets the cache directly so no resolve is needed, and keeps the
        /// file and document fields.
        /// </summary>
        public void BindItem(IItemObject Object)
        {
            this.ReferencedObject = Object;
            this.type = ReferenceObject.Item;

            if (Object as Item != null)
            {
                Item item = (Object as Item);
                this.Hier_Ext_ItemID = ((Item)Object).Hier_Ext_ID;
                this.express_ID = ((Item)Object).eXpressID;
                this.express_Object_ID = 0;
            }
            else if (Object is ItemObject)
            {
                ItemObject itemObject = (Object as ItemObject);
                Item item = itemObject.ParentItem;
                this.Hier_Ext_ItemID = item.Hier_Ext_ID;
                this.express_ID = item.eXpressID;
                this.express_Object_ID = itemObject.eXpressID;
            }
        }

        public ObjectReference()
        {
            // Because Hier_Ext_ItemID is set through its property and its field starts as null, a
            // freshly constructed object ends with UpdateRequired true.
            this.ResetState();
        }

        /// <summary>
        /// Blanks every serialized field to empty strings, zeros and Unspecified. ReferencedObject
        /// is left alone, and UpdateRequired changes only through the Hier_Ext_ItemID setter.
        /// </summary>
        public void ResetState()
        {
            this.type = ReferenceObject.Unspecified;
            this.express_ID = 0;
            this.Hier_Ext_ItemID = "";
            this.doctype = "";
            this.isLink = false;
            this.filename = "";
            this.pageTopic = "";
            this.express_Object_ID = 0;
            this.name = "";
        }

        public void Read(ProjectReader Reader)
        {
            // Fields are read in exactly the order Write emits them; the type is a single byte
            // cast straight to the enum.
            short version = Reader.ReadInt16();
            this.type = (ReferenceObject)Reader.ReadByte();
            this.Hier_Ext_ItemID = Reader.ReadString();
            this.express_ID = Reader.ReadInt32();
            this.express_Object_ID = Reader.ReadInt32();
            this.isLink = Reader.ReadBoolean();
            this.filename = Reader.ReadString();
            this.name = Reader.ReadString();
            this.doctype = Reader.ReadString();
            // Records older than version 6 have no page topic, and the field keeps its current
            // value rather than being cleared.
            if (version >= 6)
            {
                this.pageTopic = Reader.ReadString();
            }
        }

        public int Write(ProjectWriter Writer)
        {
            // rslt sums the values returned by the five string writes; the fixed-size fields add
            // nothing to it individually.
            int rslt = 0;
            Writer.Write(FILEVER);
            {
                Writer.Write((byte)this.type);
                rslt = Writer.Write(this.Hier_Ext_ItemID);
                Writer.Write(this.express_ID);
                Writer.Write(this.express_Object_ID);
                Writer.Write(this.isLink);
                rslt += Writer.Write(this.filename);
                rslt += Writer.Write(this.name);
                rslt += Writer.Write(this.doctype);
                rslt += Writer.Write(this.pageTopic);
            }
            // Adds a fixed 10 to the summed string results.
            return 10 + rslt;
        }

        #region XML import

        /// <summary>
        /// Called once per element name s. It returns true when the element was consumed and false
        /// so the caller can handle names it does not know. Apart from Hier_Ext_ItemID, fields are
        /// set directly, so importing flags no changes for them.
        /// </summary>
        public bool Import(MlReader r, string s)
        {
            if (s == "ReferenceObject")
            {
                // Enum.Parse throws on a name that is not a ReferenceObject member.
                this.type = (ReferenceObject)Enum.Parse(typeof(ReferenceObject), r.ReadString(s));
            }
            else if (s == "Hierarchy_External_ItemID")
            {
                this.Hier_Ext_ItemID = r.ReadString(s);
            }
            else if (s == "eXpress_ID")
            {
                this.express_ID = r.ReadInt32(s);
            }
            else if (s == "eXpress_FeatureID")
            {
                this.express_Object_ID = r.ReadInt32(s);
            }
            else if (s == "IsLink")
            {
                this.isLink = r.ReadBoolean(s);
            }
            else if (s == "FileName")
            {
                this.filename = r.ReadString(s);
            }
            else if (s == "Name")
            {
                this.name = r.ReadString(s);
            }
            else if (s == "DocumentType")
            {
                this.doctype = r.ReadString(s);
            }
            else if (s == "PageTopic" || s == "Texis_PageTopic")
            {
                // Two element names fill the page topic, but WriteXml only emits PageTopic.
                this.pageTopic = r.ReadString(s);
            }
            else
            {
                return false;
            }
            return true;
        }

        #endregion

        #region XML Export

        /// <summary>
        /// Element names match those Import recognizes, so the output can be read back. The type is
        /// written as its enum name and the boolean as True or False.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter Writer)
        {
            Writer.WriteStartElement("Reference");

            Writer.WriteElementString("ReferenceObject", this.type.ToString());
            Writer.WriteElementString("Hierarchy_External_ItemID", this.Hier_Ext_ItemID);
            Writer.WriteElementString("eXpress_ID", this.express_ID.ToString());
            Writer.WriteElementString("eXpress_FeatureID", this.express_Object_ID.ToString());
            Writer.WriteElementString("IsLink", this.isLink.ToString());
            Writer.WriteElementString("FileName", this.filename);
            Writer.WriteElementString("Name", this.name);
            Writer.WriteElementString("DocumentType", this.doctype);
            Writer.WriteElementString("PageTopic", this.pageTopic);

            Writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Opens the referenced file in an external program; any failure in the lookup or the
        /// launch is shown to the user in a message box instead of being thrown.
        /// </summary>
        public void OpenWithAssociatedProgram(string rootdir)
        {
            string docName = this.filename;
            // Linked references store a path relative to rootdir; Path.Combine returns the
            // filename unchanged if it is already rooted.
            if (this.isLink)
            {
                docName = Path.Combine(rootdir, docName);
            }
            try
            {
                // Files with this extension get a custom launch that passes a page or topic; any
                // other file is handed to the shell by name.
                if (Path.GetExtension(docName).ToLower() == ".ext")
                {
                    // Looks up the program registered for the extension so its command verbs can
                    // be read.
                    ProgramAssociationInfo info = new ProgramAssociationInfo(new FileAssociationInfo(Path.GetExtension(docName)).ProgID);
                    int page;

                    string viewerURL;
                    // A numeric page topic goes through the resource format string with the page
                    // and the path, so "12" passes page 12. Anything else is used as a plain
                    // prefix: "Intro" with a.ext yields "Intro a.ext".
                    if (int.TryParse(this.pageTopic, out page))
                    {
                        viewerURL = string.Format(ObjectTexts.Props_File_Pagen, page, docName);
                    }
                    else
                    {
                        viewerURL = string.Format("{0} {1}", this.pageTopic, docName);
                    }
                    string verb = string.Empty;
                    ProgramVerb[] verbs = info.Verbs;

                    if (verbs.Length > 0)
                    {
                        // The first verb's command string is used as the program to start.
                        verb = verbs[0].Command;
                        if (verb.ToLower().Contains("YOURFILESHERE"))
                        {
                            int pos = verb.ToLower().IndexOf("YOURFILESHERE");
                            int end = pos + "YOURFILESHERE".Length;
                            if (verb[end] == '"')
                            {
                                verb = verb.Substring(0, end + 1);
                            }
                            else
                            {
                                verb = verb.Substring(0, end);
                            }
                        }
                    }
                    else
                    {
                        // With no registered verbs, the document itself is started with the built
                        // argument string.
                        verb = docName;
                    }
                    System.Diagnostics.Process.Start(verb, viewerURL);
                }
                else
                {
                    System.Diagnostics.Process.Start(docName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                    ObjectTexts.ObjInvalidFileLink, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern: releases the event subscriptions, then tells the GC no
        /// finalizer run is needed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches each handler through the remove accessor, iterating over a copy of the
                // invocation list so removing handlers cannot disturb the loop. With disposing
                // false, nothing happens.
                if (this.UpdateStateChanged != null)
                {
                    Delegate[] handlers =
                        this.UpdateStateChanged.GetInvocationList();

                    for (int i = 0; i < handlers.Length; i++)
                    {
                        EventHandler temp_dlg =
                            (EventHandler)handlers[i];
                        this.StateChanged -= temp_dlg;
                    }
                }
            }
        }

        #endregion
    }
}
