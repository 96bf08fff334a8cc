/*
 * Defines the shared base for info designs: a name, display and usage settings and a list of info
 * descriptions, all stored in both a binary project format and XML. Changing a setting through its
 * property sets UpdateRequired, which raises StateChanged, and a Name change also raises
 * NameChangedEvent. The list's own events are forwarded only after SetupEvents runs, which happens
 * in the bool constructor when asked and always at the end of Read. Write and Read must handle the
 * fields in the same order, as must WriteXml and Import with their element names.
 */
using System;
using EVRALIX.Serialization;
using System.ComponentModel;
using EVRALIX.Project.Text;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Info
{
    public abstract class InfoDesign : IDSISerializer, IXmlReader, IDisposable, INameChanged
    {
        /// <summary>
        /// Written as the first value of every binary record; Read consumes it but does not check
        /// it.
        /// </summary>
        private static readonly short FILEVER = 5;

        /// <summary>
        /// Each subclass must report which kind of info design it is.
        /// </summary>
        public abstract InfoType InfoType
        {
            get;
        }

        public event EventHandler StateChanged;

        /// <summary>
        /// Used by the UpdateRequired setter, so it fires on every assignment, including ones that
        /// set false.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                this.StateChanged(this, e);
        }

        public event EventHandler NameChangedEvent;

        private void OnNameChanged(EventArgs e)
        {
            if (NameChangedEvent != null)
                this.NameChangedEvent(this, e);
        }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                // The guard means setting the same name again raises no events and leaves
                // UpdateRequired as it was.
                if (name != value)
                {
                    name = value;
                    UpdateRequired = true;
                    OnNameChanged(EventArgs.Empty);
                }
            }
        }

        private InfoDisplayType infoDisplayType;
        public InfoDisplayType InfoDisplayType
        {
            get { return infoDisplayType; }
            set
            {
                if (infoDisplayType != value)
                {
                    infoDisplayType = value;
                    UpdateRequired = true;
                }
            }
        }

        private bool displayName;
        public bool DisplayName 
        {
            get { return displayName; }
            set
            {
                if (displayName != value)
                {
                    displayName = value;
                    UpdateRequired = true;
                }
            }
        }

        private DisplayLocation nameLocation;
        public DisplayLocation NameLocation
        {
            get { return nameLocation; }
            set
            {
                if (nameLocation != value)
                {
                    nameLocation = value;
                    UpdateRequired = true;
                }
            }
        }

        private bool displayDescription;
        public bool DisplayDescription
        {
            get { return displayDescription; }
            set
            {
                if (displayDescription != value)
                {
                    displayDescription = value;
                    UpdateRequired = true;
                }
            }
        }

        private DisplayLocation descriptionLocation;
        public DisplayLocation DescriptionLocation
        {
            get { return descriptionLocation; }
            set
            {
                if (descriptionLocation != value)
                {
                    descriptionLocation = value;
                    UpdateRequired = true;
                }
            }
        }

        private InfoPanelUsage usage;
        public InfoPanelUsage Usage
        {
            get { return usage; }
            set
            {
                if (usage != value)
                {
                    usage = value;
                    UpdateRequired = true;
                }
            }
        }

        private InfoDescriptionType descriptionType;

        public InfoDescriptionCollection InfoList
        {
            get;
            private set;
        }

        /// <summary>
        /// Protected so subclasses can change the flag without raising StateChanged, as
        /// RefreshState and InitializeDefaults do.
        /// </summary>
        protected bool updateRequired;
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // No equality check: assigning the current value still raises StateChanged.
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Marks the design for update directly through the field, so StateChanged is not raised
        /// here, then resets the list items.
        /// </summary>
        public void RefreshState()
        {
            updateRequired = true;
            InfoList.ResetItems();
        }

        public InfoDesign()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Passing false builds an object whose list events are not forwarded until Read calls
        /// SetupEvents.
        /// </summary>
        public InfoDesign(bool setEvents): this()
        {
            if (setEvents)
                this.SetupEvents();
        }

        /// <summary>
        /// Ties the current InfoList instance to this object: item changes surface as
        /// InfoListChanged, and list state changes set UpdateRequired. Whenever InfoList is
        /// replaced, this must run again for the new instance.
        /// </summary>
        private void SetupEvents()
        {
            InfoList.ItemsChanged += new EventHandler(InfoList_CollectionChanged);
            InfoList.StateChanged += new EventHandler(InfoList_UpdateStateChanged);
        }

        /// <summary>
        /// Assigns the backing fields rather than the properties, so no events fire while defaults
        /// are set. A fresh InfoList is created here, so the parameterless constructor leaves a
        /// list with no handlers attached.
        /// </summary>
        public virtual void InitializeDefaults()
        {
            name = string.Empty;
            infoDisplayType = InfoDisplayType.Program;
            displayName = false;
            nameLocation = DisplayLocation.Tooltip;
            displayDescription = false;
            descriptionLocation = DisplayLocation.Tooltip;
            updateRequired = true;
            InfoList = new InfoDescriptionCollection();
            usage = InfoPanelUsage.General;
        }

        public void Dispose()
        {
            this.ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing is released; with true, every subscriber of the two events
        /// is removed and the list collection is reset.
        /// </summary>
        public void ReleaseResources(bool disposing)
        {
            if (!disposing)
                return;

            if (StateChanged != null)
            {
                // The invocation list is copied into an array first, so removing handlers inside
                // the loop does not affect the iteration.
                Delegate[] dels = StateChanged.GetInvocationList();
                for (int i = 0; i < dels.Length; i++)
                {
                    EventHandler del = (EventHandler)dels[i];
                    this.StateChanged -= del;
                }
            }

            if (NameChangedEvent != null)
            {
                Delegate[] dels = NameChangedEvent.GetInvocationList();
                for (int i = 0; i < dels.Length; i++)
                {
                    EventHandler del = (EventHandler)dels[i];
                    this.NameChangedEvent -= del;
                }
            }

            InfoList.ResetCollection();
        }

        private void InfoList_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        public event EventHandler InfoListChanged;

        private void OnInfoListCollectionChanged(EventArgs e)
        {
            if (InfoListChanged != null)
                this.InfoListChanged(this, e);
        }

        private void InfoList_CollectionChanged(object sender, EventArgs e)
        {
            OnInfoListCollectionChanged(EventArgs.Empty);
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Fields are read in exactly the order Write emits them; enums come back from single
        /// bytes. Fields are set directly, so neither UpdateRequired nor any event is touched.
        /// </summary>
        public virtual void Read(ProjectReader reader)
        {
            // Reads the format version only to move past it.
            reader.ReadInt16();

            name = reader.ReadString();
            infoDisplayType = (InfoDisplayType)reader.ReadByte();
            // The old list is reset before being replaced by the deserialized one.
            if(InfoList != null)
                InfoList.ResetCollection();
            InfoList = reader.ReadObject<InfoDescriptionCollection>();
            displayName = reader.ReadBoolean();
            nameLocation = (DisplayLocation)reader.ReadByte();
            displayDescription = reader.ReadBoolean();
            descriptionLocation = (DisplayLocation)reader.ReadByte();
            this.usage = (InfoPanelUsage)reader.ReadByte();

            // The list was just replaced, so its events must be hooked again for changes to reach
            // this object.
            SetupEvents();
        }

        /// <summary>
        /// Returns a byte count made up of the writer's results for the name and the list plus the
        /// fixed fields; the order here defines the format Read expects.
        /// </summary>
        public virtual int Write(ProjectWriter writer)
        {
            int count = 0;

            // FILEVER is a short, so this writes two bytes that count toward the fixed part of the
            // size.
            writer.Write(FILEVER);
            count += writer.Write(name);
            writer.Write((byte)infoDisplayType);
            count += writer.Write(InfoList);
            writer.Write(displayName);
            writer.Write((byte)nameLocation);
            writer.Write(displayDescription);
            writer.Write((byte)descriptionLocation);
            writer.Write((byte)usage);

            // The returned size counts only the string and list byte counts from the writer, plus
            // 8 for the fixed fields written without counting them. Changing the field list means
            // changing this constant.
            return count + 8;
        }

        /// <summary>
        /// Handles one XML node per call: if the node at xPath matches a known element, the
        /// matching field is set and true is returned; otherwise false lets the caller, or a
        /// subclass override, try other elements.
        /// </summary>
        public virtual bool Import(MlReader kit, string xPath)
        {
                if (kit.NodeMatch(xPath, "Name"))
                {
                    name = kit.getNodeText(xPath);
                }
                else if (kit.NodeMatch(xPath, "InfoDisplayType"))
                {
                    infoDisplayType = InfoDisplayTypeClass.FromStringValue(kit.getNodeText(xPath));
                }
                else if (kit.NodeMatch(xPath, "InfoList"))
                {
                    // Each matching InfoList node adds one item, so repeated nodes build the list
                    // one entry at a time without clearing items already there.
                    InfoList.AddItem(kit.ReadClassData<InfoDescription>(xPath));
                }
                else if (kit.NodeMatch(xPath, "DescriptionNameLocation"))
                {
                    // The element name DescriptionNameLocation holds the DisplayName flag,
                    // matching what WriteXml writes.
                    displayName = kit.ReadValue(xPath, displayName);
                }
                else if (kit.NodeMatch(xPath, "NameLocation"))
                {
                    nameLocation = DisplayLocationClass.FromStringValue(kit.getNodeText(xPath));
                }
                else if (kit.NodeMatch(xPath, "DescriptionDescriptionLocation"))
                {
                    // Likewise, DescriptionDescriptionLocation holds the DisplayDescription flag.
                    displayDescription = kit.ReadValue(xPath, displayDescription);
                }
                else if (kit.NodeMatch(xPath, "DescriptionLocation"))
                {
                    descriptionLocation = DisplayLocationClass.FromStringValue(kit.getNodeText(xPath));
                }
                else if (kit.NodeMatch(xPath, "Usage"))
                {
                    this.usage = InfoPanelUsageClass.FromStringValue(kit.getNodeText(xPath));
                }
                else
                    return false;

                return true;
        }


        /// <summary>
        /// Element names here must match those tested in Import for a written design to be read
        /// back; the list writes its own elements.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("InfoDisplayType", infoDisplayType.GetStringValue());
            InfoList.WriteItemsXml(writer);
            // bool.ToString writes "True" or "False", which Import reads back through ReadValue.
            writer.WriteElementString("DescriptionNameLocation", displayName.ToString());
            writer.WriteElementString("NameLocation", nameLocation.GetStringValue());
            writer.WriteElementString("DescriptionDescriptionLocation", displayDescription.ToString());
            writer.WriteElementString("DescriptionLocation", descriptionLocation.GetStringValue());
            writer.WriteElementString("Usage", usage.GetStringValue());
        }
    }
}
