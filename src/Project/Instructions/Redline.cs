/*
 * Holds one redline edit (start and end positions, edit type and detail text) and tracks whether
 * it has changed. Setting any of the four public properties to a different value sets
 * UpdateRequired, and each change of that flag raises StateChanged. Read and Write move the fields
 * through the project binary stream in a fixed order, while Import and WriteXml carry them as
 * named XML elements. The loading paths and Initialize assign the backing fields directly, so they
 * neither set UpdateRequired nor raise the event.
 */
using System;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.DataConverters;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Instructions
{
    /// <summary>
    /// Simple class where you can track a redline update if the 
    /// position is moved. 
    /// </summary>
    public sealed class Redline : IDSISerializer, IXmlReader
    {
        #region Privates
        /// <summary>
        /// Version number handed to BeginWritePDUserType on every Write; Read does not look at it.
        /// </summary>
        private static readonly Int16 FILEVER = 5;

        #endregion
        #region Events

        public event EventHandler StateChanged;

        /// <summary>
        /// With no subscribers the event is null and nothing is invoked.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }
        #endregion
        #region Colection Elements

        private int startPosition;                                  // Starting location of the redline 
        public int StartPosition
        {
            get => this.startPosition;
            set
            {
                // The equality guard means that assigning the current value leaves UpdateRequired
                // untouched; the other three setters follow the same pattern.
                if(this.startPosition != value)
                {
                    this.startPosition = value;
                    this.UpdateRequired = true;
                }
            }
        }
        private int endPosition;                                    // Ending location of the redline
        public int EndPosition
        {
            get => this.endPosition;
            set
            {
                if (this.endPosition != value)
                {
                    this.endPosition = value;
                    this.UpdateRequired = true;
                }
            }
        }

        private EditType editType;                                  // The type of edit made
        public EditType EditType
        {
            get => this.editType;
            set
            {
                if (this.editType != value)
                {
                    this.editType = value;
                    this.UpdateRequired = true;
                }
            }
        }

        private string detail;                                      // Details of the edit
        public string Detail
        {
            get => this.detail;
            set
            {
                if (this.detail != value)
                {
                    this.detail = value;
                    this.UpdateRequired = true;
                }
            }
        }

        private bool updateRequired;
        public bool UpdateRequired
        {
            get => this.updateRequired;
            set
            {
                // The event fires only when the flag actually flips, so two edits in a row raise
                // it once (false to true) until something clears the flag.
                if (this.updateRequired != value)
                {
                    this.updateRequired = value;
                    this.OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Clears the flag through the field rather than the property, so StateChanged is not
        /// raised.
        /// </summary>
        public void RequireUpdate()
        {
            this.updateRequired = false;
        }
        #endregion
        #region Constructor
        public Redline()
        {
            this.Initialize();
        }
        /// <summary>
        /// Assigns fields directly, so resetting a changed instance does not raise StateChanged
        /// even though updateRequired drops to false.
        /// </summary>
        public void Initialize()
        {
            this.startPosition = 0;         // Starting location of the redline 
            this.endPosition = 0;           // Ending location of the redline
            this.editType = EditType.None;  // The type of edit made
            this.detail = string.Empty;     // Details of the edit
            this.updateRequired = false;
        }
        #endregion
        #region Serialization and I/O
        public void Read(ProjectReader inStream)
        {
            inStream.BeginReadPDUserType();

            // Field order must match Write exactly: start int, edit type byte, end int, detail
            // string.
            this.startPosition = inStream.ReadInt();
            this.editType = (EditType)inStream.ReadByte();
            this.endPosition = inStream.ReadInt();
            this.detail = inStream.ReadString();
        }
        public int Write(ProjectWriter outStream)
        {
            int nBytes = outStream.BeginWritePDUserType(FILEVER);

            nBytes += outStream.Write(this.startPosition);
            // The edit type is stored as a single byte and cast back to EditType in Read.
            nBytes += outStream.Write((byte)this.editType);
            nBytes += outStream.Write(this.endPosition);
            nBytes += outStream.Write(this.Detail);

            return nBytes;
        }
        public override string ToString()
        {
            string eType = EditType.ToString();
            string edetail;

            // Example: Detail "ab" gives the type name followed by a space, a quote and 2; an
            // empty or one-character Detail gives the type name alone.
            if (this.Detail.Length > 1)
            {
                int count = this.Detail.Length;
                edetail = " " + "\"" + count.ToString();
            }
            else
                edetail = String.Empty;

            return eType + edetail;
        }
        #endregion
        #region IXMLReader Interface

        /// <summary>
        /// Returns false when the node name matched and its value was consumed, and true for any
        /// other name so the caller can handle it.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName.Equals(XML.StartKWD))
                this.startPosition = reader.ReadInt(NodeName);
            else if (NodeName.Equals(XML.EndKWD))
                this.endPosition = reader.ReadInt(NodeName);
            else if (NodeName.Equals(XML.TypeKWD))
                this.editType = EditTypeClass.ParseEditType(reader.ReadString(NodeName));
            else if (NodeName.Equals(XML.DetailKWD))
                this.detail = reader.ReadString(NodeName);
            else
                return true;

            return false;
        }

        public void WriteXml(XmlWriter xWriter)
        {
            // Child order here differs from the binary layout; Import dispatches by element name,
            // so the order does not matter on reading.
            xWriter.WriteStartElement(XML.EditRedlineDataKWD);
            {
                xWriter.WriteElementString(XML.DetailKWD, this.detail);
                xWriter.WriteElementString(XML.StartKWD, this.startPosition.ToString());
                xWriter.WriteElementString(XML.EndKWD, this.endPosition.ToString());
                // Written with GetStringValue and read back by EditTypeClass.ParseEditType in
                // Import.
                xWriter.WriteElementString(XML.TypeKWD, EditTypeExtensions.GetStringValue(this.editType));
            }
            xWriter.WriteEndElement();
        }
        #endregion
    }
}
