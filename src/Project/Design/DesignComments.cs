/*
 * Holds the descriptive comments (title, revision, status, contact, description) attached to a
 * design item or object, and tracks whether they have changed since the flag was last cleared.
 * Property setters mark the instance dirty, and the dirty flag raises StateChanged only when it
 * flips. The instance can be saved in two binary layouts and in XML, and loaded back from each.
 * Loading writes the backing fields directly, so a freshly read instance does not report itself as
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project;
using EVRALIX.Project.IDs;

using EVRALIX.Reports;

using EVRALIX.DataConverters;

namespace EVRALIX.Project.Design
{
  public class DesignComments : IDSISerializer, IID, IXmlReader, IDSIEmbeddedSerializer
  {
    #region Members
    public int parent_Item_ID;
    public int parent_Object_ID;
    public string title;
    public string revision;
    public string status;
    public string contact;
    public string description;
    /// <summary>
    /// Set through UpdateRequired, which raises StateChanged, or reset quietly by Initialize and
    /// ClearUpdateRequired.
    /// </summary>
    private bool updateRequired;
    #endregion
    #region Events
    private EventHandler UpdateStateChanged;
    public event EventHandler StateChanged
    {
      add 
      {
        EventHandler previousHandler;
        EventHandler updateStateChanged = this.UpdateStateChanged;
        // Lock-free subscribe: the combined delegate is stored only if the field still holds the
        // delegate read at the start; if another thread changed it meanwhile, the loop retries
        // with the newer value so no subscription is lost.
        do
        {
          previousHandler = updateStateChanged;
          EventHandler newHandler = (EventHandler) Delegate.Combine(previousHandler, value);
          updateStateChanged = Interlocked.CompareExchange<EventHandler>(ref this.UpdateStateChanged, newHandler, previousHandler);
        }
        while (updateStateChanged != previousHandler);
      }
      remove 
      {
        EventHandler previousHandler;
        EventHandler updateStateChanged = this.UpdateStateChanged;
        // Same compare-and-swap retry as in add, so concurrent unsubscribes do not overwrite each
        // other.
        do
        {
          previousHandler = updateStateChanged;
          EventHandler newHandler = (EventHandler) Delegate.Remove(previousHandler, value);
          updateStateChanged = Interlocked.CompareExchange<EventHandler>(ref this.UpdateStateChanged, newHandler, previousHandler);
        }
        while (updateStateChanged != previousHandler);
      }
    }

    private void OnUpdateStateChanged(EventArgs e)
    {
      if (this.UpdateStateChanged != null)
      {
        this.UpdateStateChanged(this, e);
      }
    }
    #endregion
    #region Properties
    public int Parent_Item_ID
    {
      get { return parent_Item_ID; }
      // Marks the instance dirty only when the value actually differs, so assigning the current
      // value again raises no event.
      set
      {
        if (this.parent_Item_ID != value)
        {
          parent_Item_ID = value;
          UpdateRequired = true;
        }
      }
    }
    public int Parent_Object_ID
    {
      get { return parent_Object_ID; }
      set
      {
        if (this.parent_Object_ID != value)
        {
          parent_Object_ID = value;
          UpdateRequired = true;
        }
      }
    }
    public string Title
    {
      get { return title; }
      set
      {
        // Ordinal comparison, so a change of letter case alone counts as an edit and sets the
        // dirty flag.
        if (!string.Equals(this.title, value, StringComparison.Ordinal))
        {
          title = value;
          UpdateRequired = true;
        }
      }
    }
    public string Revision
    {
      get { return revision; }
      set
      {
        if (!string.Equals(this.revision, value, StringComparison.Ordinal))
        {
          revision = value;
          UpdateRequired = true;
        }
      }
    }
    public string Status
    {
      get { return status; }
      set
      {
        if (!string.Equals(this.status, value, StringComparison.Ordinal))
        {
          status = value;
          UpdateRequired = true;
        }
      }
    }
    public string Contact
    {
      get { return contact; }
      set
      {
        if (!string.Equals(this.contact, value, StringComparison.Ordinal))
        {
          contact = value;
          UpdateRequired = true;
        }
      }
    }
    public string Description
    {
      get { return description; }
      set
      {
        if (!string.Equals(this.description, value, StringComparison.Ordinal))
        {
          description = value;
          UpdateRequired = true;
        }
      }
    }
    public bool HasData
    {
      get
      {
        // Only the five text fields count; an instance with parent IDs set but all strings null or
        // empty reports no data.
        return ((!string.IsNullOrEmpty(Title) ||
          !string.IsNullOrEmpty(Revision) ||
          !string.IsNullOrEmpty(Status) ||
          !string.IsNullOrEmpty(Contact) ||
          !string.IsNullOrEmpty(Description)));
      }
    }
        #endregion

        #region IID Members

        public int ID
        {
            get
            {
                // An object parent takes precedence over an item parent: with Parent_Object_ID 12
                // and Parent_Item_ID 7 this returns 12, and with Parent_Object_ID 0 it returns 7.
                if (Parent_Object_ID != 0)
                    return Parent_Object_ID;
                else return Parent_Item_ID;
            }
            // Assignments are ignored; the ID is always derived from the two parent IDs.
            set
            {

            }
        }
        public string Name
        {
            get
            {
                return Description;
            }
            set
            {
              // Goes through the Description property, so renaming marks the instance dirty like
              // any other edit.
              Description = value;
            }
        }

        #endregion

        #region UpdateRequired Members

        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
              // The event fires only on a transition, so repeated edits raise one notification
              // until the flag is cleared again.
              if (this.updateRequired != value)
              {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
              }
            }
        }

        /// <summary>
        /// Clear the update flag without raising the state event.
        /// </summary>
        public void ClearUpdateRequired()
        {
            updateRequired = false;
        }

        #endregion

        /// <summary>
        /// Written as the leading short of each binary layout; both readers skip that value without
        /// checking it.
        /// </summary>
        private static readonly short FILEVER = 05;
        private static readonly short EmbeddedFILEVER = 05;


        #region ctor
        /// <summary>
    /// New DesignComments instance.
    /// </summary>
    public DesignComments()
    {
            Initialize();
    }
        /// <summary>
        /// Initialize instance.
        /// </summary>
        public void Initialize()
        {
            // Fields are set directly rather than through the properties, so resetting neither
            // marks the instance dirty nor raises StateChanged.
            parent_Item_ID = 0;
            parent_Object_ID = 0;
            title = string.Empty;
            revision = string.Empty;
            status = string.Empty;
            contact = string.Empty;
            description = string.Empty;
            updateRequired = false;
        }
        #endregion

        #region IDSISerializer Members

        public void Read(ProjectReader reader)
        {
            // Consumes the version short without using it; the remaining reads must stay in the
            // same order as the writes in Write.
            reader.GetShort();
            // Loading bypasses the setters, so reading does not set UpdateRequired.
            parent_Item_ID = reader.GetInt32();
            parent_Object_ID = reader.GetInt32();
            title = reader.GetString();
            revision = reader.GetString();
            status = reader.GetString();
            contact = reader.GetString();
            description = reader.GetString();
        }

        public int Write(ProjectWriter writer)
        {
            // Field order here defines the binary layout that Read expects: version, item ID,
            // object ID, then the five strings.
            writer.Write(FILEVER);
            int bytesNeeded = 0;
            writer.Write(Parent_Item_ID);
            writer.Write(Parent_Object_ID);
            bytesNeeded += writer.Write(Title);
            bytesNeeded += writer.Write(Revision);
            bytesNeeded += writer.Write(Status);
            bytesNeeded += writer.Write(Contact);
            bytesNeeded += writer.Write(Description);
            // The returned size is 2 plus the sums reported by the five string writes; the two
            // integer writes add nothing to it.
            return 2 + bytesNeeded;
        }
        #endregion

        #region IDSIEmbeddedSerializer Members

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            // Identical layout to Read; the embedded format differs only in which version constant
            // its writer emits.
            reader.GetShort();
            parent_Item_ID = reader.GetInt32();
            parent_Object_ID = reader.GetInt32();
            title = reader.GetString();
            revision = reader.GetString();
            status = reader.GetString();
            contact = reader.GetString();
            description = reader.GetString();
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.Write(EmbeddedFILEVER);
            int bytesNeeded = 0;
            writer.Write(Parent_Item_ID);
            writer.Write(Parent_Object_ID);
            // The first string write initialises the running total, giving the same result as
            // adding to zero.
            bytesNeeded = writer.Write(Title);
            bytesNeeded += writer.Write(Revision);
            bytesNeeded += writer.Write(Status);
            bytesNeeded += writer.Write(Contact);
            bytesNeeded += writer.Write(Description);
            return 2 + bytesNeeded;
        }

        #endregion

        #region Misc Methods

        public override string ToString()
        {
            // Returns the title, which may be an empty string after Initialize.
            return Title;
        }
        #endregion

        #region IXmlReader Members

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Returns true when the node name is one of this class's fields, so the caller can
            // hand unrecognised nodes to other readers.
            if (NodeName == EVRALIXXmlFiles.ParentItemID)
            {
                // The XML text is turned into an integer ID through the shared project loader, so
                // that loader must be set up before import.
                parent_Item_ID = ProjectLoader.loader.FindItemIntID(reader.ReadString(NodeName));
            }
            else if (NodeName == EVRALIXXmlFiles.ParentObjectID)
            {
                // Object IDs are resolved through the loader's sorted object ID table rather than
                // parsed directly.
                parent_Object_ID = ProjectLoader.loader.SortedObjectIDs.GetObjectKeyFromXmlInt(reader.ReadString(NodeName), null);
            }
            else if (NodeName == EVRALIXXmlFiles.Title)
            {
                title = reader.ReadString(NodeName);
            }
            else if (NodeName == EVRALIXXmlFiles.Revision)
            {
                revision = reader.ReadString(NodeName) ;
            }
            else if (NodeName == EVRALIXXmlFiles.Status)
            {
                status = reader.ReadString(NodeName);
            }
            else if (NodeName == EVRALIXXmlFiles.Contact)
            {
                contact = reader.ReadString(NodeName);
            }
            else if (NodeName == EVRALIXXmlFiles.Description)
            {
              // The description is the only field read as multi-line text, so embedded line breaks
              // are kept.
              description = reader.ReadMultiLine(NodeName);
            }
            else
            {
              // Unknown node: nothing is consumed or changed here.
              return false;
            }
            return true;
        }

        #endregion

        #region Xml Write
        public void WriteXml(System.Xml.XmlWriter writer, string NodeName)
        {
            writer.WriteStartElement(NodeName);
            // Element names match the nodes Import recognises; IDs are written as plain integer
            // text, and empty strings become empty elements.
            writer.WriteElementString(EVRALIXXmlFiles.ParentItemID, Parent_Item_ID.ToString());
            writer.WriteElementString(EVRALIXXmlFiles.ParentObjectID, Parent_Object_ID.ToString());
            writer.WriteElementString(EVRALIXXmlFiles.Title, Title);
            writer.WriteElementString(EVRALIXXmlFiles.Revision, Revision);
            writer.WriteElementString(EVRALIXXmlFiles.Status, Status);
            writer.WriteElementString(EVRALIXXmlFiles.Contact, Contact);
            writer.WriteElementString(EVRALIXXmlFiles.Description, Description);
            writer.WriteEndElement();
        }
        #endregion

    }
}
