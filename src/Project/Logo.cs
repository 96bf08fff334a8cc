/*
 * Holds a project logo's settings (file name, whether it shows, and its position) and saves and
 * loads them as binary project data and as XML. Changing any of the three through its property
 * sets UpdateRequired, and only a change of that flag raises StateChanged, so the first edit after
 * a clear fires it. ClearUpdateRequired resets the flag silently. Read and Write must keep the
 * same field order: a version short, the file name, the display flag, then the position as one
 * byte.
 */
using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project
{

    #region Logo Class
    public sealed class Logo : IDSISerializer, IXmlReader
    {
        #region Private Constants
        /// <summary>
        /// Written at the start of each binary record; Read skips it without checking it.
        /// </summary>
        private static readonly short FILEVER = 5;
        #endregion

        #region Events
        public event EventHandler StateChanged;

        void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null) StateChanged(this, e);
        }
        #endregion

        #region Public Properties
        private string filename;
        public string Filename
        {
            get { return filename; }
            set
            {
                // Only a real change marks an update, so assigning the same name again does
                // nothing.
                if (filename != value)
                {
                    filename = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Logo will print if the Display flag is set to true.
        /// </summary>
        private bool display;
        public bool Display
        {
            get { return display; }
            set
            {
                if (display != value)
                {
                    display = value;
                    UpdateRequired = true;
                }
            }
        }

        private LogoPosition position;
        public LogoPosition Position
        {
            get { return position; }
            set
            {
                if (position != value)
                {
                    position = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Sets the field directly, so clearing raises no StateChanged, unlike setting
        /// UpdateRequired to false.
        /// </summary>
        public void ClearUpdateRequired()
        {
            updateRequired = false;
        }

        private bool updateRequired;
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                // Once the flag is true, further property edits raise nothing until it is cleared.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Constructors

        public Logo()
        {
            ResetDefaults();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Assigns fields directly, so resetting neither marks an update nor raises StateChanged.
        /// </summary>
        public void ResetDefaults()
        {
            filename = string.Empty;
            position = LogoPosition.BottomCenter;
            display = true;
        }

        public void Refresh()
        {
            // With true, every StateChanged handler is removed before the project changes are
            // posted.
            DetachStateHandlers(true);
            Notifications.PostProjectChanges();
        }

        public void DetachStateHandlers(bool onlyrequiredupdate)
        {
            System.Delegate[] delArray;
            EventHandler singleHandler;
            int index;

            // With false, no handler is removed.
            if (onlyrequiredupdate)
            {
                if (StateChanged != null)
                {
                    // Looping over this copy of the invocation list lets handlers be removed one
                    // by one while the event itself changes.
                    delArray = StateChanged.GetInvocationList();
                    for (index = 0; index < delArray.Length; index++)
                    {
                        singleHandler = (EventHandler)delArray[index];
                        StateChanged -= singleHandler;
                    }
                }
            }
        }

        /// <summary>
        /// Fields are assigned directly, so loading marks no update and raises no event; the
        /// leading version short is read and discarded.
        /// </summary>
        public void Read(ProjectReader aStrm)
        {
            //Read file...
            aStrm.ReadInt16();
            filename = aStrm.ReadString();
            display = aStrm.ReadBoolean();
            // The byte is cast straight to the enum, matching the cast in Write.
            position = (LogoPosition)aStrm.ReadByte();
        }
        

        public int Write(ProjectWriter aStrm)
        {
            int i;

            //Write file...
            aStrm.WriteInt16(FILEVER);
            i = aStrm.WriteString(filename);
            aStrm.WriteBoolean(display);
            aStrm.WriteByte((byte)position);
            // Returned size adds 2 for the version, 1 each for the flag and position, and the
            // name's size from WriteString; a name counted as 10 gives 14.
            return sizeof(short) + sizeof(bool) + sizeof(byte) + i;
        }

        public override string ToString()
        {
            return "Logo= " + filename;
        }

        #endregion

        #region IOLib Interface
        public void WriteXml(System.Xml.XmlWriter aStrm, string Corder)
        {
            aStrm.WriteStartElement(Corder);
            aStrm.WriteElementString(VXmlStringDefinitions.Xml_Logo_Filename, filename);
            aStrm.WriteElementString(VXmlStringDefinitions.Xml_Logo_Display, System.Xml.XmlConvert.ToString(display));
            // Position is stored by enum name, which Import turns back with Enum.Parse.
            aStrm.WriteElementString(VXmlStringDefinitions.Xml_Logo_Position, position.ToString());
            aStrm.WriteEndElement();
        }

        /// <summary>
        /// Returns false for an element name it does not handle, leaving that element unread.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == VXmlStringDefinitions.Xml_Logo_Filename)
            {
                filename = reader.ReadElementString(NodeName);
            }
            else if (NodeName == VXmlStringDefinitions.Xml_Logo_Display)
            {
                // The second argument is passed with the element name when reading the display
                // flag.
                display = reader.ReadElementString(NodeName, false);
            }
            else if (NodeName == VXmlStringDefinitions.Xml_Logo_Position)
            {
                // Enum.Parse throws if the text is not a LogoPosition name.
                position = (LogoPosition)Enum.Parse(typeof(LogoPosition), reader.ReadElementString(NodeName));
            }
            else
                return false;
            return true;
        }
        #endregion        
    }
    #endregion
}
