using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Types
{
    public sealed class DiagMLVersion : IDSISerializer, EVRALIX.Xml.IXmlReader, IDisposable, IDSIEmbeddedSerializer
    {
        #region Private Fields
        private EventHandler UpdateStateChanged;
        private DateTime date;
        private float revision;
        private string implementer;
        private Tool tool;
        private string purpose;
        private string history;
        private bool updateRequired;
        #endregion

        #region Private Method
        /// <summary>This event is fired when the UpdateRequired state has changed.</summary>
        [Description("This event is fired when the UpdateRequired state has changed")]
        public event EventHandler StateChanged
        {
            add
            {
                EventHandler currentHandler = this.UpdateStateChanged;
                var update = (EventHandler)Delegate.Combine(currentHandler, value);
                // Lock-free subscribe. If another thread replaced the delegate between the read
                // and the exchange, the loop re-reads and combines again, so no concurrent
                // subscription is lost.
                while (System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, update, currentHandler) != currentHandler)
                {
                    currentHandler = this.UpdateStateChanged;
                    update = (EventHandler)Delegate.Combine(currentHandler, value);
                }
            }
            remove
            {
                EventHandler currentHandler = this.UpdateStateChanged;
                var update = (EventHandler)Delegate.Remove(currentHandler, value);
                // Same retry pattern as add, so a concurrent add or remove is not overwritten.
                while (System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, update, currentHandler) != currentHandler)
                {
                    currentHandler = this.UpdateStateChanged;
                    update = (EventHandler)Delegate.Remove(currentHandler, value);
                } 
            }
        }

        /// <summary>
        /// Called when the UpdateRequired state has changed
        /// </summary>
        /// <param name="e">Arguments associated with the event</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            #region Code
            // Handlers are invoked only when at least one is subscribed.
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
            #endregion
        }
        #endregion

        #region Properties
        /// <summary>
        /// The date of this change status for this tool version
        /// </summary>
        /// <value>Date and time of this change</value>
        public DateTime Date
        {
            get { return date; }
            set 
            { 
                // Assigning the same value is a no-op, so UpdateRequired is set only by a real
                // change.
                if (date != value)
                {
                    date = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The numeric revision label for this tool version
        /// </summary>
        /// <value>Numeric revision label</value>
        public float Revision
        {
            get { return revision; }
            set 
            { 
                if (revision != value)
                {
                    revision = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The implementer amending this revision
        /// </summary>
        /// <value>Persons who amended this revision</value>
        public string Implementer
        {
            get { return implementer; }
            set 
            { 
                // String comparison is by value, so assigning an equal string does not flag an
                // update.
                if (implementer != value)
                {
                    implementer = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The FMEA tool used to amend this revision
        /// </summary>
        /// <value>Tool used to amend this revision</value>
        public Tool Tool
        {
            get { return tool; }
            set 
            {
                if (tool != value)
                {
                    // Unhook the old tool before replacing it, so only the current tool's changes
                    // can flag this entry.
                    if (tool != null)
                        tool.UpdateStateChanged4 -= new EventHandler(tool_UpdateStateChanged);
                    tool = value;
                    UpdateRequired = true;
                    // A null tool is accepted and simply left unhooked.
                    if (tool != null)
                        tool.UpdateStateChanged4 += new EventHandler(tool_UpdateStateChanged);
                }
            }
        }

        /// <summary>
        /// The reason for the change of this tool version
        /// </summary>
        /// <value>Change reason</value>
        public string Purpose
        {
            get { return purpose; }
            set 
            { 
                if (purpose != value)
                {
                    purpose = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The history of the changes for this tool version
        /// </summary>
        /// <value>Version history</value>
        public string History
        {
            get { return history; }
            set 
            { 
                if (history != value)
                {
                    history = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The state of the UpdateRequired property
        /// </summary>
        /// <value><b>true</b> if UpdateRequired or <b>false</b> if it is OK</value>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set 
            { 
                // StateChanged fires only on a transition of the flag, not on every assignment.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Intiates the Update process.
        /// </summary>
        public void MarkRequiresUpdate()
        {
            #region Code
            // Clears the flag directly, so StateChanged is not raised here. It relies on tool
            // being non-null, which ResetFields provides until Tool is set to null.
            updateRequired = false;
            tool.MarkUpdateRequired();
            #endregion
        }

        /// <summary>
        /// Creates a new, empty version entry
        /// </summary>
        public DiagMLVersion()
        {
            ResetFields();
        }

        /// <summary>
        /// Call when this class is to be initialized.
        /// </summary>
        public void ResetFields()
        {
            date = default(DateTime);
            // Fields are assigned directly, so a reset raises no event. The empty tool created
            // here is not subscribed to; only a tool assigned through Tool or created by Import
            // is.
            tool = new Tool(string.Empty, string.Empty);
            implementer = string.Empty;
            purpose = string.Empty;
            revision = default(float);
            updateRequired = false;
            history = string.Empty;
        }

        /// <summary>
        /// Call when this class is to be disposed
        /// </summary>
        public void Dispose()
        {
            ReleaseHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Call when this class is to be disposed
        /// </summary>
        /// <param name="disposing"><B>true</B> to release the event handlers</param>
        public void ReleaseHandlers(bool disposing)
        {
            if (disposing)
            {
                // Works from a snapshot of the invocation list and removes each handler through
                // the event accessor, so StateChanged ends with no subscribers.
                EventHandler temp = UpdateStateChanged;
                if (temp != null)
                {
                    Delegate[] handlers = temp.GetInvocationList();
                    for (int i = 0; i < handlers.Length; i++)
                        StateChanged -= (EventHandler)handlers[i];
                }
            }
        }

        /// <summary>
        /// Read the object from a project reader serialization stream
        /// </summary>
        /// <param name="reader">Project reader serialization stream</param>
        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            #region Code
            // The leading UInt16 is read and discarded so the stream stays aligned. The fields
            // must follow in exactly this order: date, revision, implementer, tool, purpose,
            // history.
            reader.ReadUInt16();
            // Going through the setters means every value that differs from the current one sets
            // UpdateRequired and may raise StateChanged.
            Date = reader.ReadDateTime();
            Revision = reader.ReadSingle();
            Implementer = reader.ReadString();
            Tool = reader.ReadObject<Tool>();
            Purpose = reader.ReadString();
            History = reader.ReadString();
            #endregion
        }

        /// <summary>
        /// Read the embedded object from a project reader serialization stream
        /// </summary>
        /// <param name="reader">Project reader serialization stream</param>
        public void ReadEmbeddedFormat(EVRALIX.Serialization.ProjectReader reader)
        {
            #region Code
            // Same layout and order as Read. Any change to one must be mirrored in the other.
            reader.ReadUInt16();
            Date = reader.ReadDateTime();
            Revision = reader.ReadSingle();
            Implementer = reader.ReadString();
            Tool = reader.ReadObject<Tool>();
            Purpose = reader.ReadString();
            History = reader.ReadString();
            #endregion
        }

        /// <summary>
        /// Writes the fields in the order Read reads them.
        /// </summary>
        public int Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            int size = writer.Write((ushort)1);
            size += writer.Write(Date);
            size += writer.Write(Revision);
            size += writer.WriteString(Implementer);
            size += writer.WriteObject(Tool);
            size += writer.WriteString(Purpose);
            return size + writer.WriteString(History);
        }

        public int WriteEmbeddedFormat(EVRALIX.Serialization.ProjectWriter writer) => Write(writer);

        public void Export(XmlWriter xmlWriter, string NodeName, bool EmbedBlob) => WriteXml(xmlWriter, NodeName, EmbedBlob);

        public void XWrite(XmlWriter xmlWriter, string NodeName, bool EmbedBlob) => WriteXml(xmlWriter, NodeName, EmbedBlob);

        bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            #region Code
            // XML import assigns the fields directly, so loading never sets UpdateRequired or
            // raises StateChanged. Unknown node names return false so the caller can handle them.
            if (NodeName == "Date")
            {
                date = EVRALIX.Xml.DateTimeML.XmlToDateTime(reader, NodeName);
            }
            else
                if (NodeName == "Revision")
                {
                    revision = EVRALIX.Xml.FloatML.XmlToFloat(reader, NodeName);
                }
                else
                    if (NodeName == "Implementer")
                    {
                        implementer = EVRALIX.Xml.StringML.XmlToString(reader, NodeName);
                    }
                    else
                        if (NodeName == "Tool")
                        {
                            // Name and Revision are read from the current node before XmlToGeneric
                            // consumes the rest of it. The new tool is hooked so its later changes
                            // propagate here.
                            tool = new Tool(EVRALIX.Xml.StringML.XmlToString(reader, "Name"), EVRALIX.Xml.StringML.XmlToString(reader, "Revision"));
                            EVRALIX.Xml.GenericML.XmlToGeneric(reader, NodeName);
                            tool.UpdateStateChanged4 += new EventHandler(tool_UpdateStateChanged);
                        }
                        else
                            if (NodeName == "Purpose")
                            {
                                purpose = EVRALIX.Xml.StringML.XmlToString(reader, NodeName);
                            }
                            else
                                if (NodeName == "DImpact" || NodeName == "History")
                                {
                                    // The "DImpact" and "History" nodes are the ones that fill history.
                                    history = EVRALIX.Xml.StringML.XmlToString(reader, NodeName);
                                }
                                else
                                    return false;
            return true;
            #endregion
        }

        /// <summary>
        /// Called when the UpdateRequired state of the tool has changed
        /// </summary>
        /// <param name="sender">The tool</param>
        /// <param name="e">Arguments associated with the event</param>
        private void tool_UpdateStateChanged(object sender, EventArgs e)
        {
            #region Code
            // Only a tool that now requires an update is propagated. A tool clearing its own flag
            // never clears this one.
            if (tool.UpdateRequired)
                UpdateRequired = true;
            #endregion
        }

        /// <summary>
        /// Build the xml to store this version tool
        /// </summary>
        /// <param name="xmlWriter">XML stream</param>
        /// <param name="NodeName">Name of the node to store this object</param>
        /// <param name="EmbedBlob"><b>true</b> to always stamp the current date and time</param>
        public void WriteXml(XmlWriter xmlWriter, string NodeName, bool EmbedBlob)
        {
            #region Code
            xmlWriter.WriteStartElement(NodeName);
            // The date is stamped when EmbedBlob is set or when it was never assigned. Because
            // this goes through the setter, a changed date also sets UpdateRequired during
            // writing.
            if (EmbedBlob || Date == default(DateTime))
                Date = DateTime.Now;
            xmlWriter.WriteAttributeString("Date", string.Format(EVRALIX.Xml.DSIMLStrings.O_Int_TimeDate, Date));
            xmlWriter.WriteAttributeString("Revision", Revision.ToString());
            // Trim requires a non-null string. Empty or whitespace-only values produce no
            // attribute.
            if (Implementer.Trim().Length > 0)
                xmlWriter.WriteAttributeString("Implementer", Implementer);
            if (Tool != null)
            {
                // The tool element is written only when a tool exists and its name is non-empty.
                if (Tool.Name != null)
                {
                    if (Tool.Name.Length > 0)
                        Tool.WriteXml(xmlWriter, "Tool");
                }
            }
            if (Purpose.Trim().Length > 0)
                xmlWriter.WriteAttributeString("Purpose", Purpose);
            if (History.Trim().Length > 0)
                xmlWriter.WriteAttributeString("History", History);
            xmlWriter.WriteEndElement();
            #endregion
        }

        /// <summary>
        /// <b>true</b> if this version holds any data
        /// </summary>
        public bool HasData
        {
            get
            {
                // Revision 0, with implementer, purpose and history all null or empty, defers to
                // the tool. Date is never considered, so an entry holding only a date reports no
                // data.
                if (Revision == 0.0f)
                    if (string.IsNullOrEmpty(Implementer))
                        if (string.IsNullOrEmpty(Purpose))
                            if (string.IsNullOrEmpty(History))
                            {
                                if (Tool != null)
                                    return Tool.HasData; // check Tool
                                return false;
                            }
                return true;
            }
        }
        #endregion
    }
}
