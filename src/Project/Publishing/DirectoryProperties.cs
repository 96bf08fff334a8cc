/*
 * Keeps the path, description and publishing action of one project directory, shows the editable
 * ones in a property grid, and flags unsaved edits through UpdateRequired, which raises
 * StateChanged whenever it flips. The public setters set that flag only when a value really
 * changes. Initialize, Import and Read write the fields directly, so loading or resetting leaves
 * the flag as it was. The same three values go out as an XML "Directory" element and as a
 * versioned binary record. Rename moves the folder on disk before it updates the stored path.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;

using EVRALIX.DataConverters;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Publishing
{
    internal class DirectoryProperties : IDSISerializer, EVRALIX.Xml.IXmlReader
    {
        public event EventHandler StateChanged;

        /// <summary>
        /// Version number written at the start of every binary record. Read skips it without
        /// checking it.
        /// </summary>
        static readonly short FILEVER = Convert.ToInt16(BaseRevisionID.ProjectDirectory);

        private String path;

        [Browsable(false)]
        public String Path
        {
            get { return this.path; }
            private set
            {
                // Comparing first means assigning the current value does not mark the object as
                // changed.
                if (this.path != value)
                {
                    this.path = value;
                    this.UpdateRequired = true;
                }
            }
        }

        [Browsable(true)]
        [Category("Definition")]
        [Description("The project directory name.")]
        [DisplayName("Directory Name")]
        public string DirectoryName
        {
            // Only the last path segment is shown, so "C:\proj\data" shows as "data".
            get { return System.IO.Path.GetFileName(Path); }
            // Setting the name moves the real folder, so it can throw a file-system exception.
            set { Rename(value); }
        }


        private string description;

        [Browsable(true)]
        [Category("Definition")]
        [Description("The description of the project directory.")]
        [DisplayName("Description")]
        public String Description
        {
            get { return this.description; }
            set
            {
                if (this.description != value)
                {
                    this.description = value;
                    this.UpdateRequired = true;
                }
            }
        }

        private PublishingAction action;

        [Browsable(true)]
        [Category("Publishing")]
        [Description("Species wether the directory will be included with published EVRALIX workbench projects.")]
        [DisplayName("Publishing Action")]
		[DefaultValue(PublishingAction.Include)]
        public PublishingAction Action
        {
            get { return this.action; }
            set
            {
                if (this.action != value)
                {
                    this.action = value;
                    this.UpdateRequired = true;
                }
            }
        }

        [Browsable(false)]
        public string DirectoryRoot { get { return System.IO.Path.GetDirectoryName(Path); } }

        public void Rename(string newName)
        {
            string oldPath = Path;
            // The new name stays in the same parent folder: Path "C:\proj\data" with newName "raw"
            // gives "C:\proj\raw".
            string newPath = System.IO.Path.Combine(DirectoryRoot, newName);

			// need to rename folder first, to properly rename otherwise
			// contained folders/files don't know that the folder they are in
			// has been renamed.
			if (oldPath == newPath)
			{
				// can't rename a folder to the same name
				throw new Exception(String.Format("Directory Rename not performed: same name '{0}'", newName));
			}

			// If Move throws, the next line never runs and Path keeps its old value.
			Directory.Move(oldPath, newPath);

            // set path after rename to avoid the rename not being performed
            Path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), newName);
        }

        [Browsable(false)]
        public bool Exists { get { return System.IO.Directory.Exists(Path); } }


        public DirectoryProperties(string path)
        {
            // Going through the setters marks the new object as needing an update.
            this.Path = path;
            this.description = string.Empty;
            this.Action = PublishingAction.Include;
        }

        public DirectoryProperties()
            : base()
        {
            // Initialize writes fields directly, so an object made this way starts with
            // UpdateRequired false and raises no event.
            Initialize();
        }

        public void Initialize()
        {
            this.path = string.Empty;
            this.action = PublishingAction.Include;
            this.description = string.Empty;
        }

        private bool updateRequired;

        [Browsable(false)]
        public bool UpdateRequired
        {
            get { return this.updateRequired; }
            set
            {
                if (this.updateRequired != value)
                {
                    this.updateRequired = value;
                    // StateChanged fires only on a real false-to-true or true-to-false change.
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        public void MarkUpdateRequired() { this.updateRequired = false; }

        public void ReplacePathRoot(string oldPath, string newpath)
        {
            // String.Replace swaps every occurrence, not just a leading one. With "C:\a\b",
            // replacing "C:\a" with "D:\x" gives "D:\x\b".
            Path = this.Path.Replace(oldPath, newpath);
        }

        private void OnUpdateStateChanged(EventArgs e) { if (StateChanged != null) StateChanged(this, e); }

        #region IXmlReader Methods

        bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            // Returns false for an unknown node name so the caller can handle it. Fields are set
            // directly, so UpdateRequired is not touched.
            if (NodeName == "Path")
                this.path = reader.ReadString(NodeName);
            else if (NodeName == "Description")
                this.description = reader.ReadString(NodeName);
            else if (NodeName == "Action")
				this.action = (PublishingAction)Enum.Parse(typeof(PublishingAction), reader.ReadString(NodeName));
			else
				return false;

			return true;
        }

        #endregion


        #region Xml Writer Methods

		public void WriteXml(XmlWriter Writer)
        {
            Writer.WriteStartElement("Directory");
            // These element names must stay the same as the ones Import checks.
            Writer.WriteElementString("Path",this.path);
            Writer.WriteElementString("Description",this.description);
            Writer.WriteElementString("Action",this.action.ToString());
            Writer.WriteEndElement();
        }
        #endregion


        #region IDSISerializer Members

        public void Read(ProjectReader reader)
        {
            // Read must use the same order as Write: version short, path, action byte,
            // description.
            reader.ReadShort();
            this.path = reader.ReadString();
            this.action = ((PublishingAction)reader.ReadByte());
            this.description = reader.ReadString();            
        }

        public int Write(ProjectWriter writer)
        {
            int nBytes = 0;

            writer.WriteShort(FILEVER);
            
            nBytes += writer.WriteString(this.path);
            writer.WriteByte((byte)this.action);
            nBytes += writer.WriteString(this.description);
            
            return nBytes;
        }

        #endregion

    }
}
