using EVRALIX.Project;
using EVRALIX.Xml;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace EVRALIX.Workbench
{
    /// <summary>Represents the workbench configuration and project data for a diagnostic.</summary>
    /// <remarks>Object created 4/11/2019 last modified 9/17/2019</remarks>
    public sealed partial class WorkbenchDiagnostic : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable
    {
        #region Events
        /// <summary>Occurs when the InfoDesignsCollection changes.</summary>
        /// <remarks>Event created 4/15/2019 last modified 4/15/2019</remarks>
        public event EventHandler InfoDesignChanged
        {
            // The public event only forwards to the private handler list, so subscribers land in
            // the same list that OnInfoDesignCollectionChanged raises.
            add { this.InfoDesignCollectionChanged += value; }
            remove { this.InfoDesignCollectionChanged -= value; }
        }

        /// <summary>Raises the event.</summary>
        /// <param name="e">Arguments describing the change in the collection.</param>
        /// <remarks>Method created 4/15/2019 last modified 4/15/2019</remarks>
        private void OnInfoDesignCollectionChanged(EventArgs e)
        {
            // Raising with no subscribers would throw a NullReferenceException, so the null check
            // guards it.
            if (this.InfoDesignCollectionChanged != null)
            {
                this.InfoDesignCollectionChanged(this, e);
            }
        }

        /// <summary>Occurs when the Instructions collection changes.</summary>
        /// <remarks>Event created 4/15/2019 last modified 4/15/2019</remarks>
        public event EventHandler InstructionsChanged
        {
            add { this.InstructionCollectionChanged += value; }
            remove { this.InstructionCollectionChanged -= value; }
        }

        /// <summary>Raises the event.</summary>
        /// <param name="e">Arguments describing the change in the collection.</param>
        /// <remarks>Method created 4/15/2019 last modified 4/15/2019</remarks>
        private void OnInstructionCollectionChanged(EventArgs e)
        {
            if (this.InstructionCollectionChanged != null)
            {
                this.InstructionCollectionChanged(this, e);
            }
        }

        /// <summary>Event queue for all listeners interested in InstructionCollectionChanged events.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>Method created 4/15/2019 last modified 4/15/2019</remarks>
        private void Instructions_CollectionChanged(object sender, EventArgs e)
        {
            // The incoming arguments are dropped and listeners always receive EventArgs.Empty,
            // with this object as the sender in place of the inner collection.
            this.OnInstructionCollectionChanged(EventArgs.Empty);
        }

        /// <summary>Occurs when the NodeViewCollectionChanges.</summary>
        /// <remarks>Event created 4/15/2019 last modified 5/7/2019</remarks>
        public event EventHandler NodeViewsChanged
        {
            add { this.NodeViewCollectionChanged += value; }
            remove { this.NodeViewCollectionChanged -= value; }
        }

        /// <summary>Raises the event.</summary>
        /// <param name="e">Arguments describing the change in the collection.</param>
        /// <remarks>Method created 4/15/2019 last modified 4/15/2019</remarks>
        private void OnNodeViewCollectionChanged(EventArgs e)
        {
            if (this.NodeViewCollectionChanged != null)
            {
                this.NodeViewCollectionChanged(this, e);
            }
        }

        /// <summary>Event queue for all listeners interested in NodeViewCollectionChanged events.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>Method created 4/15/2019 last modified 5/7/2019</remarks>
        private void NodeViews_CollectionChanged(object sender, EventArgs e)
        {
            // Relays the inner collection change as the NodeViewsChanged event, with this object
            // as the sender.
            this.OnNodeViewCollectionChanged(EventArgs.Empty);
        }

        /// <summary>Occurs when the Requirements collection changes.</summary>
        /// <remarks>Event created 4/15/2019 last modified 4/15/2019</remarks>
        public event EventHandler RequirementsChanged
        {
            add { this.RequirementCollectionChanged += value; }
            remove { this.RequirementCollectionChanged -= value; }
        }

        /// <summary>Raises the event.</summary>
        /// <param name="e">Arguments describing the change in the collection.</param>
        /// <remarks>Method created 4/15/2019 last modified 4/15/2019</remarks>
        private void OnRequirementCollectionChanged(EventArgs e)
        {
            if (this.RequirementCollectionChanged != null)
            {
                this.RequirementCollectionChanged(this, e);
            }
        }

        /// <summary>Event queue for all listeners interested in RequirementCollectionChanged events.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>Method created 4/15/2019 last modified 4/15/2019</remarks>
        private void Requirements_CollectionChanged(object sender, EventArgs e)
        {
            // Relays the inner collection change as the RequirementsChanged event, with this
            // object as the sender.
            this.OnRequirementCollectionChanged(EventArgs.Empty);
        }

        /// <summary>Occurs when the DefaultViews collection changes.</summary>
        /// <remarks>Event created 4/15/2019 last modified 4/15/2019</remarks>
        public event EventHandler DefaultViewsChanged
        {
            add { this.DefaultViewsCollectionChanged += value; }
            remove { this.DefaultViewsCollectionChanged -= value; }
        }

        /// <summary>Raises the event.</summary>
        /// <param name="e">Arguments describing the change in the collection.</param>
        /// <remarks>Method created 4/15/2019 last modified 4/15/2019</remarks>
        private void OnDefaultViewsCollectionChanged(EventArgs e)
        {
            if (this.DefaultViewsCollectionChanged != null)
            {
                this.DefaultViewsCollectionChanged(this, e);
            }
        }

        /// <summary>Event queue for all listeners interested in DefaultViewsCollectionChanged events.</summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        /// <remarks>Method created 4/15/2019 last modified 4/15/2019</remarks>
        private void DefaultViews_CollectionChanged(object sender, EventArgs e)
        {
            // Relays the inner collection change as the DefaultViewsChanged event, with this
            // object as the sender.
            this.OnDefaultViewsCollectionChanged(EventArgs.Empty);
        }
        #endregion

        #region Methods
        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        /// <remarks>Method created 4/15/2019 last modified 4/15/2019</remarks>
        public override string ToString() { return this.Name; }

        /// <summary>Saves the diagnostic to the specified file.</summary>
        /// <param name="filename">The file to be written.</param>
        /// <param name="isPackaged">Indicates that the diagnostic is packaged.</param>
        /// <param name="backup">Indicates that a backup of the existing file is made.</param>
        /// <remarks>Method created 4/11/2019 last modified 9/17/2019</remarks>
        public void SaveAs(string filename, bool isPackaged, bool backup)
        {
            // The new filename is stored before saving, so it is kept even if the save then fails.
            this.Filename = filename;
            this.Save(isPackaged, backup);
        }

        /// <summary>Saves the diagnostic to the specified file.</summary>
        /// <param name="filename">The file to be written.</param>
        /// <param name="isPackaged">Indicates that the diagnostic is packaged.</param>
        /// <param name="backup">Indicates that a backup of the existing file is made.</param>
        /// <remarks>Method created 4/11/2019 last modified 9/17/2019</remarks>
        public void SaveAs(Uri filename, bool isPackaged, bool backup)
        {
            // The Uri is turned into a file path by ToFilename before it is stored, then both
            // overloads share the same save path.
            this.Filename = filename.LocalPath;
            this.Save(isPackaged, backup);
        }

        /// <summary>Saves the diagnostic to its file.</summary>
        /// <param name="isPackaged">Indicates that the diagnostic is being packaged.</param>
        /// <param name="backup">Indicates that a backup of the existing file is made.</param>
        /// <remarks>Method created 4/11/2019 last modified 10/4/2019</remarks>
        public void Save(bool isPackaged, bool backup)
        {
            // stores the paths relative to the diagnostic
            this.MakePathsRelative();

            // Pending design project changes are written before the diagnostic file, so the saved
            // diagnostic never lags behind its project; this runs outside the try block, so a
            // failure here is not reported by the message box below.
            if (this.Design != null && this.Design.UpdateRequired)
            {
                // saves the pending project changes
                this.Design.SaveProject(true, false);
            }

            // Any failure from here on is shown to the user instead of being thrown, so callers
            // cannot tell from the call whether the save succeeded.
            try
            {
                #region Back up or clear the existing file
                // With no existing file there is nothing to back up or clear, and the writer below
                // creates the file.
                if (File.Exists(this.Filename))
                {
                    if (isPackaged)
                    {
                        // is the folder WorkSpace
                        if ("WorkSpace".Equals(new DirectoryInfo(this.Filename).Name))
                        {
                            // is there a file
                            if (File.Exists(this.Filename))
                            {
                                // are we backing up
                                if (backup)
                                {
                                    // The backup name is the full filename with "Publish"
                                    // appended, so "WorkSpace" becomes "WorkSpacePublish" in the
                                    // same folder; only one backup is kept.
                                    string publish = this.Filename + "Publish";
                                    // File.Move throws if the destination already exists, so the
                                    // previous backup has to be removed first.
                                    if (File.Exists(publish))
                                    {
                                        // clears the old backup
                                        File.Delete(publish);
                                    }

                                    // moves the existing file to the backup
                                    File.Move(this.Filename, publish);
                                }
                            }
                        }
                        else
                        {
                            // cancels the task
                            return;
                        }
                    }
                    else
                    {
                        // clears the existing file
                        File.Delete(this.Filename);
                    }
                }
                #endregion

                // creates the settings for the writer
                XmlWriterSettings settings = new XmlWriterSettings();
                // The writer declares UTF-8 in the XML declaration written by WriteStartDocument,
                // so the encoding and the declaration always agree.
                settings.Encoding = Encoding.UTF8;
                // Indentation only affects layout; readers of the file must not depend on
                // whitespace between elements.
                settings.Indent = true;

                // writes the file
                using (XmlWriter writer = XmlWriter.Create(this.Filename, settings))
                {
                    // WriteStartDocument must come before any element, and WriteEndDocument closes
                    // any elements WriteXml left open.
                    writer.WriteStartDocument();

                    // writes the diagnostic data
                    this.WriteXml(writer);

                    writer.WriteEndDocument();
                    // Disposing the writer also flushes, so this explicit flush only makes the
                    // ordering visible before the using block ends.
                    writer.Flush();
                }

                // saves the configuration beside the diagnostic
                string name = Path.GetFileNameWithoutExtension(this.Filename) + StringResolver.GetString(15689);
                // The configuration file sits in the diagnostic's folder, named after the
                // diagnostic without its extension plus a resource suffix, so renaming the
                // diagnostic through SaveAs also moves where its configuration goes.
                string configuration = Path.Combine(Path.GetDirectoryName(this.Filename), name);
                this.Configuration.Save(configuration, true, true);

                // Runs only after both the diagnostic and its configuration were written; an
                // exception earlier skips it.
                this.ClearCollections();
            }
            catch (Exception ex)
            {
                // reports the error
                MessageBox.Show(ex.Report(), "Write Diagnostic", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion Methods
    }
}
