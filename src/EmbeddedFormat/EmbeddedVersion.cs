using System;
using System.Linq;

using System.Windows.Forms;
using System.Reflection;

using EVRALIX.Project.Types;
using EVRALIX.Workbench;
using EVRALIX.Utility;

namespace EVRALIX.EmbeddedFormat
{
    /// <summary>
    /// Version record of an embedded design document. Property setters raise StateChanged through
    /// UpdateRequired, and the record is written and read in the binary project format, the
    /// embedded binary format and XML. Read and Write must keep the same field order.
    /// </summary>
    public class EmbeddedVersion : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader, IDisposable, EVRALIX.Serialization.IDSIEmbeddedSerializer
    {
        #region Private Constants...
        private static readonly short FILEVER = (short)EVRALIX.Utility.FileFormat.version.v1_4;
        private static readonly short EmbeddedFILEVER = (short)EVRALIX.Utility.FileFormat.version.v1_4;
        #endregion

        #region Events...

        /// <summary>
        /// Used to propagate an event that something has changed on this object..
        /// </summary>
        public event EventHandler StateChanged;

        #endregion

        #region Private Properties...
        private string _name;
        private string _revision;
        private DateTime _date;
        private string _publisher;
        private string _comment;
        private EVRALIX.Project.Types.Tool _publishTool;

        #endregion

        #region Protected Properties...
        protected bool updateRequired = false;
        #endregion

        #region Private Methods...

