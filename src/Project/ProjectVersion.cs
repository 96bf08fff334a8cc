using System.Reflection;
using System;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project.Types;

namespace EVRALIX.Project
{
    /// <summary>
    /// This class stores information about a current design's version.  This
    /// information may include the designer, implementer, the purpose of the
    /// design, the design's history, the last updated date, its revision, and
    /// the tool used to generate the its documentation.
    /// </summary>
    /// 

    public class ProjectVersion : IDSISerializer, IXmlReader, IDisposable, IDSIEmbeddedSerializer
    {
        protected DateTime date;
        protected string revision;
        protected string implementer;
        protected Tool publishTool;
        protected string purpose;
        protected string history;
        protected bool updateRequired;

        #region Public methods and properties
        /// <summary>
        /// StateChanged is raised whenever the update state of this version changes.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Private method OnUpdateStateChanged raises the event associated with
        /// version updates.
        /// </summary>
        /// <param name="e"> An EventArgs object for this event.</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // This check skips the call when no handlers are attached.
            if (StateChanged != null)
            {
                // Invokes the delegates.
                StateChanged(this, e);
            }
        }

        /// <summary>
        /// Protected method Object_UpdateStateChanged provides a state update
        /// whenever property values are updated.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="e">The EventArgs for this event.</param>
        protected void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Provides a date and a timestamp for this version of the design file.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return date;
            }
            set
            {
                if (value != date)
                {
                    date = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Provides the revision number of this version of the design file in
        /// text format.
        /// </summary>
        public string Revision
        {
            get
            {
                return revision;
            }
            set
            {
                if (value != revision)
                {
                    revision = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Provides the name of the person who implemented this version of the
        /// design file.
        /// </summary>
        public string Implementer
        {
            get
            {
                return implementer;
            }
            set
            {
                if (value != implementer)
                {
                    implementer = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Provides the tool that was used to publish this version of the design
        /// file.
        /// </summary>
        public Tool PublishTool
        {
            get
            {
                return publishTool;
            }
            set
            {
                if (publishTool != value)
                {
                    // The old tool is unsubscribed first, so changes to a replaced tool no longer
                    // mark this version as needing an update.
                    if (publishTool != null)
                        publishTool.UpdateStateChanged4 -= Object_UpdateStateChanged;

                    publishTool = value;
                    UpdateRequired = true;

                    // Subscribing to the new tool means any later change in the tool sets
                    // UpdateRequired on this version.
                    if (publishTool != null)
                        publishTool.UpdateStateChanged4 += Object_UpdateStateChanged;
                }
            }
        }

        /// <summary>
        /// Provides a text description of the purpose of this version of the
        /// design file.
        /// </summary>
        public string Purpose
        {
            get
            {
                return purpose;
            }
            set
            {
                if (value != purpose)
                {
                    purpose = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Provides the history of this version of the design file (documentation,
        /// updates, notes on how this version of the file was generated).
        /// </summary>
        public string History
        {
            get
            {
                return history;
            }
            set
            {
                if (value != history)
                {
                    history = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Provides an update state for this object.  When the other properties for this object have been changed,
        /// UpdateRequired is set to True.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                // The event is raised only on a real transition, so setting the flag to its
                // current value is silent.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        public void MarkUpdateRequired()
        {
            // Writing the field directly clears the flag without raising StateChanged. The tool's
            // own state is then reset through publishTool, which must not be null.
            updateRequired = false;
            publishTool.MarkUpdateRequired();
        }

        /// <summary>
        /// The Title property represents the title of the current EVRALIX application.
        /// </summary>
        public string AssemblyTitle
        {
            get
            {
                // The first non-empty title attribute wins. If there is none, the assembly's file
                // name without its extension is used.
                Attribute[] attributes = Attribute.GetCustomAttributes(
                    Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute),
                     false);

                for (int i = 0; i < attributes.Length; ++i)
                {
                    if (((AssemblyTitleAttribute)attributes[i]).Title != "")
                    {
                        return ((AssemblyTitleAttribute)attributes[i]).Title;
                    }
                }

                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get
            {
                return System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            }
        }

        public ProjectVersion()
        {
            Initialize();
        }

        public virtual void Initialize()
        {
            // Initialize goes through the setters. Assigning a new Tool always differs from null,
            // so a freshly built instance ends with UpdateRequired set to true.
            Date = new DateTime();
            Revision = string.Empty;
            Implementer = string.Empty;
            // The default tool is this assembly's title and product version.
            PublishTool = new Tool(AssemblyTitle, AssemblyVersion);
            Purpose = string.Empty;
            History = string.Empty;
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// The Dispose method provides for the implementation of IDisposable.  It releases the event handlers
        /// attached to this object.
        /// </summary>
        public void Dispose()
        {
            ReleaseHandlers(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Method ReleaseHandlers removes every handler attached to StateChanged when disposing.
        /// </summary>
        /// <param name="disposing">True if currently disposing of resources.</param>
        public void ReleaseHandlers(bool disposing)
        {
            if (disposing)
            {
                // free managed resources
                if (StateChanged != null)
                {
                    // The invocation list is copied first, so removing handlers does not change
                    // the array being iterated.
                    Delegate[] invocationList = StateChanged.GetInvocationList();
                    for (int i = 0; i < invocationList.Length; i++)
                    {
                        StateChanged -= (EventHandler)invocationList[i];
                    }
                }
            }
        }
        #endregion

        #region IXmlReader Members
        /// <summary>
        /// Method Import provides for how to read project version data from an XML file.
        /// </summary>
        /// <param name="reader">An XML MLReader object.</param>
        /// <param name="element">An XML element.</param>
        /// <returns>Returns True on Success and False otherwise.</returns>
        public virtual bool Import(MlReader reader, string element)
        {
            // The fields are assigned directly, bypassing the property setters, so importing never
            // sets UpdateRequired or raises StateChanged.
            if (element == "date")
            {
                date = reader.ReadDate(element);
            }
            else if (element == "revision")
            {
                // Only the revision is normalised from null to empty. Implementer, purpose and
                // history keep whatever ReadString returns.
                string text = reader.ReadString(element);
                if (text == null)
                {
                    text = string.Empty;
                }
                revision = text;
            }
            else if (element == "implementer")
            {
                implementer = reader.ReadString(element);
            }
            else if (element == "publishtool")
            {
                // The tool is rebuilt from its "name" and "version" values rather than read from
                // the "publishtool" element itself.
                publishTool = new Tool(reader.ReadString("name"), reader.ReadString("version"));
            }
            else if (element == "purpose")
            {
                purpose = reader.ReadString(element);
            }
            else if (element == "history")
            {
                history = reader.ReadString(element);
            }
            else
            {
                // Returning false tells the caller that this element name is not handled here.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method ExportXml provides for how to write this object's representation to an output stream.
        /// </summary>
        /// <param name="writer">An XmlWriter object associated with an XML output file stream.</param>
        /// <param name="element">The name of the element level associated with this object.</param>
        public virtual void ExportXml(XmlWriter writer, string element)
        {
            writer.WriteStartElement(element);

            // The date attribute is the export time formatted with the current culture, not the
            // stored Date.
            writer.WriteAttributeString("date", string.Format("{0}", DateTime.Now));

            writer.WriteAttributeString("version", Revision);

            // Only values longer than one character are written, so empty and single-character
            // values are omitted. Revision is always written, even when empty.
            if (Implementer.Length > 1)
                writer.WriteAttributeString("implementer", Implementer);

            // The tool is written only when it exists and its name is longer than one character.
            if (publishTool != null && publishTool.Name != null && publishTool.Name.Length > 1)
                publishTool.WriteXml(writer, "publishtool");

            if (Purpose.Length > 1)
                writer.WriteAttributeString("purpose", Purpose);

            // History is exported under the attribute name "modified".
            if (History.Length > 1)
                writer.WriteAttributeString("modified", History);

            writer.WriteEndElement();
        }

        #endregion

        #region IDSISerializer Members
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(361);
        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);


        /// <summary>
        /// The method Read provides for the implementation of IDSISerializer.  It is provided for when a
        /// Project Version is being read from a stream.
        /// </summary>
        /// <param name="reader">An IProjectReader object.</param>
        public virtual void Read(ProjectReader reader)
        {
            // The leading version number picks how the revision is stored: any value other than
            // EmbeddedFILEVER means a string follows, while EmbeddedFILEVER means a
            // single-precision number follows.
            short ver = reader.ReadInt16();
            // Values are assigned through the properties, so each one that differs from the
            // current value sets UpdateRequired and may raise StateChanged.
            Date = reader.ReadDateTime();

            float floatRevision;
            if (ver != EmbeddedFILEVER)
            {
                Revision = reader.ReadString();
            }
            else // This is for reading old version projects
            {
                // A stored 0.0 becomes an empty revision, and any other value becomes its text
                // form. For example, 2.5 becomes "2.5" under the current culture.
                floatRevision = reader.ReadSingle();

                if (floatRevision == (float)0.0)
                    Revision = string.Empty;
                else
                {
                    Revision = floatRevision.ToString();
                }
            }

            Implementer = reader.ReadString();
            PublishTool = reader.ReadObject<Tool>();
            Purpose = reader.ReadString();
            History = reader.ReadString();
        }

        public virtual void ReadEmbeddedFormat(ProjectReader reader)
        {
            // The version number is read only to advance the stream, since the embedded layout has
            // a single shape and the value is not checked.
            short ver = reader.ReadInt16();
            Date = reader.ReadDateTime();
            Revision = reader.ReadString();
            Implementer = reader.ReadString();
            PublishTool = reader.ReadEmbeddedObject<Tool>();
            Purpose = reader.ReadString();
            History = reader.ReadString();
        }

        /// <summary>
        /// The method Write provides for the implementation of IDSISerializer.  It is provided for when a
        /// Project Version is being written to a stream.
        /// </summary>
        /// <param name="writer">An IProjectWriter object.</param>
        public virtual int Write(ProjectWriter writer)
        {
            int length = 0;

            writer.Write(FILEVER);
            // The current time is written, not the Date property, so a later Read sets Date to the
            // time of this write.
            writer.Write(DateTime.Now);
            length = writer.Write(Revision);
            length += writer.Write(Implementer);
            length += writer.Write(PublishTool);
            length += writer.Write(Purpose);
            length += writer.Write(History);
            // The returned size adds a fixed 14 to the byte counts of the variable-length fields.
            // The version number and timestamp writes are not counted in length.
            return 14 + length;
        }

        public virtual int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int length = 0;

            writer.Write(EmbeddedFILEVER);
            // As in Write, this stores the time of writing rather than Date.
            writer.Write(DateTime.Now);
            length = writer.Write(Revision);
            length += writer.Write(Implementer);
            length += writer.Write(PublishTool);
            length += writer.Write(Purpose);
            length += writer.Write(History);
            return 14 + length;
        }
        #endregion
    }
}
