using System;
using System.Xml;

using EVRALIX.Events;
using EVRALIX.Reports;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Info
{
    /// <summary>
    /// Stores information that describes a particular piece of information in our project. This includes the name	
    /// and description of the information, as well as the location within the project that it came from. This class
    /// is the key to informing the user about what the displayed information actually means.
    /// </summary>
    public class InfoDescription : IDSISerializer, IXmlReader, IDisposable, IComparable<InfoDescription>
    {
        /// <summary>
        /// Stores various sources for an InfoDescription object. For example, an InfoDescription might be in
        /// Trees or Tables or FLTable files, and this class stores the source of the object that
        /// is described by a given InfoDescription object.
        /// </summary>
        public InfoDescriptionSource Source
        {
            get { return source; }
            set
            {
                if (source != value)
                {
                    PropertyChangedArgs args = new PropertyChangedArgs("Source", source, value);
                    // The flag is only set when the source reference really changed and its event
                    // handlers were moved over to the new one.
                    if (SetSourceAndEvents(value))
                        UpdateRequired = true;

                    // The change is reported even when SetSourceAndEvents returned false, because
                    // the outer comparison already found the values different.
                    OnPropertyChanged(args);
                }
            }
        }

        private void source_PropertyChanged(object sender, PropertyChangedArgs e)
        {
                // Property changes from the source are passed on unchanged, so listeners see the
                // source's own name and values with this object as the sender.
                OnPropertyChanged(e);
        }
        private void source_UpdateStateChanged(object sender, EventArgs e)
        {
                // Any state change in the source marks this description as needing an update,
                // whatever the source's new state is.
                UpdateRequired = true;
        }


        /// <summary>
        /// Stores the name of a piece of information that needs to be explained to the user.
        /// Example: The "Threat Time" segment descriptions in the Information panel correspond
        /// to the column header entry and other descriptive strings.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }

            set
            {
                if (displayName != value)
                {
                    PropertyChangedArgs args = new PropertyChangedArgs("DisplayName", displayName, value);
                    // UpdateRequired is set before the change is reported, so StateChanged
                    // listeners run before PropertyChangedEvent listeners.
                    UpdateRequired = true;
                    displayName = value;
                    OnPropertyChanged(args);
                }
            }
        }

        /// <summary>
        /// Stores a more detailed description of the piece of information being described. Stores a description that
        /// might span multiple sentences or even multiple paragraphs. This allows the "display name" to be as descriptive
        /// as necessary.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                if (description != value)
                {
                    PropertyChangedArgs args = new PropertyChangedArgs("Description", description, value);
                    description = value;
                    UpdateRequired = true;
                    OnPropertyChanged(args);
                }
            }
        }

        /// <summary>
        /// Stores a piece of information that describes the category of analysis performed by a particular
        /// object whose tags are described.
        /// </summary>
        public string Category
        {
            get
            {
                return category;
            }

            set
            {
                if (category != value)
                {
                    PropertyChangedArgs args = new PropertyChangedArgs("Category", category, value);
                    category = value;
                    UpdateRequired = true;
                    OnPropertyChanged(args);
                }
            }
        }

        /// <summary>
        /// Represents which view within DesignViewer this object comes from.
        /// </summary>
        public ItemContext Context
        {
            get
            {
                return context;
            }

            set
            {
                if (context != value)
                {
                    PropertyChangedArgs args = new PropertyChangedArgs("Context", context, value);
                    UpdateRequired = true;
                    context = value;
                    OnPropertyChanged(args);
                }
            }
        }

        /// <summary>
        /// An integer value that represents the order that this description should appear with respect to other descriptions
        /// from within the same template.
        /// </summary>
        public int SortOrder
        {
            get
            {
                return sortOrder;
            }

            set
            {
                if (sortOrder != value)
                {
                    PropertyChangedArgs args = new PropertyChangedArgs("SortOrder", sortOrder, value);
                    UpdateRequired = true;
                    sortOrder = value;
                    OnPropertyChanged(args);
                }
            }
        }

        /// <summary>
        /// Indicates whether this InfoDescription object is completely initialized or not.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                // StateChanged is raised only on a real change of the flag, so setting it to its
                // current value is silent.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        //-----------------------------------------------------------------------------------------------------------------
        public void MarkUpdateRequired()
        {
            // The field is written directly, so no StateChanged event is raised here.
            updateRequired = false;
        }

        //-----------------------------------------------------------------------------------------------------------------
        public event EventHandler StateChanged                  = null;
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        //-----------------------------------------------------------------------------------------------------------------
        public event PropertyChangedHandler PropertyChangedEvent = null;
        private void OnPropertyChanged(PropertyChangedArgs e)
        {
            if (PropertyChangedEvent != null)
                PropertyChangedEvent(this, e);
        }

        //-----------------------------------------------------------------------------------------------------------------
        private static readonly short   FILEVER                 = 0x0001;

        private InfoDescriptionSource   source                  = null;
        
        private string                  displayName             = null;
        private string                  description             = null;
        private string                  category                = null;
        private ItemContext             context                 = default(ItemContext);
        private int                     sortOrder               = 0;
        private bool                    updateRequired          = false;

        //-----------------------------------------------------------------------------------------------------------------
        public InfoDescription()
        {
            // Strings start out empty rather than null, so WriteXml and Write get a value even for
            // an unset description.
            InitializeDefaults();
        }

        //-----------------------------------------------------------------------------------------------------------------
        public InfoDescription(SourceType sourceType)
        {
            InitializeDefaults();
            // The source is attached without raising events or setting UpdateRequired, so a new
            // object starts with no update pending.
            SetSourceAndEvents(new InfoDescriptionSource(sourceType));
        }


        /// <summary>
        /// Initializes objects to their default state.
        /// </summary>
        public void InitializeDefaults()
        {
            // The source is dropped without detaching its handlers, so this is only used before a
            // source is attached.
            source          = null;
            displayName     = string.Empty;
            description     = string.Empty;
            context         = default(ItemContext);
            sortOrder       = 0;
            updateRequired  = false;
            category        = string.Empty;
        }

        /// <summary>
        /// This method will release as many objects managed by this object as possible. This method can be
        /// called as many times as necessary. Any objects accessed after this method has been called will
        /// result in an exception being thrown.
        /// </summary>
        public void Dispose()
        {
            ReleaseResources(true);
            DisposeHelper.SetNullAndSupressFinalize(this);
        }

        //-----------------------------------------------------------------------------------------------------------------
        public void ReleaseResources(bool disposing)
        {
            if (disposing)
            {
                // Each handler is removed one by one so subscribers no longer keep this object
                // alive.
                if (StateChanged != null)
                {
                    foreach (EventHandler handler in StateChanged.GetInvocationList())
                        StateChanged -= handler;
                }

                if (PropertyChangedEvent != null)
                {
                    foreach (PropertyChangedHandler handler in PropertyChangedEvent.GetInvocationList())
                        PropertyChangedEvent -= handler;
                }

                // This object owns its source and disposes it here, so a source must not be shared
                // with another description.
                if (source != null)
                {
                    // Release any existing objects.
                    source.Dispose();
                    source = null;
                }
            }
        }



        //-----------------------------------------------------------------------------------------------------------------
        private bool SetSourceAndEvents(InfoDescriptionSource value)
        {
            // Returns true only when the reference changed. Handlers come off the old source
            // before the new one is stored so the old source no longer reaches this object.
            if (source != value)
            {
                if (source != null)
                {
                    source.StateChanged              -= new EventHandler(source_UpdateStateChanged);
                    source.PropertyChangedHandlers   -= new PropertyChangedHandler(source_PropertyChanged);
                }

                source  = value;

                if (source != null)
                {
                    source.StateChanged              += new EventHandler(source_UpdateStateChanged);
                    source.PropertyChangedHandlers   += new PropertyChangedHandler(source_PropertyChanged);
                }


                return true;
            }
            return false;
        }




        //-----------------------------------------------------------------------------------------------------------------
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Source")
            {
                // Reading XML assigns fields directly, so loading neither raises
                // PropertyChangedEvent nor sets UpdateRequired.
                SetSourceAndEvents(reader.ReadClassData<InfoDescriptionSource>(NodeName));
            }
            else if (NodeName == "DisplayName")
            {
                displayName     = reader.ReadIBIT(NodeName);
            }
            else if (NodeName == "Description")
            {
                description     = reader.ReadIBIT(NodeName);
            }
            else if (NodeName == "Category")
            {
                category        = reader.ReadIBIT(NodeName);
            }
            else if (NodeName == "Context")
            {
                context         = ItemContextClass.FromStringValue(reader.ReadIBIT(NodeName));
            }
            else if (NodeName == "SortOrder")
            {
                sortOrder       = reader.ReadInt(NodeName);
            }
            else
            {
                // Returning false tells the reader this node name is not handled here; any element
                // other than these six lands here.
                return false;
            }
            // Indicate that everything was handled properly.
            return true;
        }

        //-----------------------------------------------------------------------------------------------------------------
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("InfoDescription");

            // With no source, no source element is written, so a later XML import leaves the
            // source as it was.
            if (source != null)
                source.WriteXml(writer);
            writer.WriteElementString("DisplayName",         displayName);
            writer.WriteElementString("Description",         description);
            writer.WriteElementString("Category",            category);
            // Context is written as its string value and read back through
            // ItemContextClass.FromStringValue, so the two conversions must stay matched.
            writer.WriteElementString("Context",             context.GetStringValue());
            writer.WriteElementString("SortOrder",           sortOrder.ToString());

            writer.WriteEndElement();
        }

        //-----------------------------------------------------------------------------------------------------------------
        public void Read(ProjectReader reader)
        {
            // Fields are read in exactly the order Write emits them: header, source, display name,
            // description, category, context byte, sort order. Changing either side alone misreads
            // every later field.
            reader.VerifyHeader();

            // Loading goes through SetSourceAndEvents so the loaded source is hooked to this
            // object's handlers, but no change events are raised and UpdateRequired is left as it
            // was.
            SetSourceAndEvents(reader.ReadObject<InfoDescriptionSource>());
            displayName     = reader.ReadString();
            description     = reader.ReadString();
            category        = reader.ReadString();
            // Context is stored as a single byte, so only ItemContext values from 0 to 255
            // round-trip through the binary format.
            context         = (ItemContext) reader.ReadByte();
            sortOrder       = reader.ReadInt32();
        }

        //-----------------------------------------------------------------------------------------------------------------
        public int Write(ProjectWriter writer)
        {
            int NumBytesWritten = 0;

            // FILEVER is written first so Read can check the header before any field is consumed.
            writer.WriteHeader(FILEVER);

            NumBytesWritten += writer.Write(source);
            NumBytesWritten += writer.Write(displayName);
            NumBytesWritten += writer.Write(description);
            NumBytesWritten += writer.Write(category);
            writer.Write((byte)context);
            writer.Write(sortOrder);
            // The returned count adds 5 for the context byte and the sort order int, whose writes
            // are not counted; the header's bytes are not included in the count.
            return NumBytesWritten + 5;
        }

        //-----------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Returns a string representation of the piece of information being described in this object, which
        /// is specifically the DisplayName property of this object.
        /// </summary>
        /// <returns>A user-friendly representation of this object in the form of a string.</returns>
        public override string ToString()
        {
            // Strings are never null after InitializeDefaults, so lists showing this object get an
            // empty string at worst.
            return DisplayName;
        }

        //-----------------------------------------------------------------------------------------------------------------
        public int CompareTo(InfoDescription other)
        {
            // Ordering uses only SortOrder, so descriptions with equal sort orders compare as
            // equal whatever their names are.
            return this.sortOrder.CompareTo(other.sortOrder);
        }
    }
}
