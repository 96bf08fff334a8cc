using System;
using System.Linq;
using System.Windows;

using EVRALIX.Enums;
using EVRALIX.Serialization;
using EVRALIX.Xml;


namespace EVRALIX.Project.Types
{
    /// <summary>
    /// Contains information about a the type and content of a message.
    /// </summary>
    public class Message : IDSISerializer, IXmlReader
    {
        /// <summary>
        /// Creates a new instance of a message.
        /// </summary>
        public Message()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Initializes default values in the new message.
        /// </summary>
        /// <summary>A message holds only text and flags, so there is nothing to release.</summary>
        public void Dispose() { }

        public void InitializeDefaults()
        {
            MessageType = Types.MessageType.UserInterface;
            Content      = "";
            Destination  = "";
            WaitForResponse = false;
        }


        #region IDSISerializer Members

        /// <summary>
        /// Version of the class layout we are saving in the file
        /// </summary>
        private static readonly short FILEVER = 5;

        /// <summary>
        /// Reads this object from the provided file.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            // The version is read but not checked; fields follow the same order Write uses.
            SBlockReader.ReadVersion(reader);
            // The byte is cast straight to MessageType without a range check.
            MessageType = (MessageType)SBlockReader.ReadByte(reader);
            Content = SBlockReader.ReadString(reader);
            Destination = SBlockReader.ReadString(reader);
            WaitForResponse = SBlockReader.ReadBool(reader);
        }

        /// <summary>
        /// Writes this object to the provided file.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int total = 0;
            SBlockWriter.WriteVersion(writer, FILEVER);
            SBlockWriter.WriteByte(writer, (byte)MessageType);
            total += SBlockWriter.WriteString(writer, Content);
            total += SBlockWriter.WriteString(writer, Destination);
            SBlockWriter.WriteBool(writer, WaitForResponse);

            // The returned size adds 4 fixed bytes to the counted bytes of both strings.
            return 4 + total;
        }

        #endregion

        #region Properties


        /// <summary>
        /// The content, or body, of the message.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// The destination of the message.
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// The type of the message.
        /// </summary>
        public MessageType MessageType { get; set; }


        /// <summary>
        /// Determines whether to wait for a response before proceeding to the next step
        /// </summary>
        public bool WaitForResponse { get; set; }
        #endregion


        #region IXmlReader Members

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == XmlObjectNames.Type)
                MessageType = MessageTypeClass.ParseFromStringValue(reader.ReadString(NodeName));
            else if (NodeName == XmlObjectNames.Content)
                Content = reader.ReadXmlEscaped(NodeName);
            else if (NodeName == XmlObjectNames.Destination)
                Destination = reader.ReadXmlEscaped(NodeName);
            else if (NodeName == XmlObjectNames.WaitForResponse)
                WaitForResponse = reader.ReadBool(NodeName);
            else
                return false;
            return true;
        }

        #endregion



        public override string ToString()
        {
            // For example, a Pop message to "A" that waits gives "Pop  A\true".
            string[] parts = new string[5];
            parts[0] = this.MessageType.ToString();
            parts[1] = "  ";
            parts[2] = Destination;
            parts[3] = "\\";
            parts[4] = ( WaitForResponse ? "true" : "false" );

            return string.Concat(parts);
        }
    }
}