        /// <summary>
        /// Raise an event using the StateChanged event.
        /// </summary>
        /// <param name="e">The event object passse as the event argument.</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // With no subscribers the delegate is null, so nothing is raised.
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }

        }

        #endregion

        #region Protected Methods...

        /// <summary>
        /// Handler hooked to the publish tool's UpdateStateChanged4. A change in the owned tool
        /// counts as a change of this record.
        /// </summary>
        protected void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            // Tag additional properties that we dont own our counted in the object itself.
            UpdateRequired = true;
        }
        #endregion

        #region Public Properties...

        /// <summary>
        /// Gets or sets the name of the version's the diagnostic state that this file represents.
        /// </summary>
        public String Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the revision associated with this state of the file.
        /// </summary>
        public String Revision
        {
            get { return _revision; }
            set
            {
                if (_revision != value)
                {
                    _revision = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the date last updated of this file.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set 
            {
                if (_date != value)
                {
                    _date = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the publisher of this file.
        /// </summary>
        public String Publisher
        {
            get { return _publisher; }
            set
            {
                if (_publisher != value)
                {
                    _publisher = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The publishing tool (Usually DesignViewer) that generated the design file.
        /// </summary>
        public EVRALIX.Project.Types.Tool PublishTool
        {
            get { return _publishTool; }
            set
            {
                // Compares references, so any equality override on Tool is ignored. Assigning the
                // same instance again does nothing and raises no event.
                if (_publishTool != value)
                {
                    if (_publishTool != null)
                    {
                        // Unhooks the old tool so its later changes no longer mark this record as
                        // needing an update.
                        _publishTool.UpdateStateChanged4 -= new EventHandler(Object_UpdateStateChanged);
                    }
                    _publishTool = value;
                    UpdateRequired = true;
                    if (_publishTool != null)
                    {
                        // Hooks the new tool so changes made inside it set UpdateRequired on this
                        // record too.
                        _publishTool.UpdateStateChanged4 += new EventHandler(Object_UpdateStateChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the comment for this version.
        /// </summary>
        public String Comment
        {
            get { return _comment; }
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether updating a property has occurred since the
        /// last time this value was set false.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // The event fires only when the flag actually changes. Setting true while it is
                // already true raises nothing. Resetting it to false does raise the event.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        public void MarkDirty()
        {
            updateRequired = false;
            // and especially - we must propogate this down the chain of ownership
            _publishTool.MarkUpdateRequired();
        }

        #endregion

        #region Public Functions...

        public string AssemblyTitle
        {
            get
            {
                // Uses the first AssemblyTitle attribute of the executing assembly. Without one,
                // or when its title is empty, it falls back to the assembly file name without its
                // extension.
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedVersion"/> class.
        /// </summary>
        public EmbeddedVersion()
        {
            _name = string.Empty;
            _publishTool = new Tool();
            _revision = string.Empty;
            _publisher = string.Empty;
            // A new record is dated at creation, in local time.
            _date = DateTime.Now;
            _comment = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedVersion"/> class.
        /// </summary>
        /// <param name="nw"><see cref="WorkbenchDiagnostic"/> class.</param>
        /// <param name="toolName">The name of the tool.</param>
        /// <param name="toolVersion">The tool version.</param>
        public EmbeddedVersion(WorkbenchDiagnostic nw, string toolName, string toolVersion)
        {
            _name = string.Empty;

            _revision = DesignViewerConstants.RevisionIncrement;
            
            // The publisher comes from the parent project only when both the parent item and its
            // project exist. Otherwise it is empty.
            if (nw.ParentItem != null)
            {
                if (nw.ParentItem.ParentProject != null)
                {
                    _publisher = nw.ParentItem.ParentProject.Publisher.Name;
                }
                else
                {
                    _publisher = string.Empty;
                }
            }
            else
            {
                _publisher = string.Empty;
            }
            _publishTool = new Tool(toolName, toolVersion);
            _date = DateTime.Now;
            _comment = string.Empty;
            // Name is "<diagnostic name><separator><revision>", using the revision set above.
            _name = string.Concat(nw.Name, DesignViewerConstants.VersionNameSeparator, _revision);
        }

        public EmbeddedVersion(WorkbenchDiagnostic nw ,EmbeddedVersion previousVersion, string toolName, string toolVersion)
        {
            _name = previousVersion._name;
            _date = DateTime.Now;

            // A previous version with no revision starts again at RevisionIncrement instead of
            // incrementing an empty string.
            if (previousVersion._revision == string.Empty)
            {
                _revision = DesignViewerConstants.RevisionIncrement;
            }
            else
            {
                _revision = previousVersion.Revision.Increment(IncrementMode.AssemblyFileRevision);
            }
            
            _publisher = previousVersion.Publisher;
            // These go through the setters rather than the fields. That hooks the new tool's
            // change event and sets UpdateRequired, which raises StateChanged.
            PublishTool = new Tool(toolName, toolVersion);
            Comment = string.Empty;
            // The name is rebuilt from the diagnostic name, the separator and the new revision.
            // The name copied from the previous version is replaced.
            _name = string.Concat(nw.Name, DesignViewerConstants.VersionNameSeparator, _revision);
        }
        #endregion

        #region Unedited Methods...
        #region Public Methods...

        public void Dispose()
        {
            DetachHandlers(true);
            // There is no finalizer here, but suppressing keeps any subclass finalizer from
            // running after Dispose.
            GC.SuppressFinalize(this);
        }

        public void DetachHandlers(bool disposing)
        {
            // Removes every current subscriber one by one. With disposing false nothing is
            // detached.
            if (disposing && StateChanged != null)
            {
                Delegate[] handlers = StateChanged.GetInvocationList();
                for (int i = 0; i < handlers.Length; i++)
                {
                    StateChanged -= (EventHandler)handlers[i];
                }
            }
        }

        /// <summary>
        /// Reads the version from the project reader.
        /// This is called by the project reader to construct the data for this project item.
        /// </summary>
        /// <param name="reader">source of the read.</param>
        public virtual void Read(
            EVRALIX.Serialization.ProjectReader reader)
        {
            // the own file version is always written first
            Int16_Performer.Read(reader);

            // The field order must match Write: name, revision, date, publisher, tool, comment.
            // The leading Int16 version has already been consumed.
            _name = reader.ReadString();
            _revision = reader.ReadString();
            _date = DateTime_Performer.Read(reader);
            _publisher = reader.ReadString();
            // Fills the existing _publishTool instance in place, so a tool must already exist.
            // Every constructor creates one.
            reader.ReadClassData(_publishTool);
            _comment = reader.ReadString();
        }

        public virtual void ReadEmbeddedFormat(
            EVRALIX.Serialization.ProjectReader reader)
        {
            // the own file version is always written first
            Int16_Performer.Read(reader);

            _name = reader.ReadString();
            _revision = reader.ReadString();
            _date = DateTime_Performer.Read(reader);
            _publisher = reader.ReadString();
            // Same order as Read, but the tool uses the embedded class-data layout written by
            // WriteEmbeddedFormat.
            reader.ReadEmbeddedClassData(_publishTool);
            _comment = reader.ReadString();
        }

        /// <summary>
        /// Writes the version in a form readable by the project reader.
        /// This is called by the project writer to write the data for this project item.
        /// </summary>
        /// <param name="writer">the destination of the write.</param>
        public virtual int Write(
            EVRALIX.Serialization.ProjectWriter writer)
        {
            // Running total of bytes reported back to the writer.
            int size = 0;

            // always write own file version first
            FILEVER.Write(writer);

            // write properties in same order as read
            size += writer.WriteString(_name);
            size += writer.WriteString(_revision);

            size += DateTime_Performer.Write(writer, _date);

            size += writer.WriteString(_publisher);

            size += writer.WriteClassData(_publishTool);

            size += writer.WriteString(_comment);

            // Adds the size of the Int16 file version that was written first.
            return size + Int16_Performer.kClassSize;
        }

        public virtual int WriteEmbeddedFormat(
            EVRALIX.Serialization.ProjectWriter writer)
        {
            int size = 0;

            // always write own file version first
            FILEVER.Write(writer);

            // write properties in same order as read
            size += writer.WriteString(_name);
            size += writer.WriteString(_revision);

            size += DateTime_Performer.Write(writer, _date);

            size += writer.WriteString(_publisher);

            // Must stay paired with ReadEmbeddedClassData in ReadEmbeddedFormat.
            size += writer.WriteEmbeddedClassData(_publishTool);

            size += writer.WriteString(_comment);

            // Adds the size of the leading Int16 file version, as in Write.
            return size + Int16_Performer.kClassSize;
        }

        /// <summary>
        /// Called once per child element. It returns true when the element belongs to this record
        /// and was consumed.
        /// </summary>
        public virtual bool Import(EVRALIX.Xml.MlReader reader, string element)
        {
            if (element == DesignViewerDesignFile.NameElement)
            {
                _name = reader.ReadSubElement(element);
            }
            else if (element == DesignViewerDesignFile.RevisionElement)
            {
                _revision = reader.ReadSubElement(element);
            }
            else if (element == DesignViewerDesignFile.DateElement)
            {
                _date = reader.ReadDateSubElement(element);
            }
            else if (element == DesignViewerDesignFile.PublisherElement)
            {
                _publisher = reader.ReadSubElement(element);
            }
            else if (element == DesignViewerDesignFile.PublishToolElement)
            {
                // The tool's name and version are attributes, not child content. A new Tool
                // replaces the old one, and the element is then skipped.
                _publishTool = new Tool(
                    reader.Reader.GetAttribute(DesignViewerDesignFile.ToolNameAttribute),
                    reader.Reader.GetAttribute(DesignViewerDesignFile.ToolVersionAttribute));
                reader.SkipElement(element);
            }            
            else if (element == DesignViewerDesignFile.CommentElement)
            {
                _comment = reader.ReadSubElement(element);
            }
            else
            {
                // Unknown element. The caller stays responsible for it.
                return false;
            }
            return true;
        }

        public virtual void WriteXml(global::System.Xml.XmlWriter writer, string elementName)
        {
            writer.WriteStartElement(elementName);

            writer.WriteElementString(DesignViewerDesignFile.NameElement, _name);
            writer.WriteElementString(DesignViewerDesignFile.RevisionElement, _revision);
            // The date goes out as text through DateFormat, and Import reads it back with
            // ReadDateSubElement.
            writer.WriteElementString(DesignViewerDesignFile.DateElement, string.Format(DesignViewerDesignFile.DateFormat, _date));
            writer.WriteElementString(DesignViewerDesignFile.PublisherElement, _publisher);
            // A tool with a null or empty name writes no element. On import the tool then stays as
            // the constructor made it.
            if (_publishTool != null && _publishTool.Name != null && _publishTool.Name.Length > 0)
            {
                _publishTool.WriteXml(writer, DesignViewerDesignFile.PublishToolElement);
            }
            // A null or empty comment writes no element. Import then keeps the comment already
            // held, which is empty for a new record.
            if (_comment != null)
            {
                if (_comment.Length > 0)
                {
                    writer.WriteElementString(DesignViewerDesignFile.CommentElement, _comment);
                }
            }
            writer.WriteEndElement();
        }
        #endregion
        #endregion
    }
}
