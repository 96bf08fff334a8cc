/*
 * Holds a tool's name and version and tracks changes to either through an UpdateRequired flag,
 * which raises an event whenever it flips. The property setters set the flag only on a real
 * change. The constructors and Initialize then reset the field directly, so a new tool starts
 * unflagged. The regular and embedded binary formats have the same layout: a version short
 * followed by the name and the version. WriteXml emits the name and, when present, the version as
 * attributes of one element.
 */
using System;
using System.Resources;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types
{
    public sealed class Tool : IDSISerializer, IDSIEmbeddedSerializer
    {
        #region Accessors

        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    // Assigning the same value again leaves the flag, and so the event, untouched.
                    UpdateRequired = true;
                }
            }
        }

        public string Version
        {
            get { return version; }
            set
            {
                if (version != value)
                {
                    version = value;
                    UpdateRequired = true;
                }
            }
        }

        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // Raising the event only when the value actually changes means subscribers see
                // each transition once, not every assignment.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Backing delegate for the UpdateStateChanged4 event; its add and remove accessors combine
        /// handlers into this field and remove them from it.
        /// </summary>
        private EventHandler UpdateStateChanged;

        public event EventHandler UpdateStateChanged4
        {
            add { UpdateStateChanged = (EventHandler)EventHandler.Combine(UpdateStateChanged, value); }
            remove { UpdateStateChanged = (EventHandler)EventHandler.Remove(UpdateStateChanged, value); }
        }
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }
        #endregion

        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }

        #region Constructors

        public Tool()
        {
            Initialize();
        }

        public Tool(string name, string version)
        {
            Name = name;
            Version = version;
            // The setters above have just set the flag; writing the field directly clears it
            // without raising the event again.
            updateRequired = false;
        }
        #endregion

        #region Implementation of IDSISerializer

        public void Read(ProjectReader reader)
        {
            reader.ReadInt16();

            // Reading goes through the setters, so a stored name or version that differs from the
            // current one marks the tool as needing an update.
            Name = reader.ReadString();
            Version = reader.ReadString();
        }

        public int Write(ProjectWriter writer)
        {
            writer.Write(FILEVER);
            int size;

            size = writer.Write(Name);
            size += writer.Write(Version);

            // Counts the string bytes the writer reports plus two for the version short written
            // first.
            return size + sizeof(short);
        }

        #endregion

        #region Implementation of IDSIEmbeddedSerializer

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.ReadInt16();

            Name = reader.ReadString();
            Version = reader.ReadString();
        }
        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.Write(EmbeddedFILEVER);
            int size;

            size = writer.Write(Name);
            size += writer.Write(Version);

            return size + sizeof(short);
        }

        #endregion

        #region Xml

        public void WriteXml(System.Xml.XmlWriter xmlWriter, string elementName)
        {
            xmlWriter.WriteStartElement(elementName);
            Tracking.WriteAttributeString(xmlWriter, XMLTags.AttrName, Name);
            // An empty version produces no attribute at all rather than an empty one.
            if (!Version.Empty())
                Tracking.WriteAttributeString(xmlWriter, XMLTags.AttrVer, Version);
            Tracking.WriteEndElement(xmlWriter);
        }

        #endregion

        public void Initialize()
        {
            Name = string.Empty;
            Version = string.Empty;
            updateRequired = false;
        }

        #region Internal members

        public bool HasData
        {
            get
            {
                // True only when both name and version are non-empty; a name alone is not enough.
                if (!name.Empty())
                    return !version.Empty();
                return false;
            }
        }
        #endregion

        #region Member Variables

        private string name;
        private static readonly short FILEVER = 5;
        private string version;
        private bool updateRequired;
        private static readonly short EmbeddedFILEVER = 5;
        #endregion
    }
}
