/*
 * Keeps an authoring project that bundles a DiagnosticProject, workbench publish options and DASH
 * publishing options, and forwards their change and selection events. Data is saved as indented
 * UTF-16 XML through WriteProject, written with EDSerializer through Open, and read back through
 * ReadFile (XML via MlReader) or LoadFile (EDSerializer). ReadFile hands the filename, the
 * readOnly flag and the relative folder to InitializeReader as reader parameters, then Import
 * fills each child, and ReaderPostProcessing rewrites item paths. The stream that ReadFile or
 * WriteProject opens is stored in ProjectStream and released by CloseStream. Each successful
 * ReadFile also reorders a four-entry recent-file list in the current user's registry.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using Microsoft.Win32;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

using EVRALIX.IO;
using EVRALIX.Xml;
using EVRALIX.Project;
using EVRALIX.Properties;
using EVRALIX.Serialization;
using EVRALIX.Workbench;
using EVRALIX.Project.Exceptions;
using EVRALIX.Project.Publishing;
using EVRALIX.Project.Types;

namespace EVRALIX.Authoring
{
    internal sealed partial class AuthoringProject : IDSISerializer, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing
    {
        /// <summary>
        /// Raised only by the UpdateRequired setter, and only when the flag actually changes.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// Re-raised from the DiagnosticProject's selection event with the original sender, so
        /// handlers see the inner project rather than this object.
        /// </summary>
        public event EventHandler DiagnosticSelected;
        private DiagnosticProject _project;
        private WorkbenchPublishOptions _workbenchOptions;
        private DASHPublishingOptions _DASHPublishingOptions;

        /// <summary>
        /// Set directly, bypassing the property, by Close, WriteProject and the constructor, so
        /// those resets raise no StateChanged.
        /// </summary>
        private bool _updateRequired = false;

        /// <summary>
        /// Number of RecentFileN registry values rotated by AdjustRecentFileList, numbered from 1
        /// to this value.
        /// </summary>
        private const int RecentFileCount = 4;
        private const string RecentFilesKey = @"HKEY_CURRENT_USER\Software\DesignViewer\RecentFiles";

        /// <summary>
        /// Root element name that IsWorkbenchDiagnostic requires, together with XmlNamespace,
        /// before ReadFile deserializes anything. WriteXml writes the same name.
        /// </summary>
        private const string XmlRootElement = "AuthoringProject";
        private const string XmlNamespace = "urn:designviewer:authoring";
        /// <summary>
        /// Child element names, and Import switches on them. WriteXml passes the project name
        /// explicitly; the two option classes write their own elements.
        /// </summary>
        private const string XmlDiagnosticProjectElement = "DiagnosticProject";
        private const string XmlWorkbenchOptionsElement = "WorkbenchPublishOptions";
        private const string XmlDASHOptionsElement = "DASHPublishingOptions";

        /// <summary>
        /// Base folder used by ReaderPostProcessing and as the RootPath fallback. It is assigned by
        /// the Filename setter, InitializeReader, ReadFile and SetRootPath, and the last of these
        /// to run wins.
        /// </summary>
        private string rootPath;
        /// <summary>
        /// Receives the readOnly value that ReadFile passes as the second reader parameter.
        /// </summary>
        private bool topLevelOnly;


        /// <summary>
        /// These return null once CloseAndDispose has run, because it nulls all three fields.
        /// </summary>
        public DiagnosticProject Project { get { return _project; } }
        public WorkbenchPublishOptions WorkbenchOptions { get { return _workbenchOptions; } }
        public DASHPublishingOptions DASHOptions { get { return _DASHPublishingOptions; } }


        #region Event Handlers

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        #endregion

        #region Methods

        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                // Assigning the current value is ignored, so repeated sets do not flood
                // StateChanged subscribers.
                if (_updateRequired != value)
                {
                    _updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Empties the project and marks every part as unchanged without disposing anything, so the
        /// object stays usable, for example for a new load.
        /// </summary>
        public void Close()
        {
            _project.ClearContents();
            _workbenchOptions.SnapshotOriginals();
            _DASHPublishingOptions.ResetUpdateRequired();
            _updateRequired = false;
        }
        #endregion

        #region Serialized Properties

        /// <summary>
        /// Holds the file stream from ReadFile or WriteProject so that CloseStream can release it
        /// later.
        /// </summary>
        public Stream ProjectStream { get; set; }

        private string filename = null;
        public string Filename
        {
            get { return filename; }
            set
            {
                // Only a different value recomputes the folders. The new value goes through
                // FileInfo, so it must be a path FileInfo accepts.
                if (filename != value)
                {
                    FileInfo fileInfo;

                    filename = value;

                    fileInfo = new FileInfo(filename);

                    // Updates both the local rootPath and the inner project's RootPath to the
                    // file's directory, for example C:\P for C:\P\a.cdp.
                    _project.RootPath = rootPath = fileInfo.DirectoryName;
                }
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// All three children report changes through the same Object_UpdateStateChanged handler, so
        /// any of them can drive this object's update state.
        /// </summary>
        public AuthoringProject()
        {
            _project = new DiagnosticProject();
            _project.ProjectUpdateStateChanged += Object_UpdateStateChanged;
            _project.DiagnosticSelectionChanged += new EventHandler(Project_SelectedDiagnosticChanged);
            _workbenchOptions = new WorkbenchPublishOptions();
            _workbenchOptions.StateChanged += Object_UpdateStateChanged;
            _DASHPublishingOptions = new DASHPublishingOptions();
            _DASHPublishingOptions.StateChanged += Object_UpdateStateChanged;
            _updateRequired = false;
        }

        #endregion

        #region Event Handlers

        private void Project_SelectedDiagnosticChanged(object sender, EventArgs e)
        {
            if (DiagnosticSelected != null)
                DiagnosticSelected(sender, e);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Releases everything through CloseAndDispose(true); afterwards Project, WorkbenchOptions
        /// and DASHOptions are null.
        /// </summary>
        public void Save()
        {
            CloseAndDispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribes every StateChanged handler by walking the invocation list, then disposes
        /// and nulls each child. CloseStream runs even when disposing is false.
        /// </summary>
        public void CloseAndDispose(bool disposing)
        {
            if (disposing)
            {
                if (StateChanged != null)
                    foreach (EventHandler _delegate in StateChanged.GetInvocationList())
                        StateChanged -= _delegate;

                if (_project != null)
                {
                    _project.Dispose();
                    _project = null;
                }

                if (_workbenchOptions != null)
                {
                    _workbenchOptions.Dispose();
                    _workbenchOptions = null;
                }

                if (_DASHPublishingOptions != null)
                {
                    _DASHPublishingOptions.Dispose();
                    _DASHPublishingOptions = null;
                }
            }

            CloseStream();
        }

        /// <summary>
        /// Filename must be set first, because Open reads only the property.
        /// </summary>
        public void Load(string filename, bool confirmOverwrite, bool createBackup)
        {
            Filename = filename;
            Open(confirmOverwrite, createBackup);
        }

        public void LoadFromUri(Uri filename, bool confirmOverwrite, bool createBackup)
        {
            Filename = filename.GetPath();
            Open(confirmOverwrite, createBackup);
        }

        /// <summary>
        /// Writes this object to Filename with EDSerializer. An empty name shows an error and
        /// stops. Confirmation is asked only when the file exists and confirmOverwrite is true.
        /// </summary>
        public void Open(bool confirmOverwrite, bool createBackup)
        {
            if (string.IsNullOrEmpty(Filename))
            {
                MessageBox.Show("Project filename required. Save cancelled." + Filename, "Project Save", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult result = DialogResult.OK;

            if (File.Exists(Filename) && confirmOverwrite)
                result = MessageBox.Show("Overwrite existing project file?", "Save", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (result == DialogResult.OK)
            {
                if (File.Exists(Filename))
                {
                    if (createBackup)
                    {
                        // The backup replaces any older one: for a.cdp the old a.cdp.bak is
                        // deleted, then a.cdp is renamed to a.cdp.bak.
                        string backup = Filename + ".bak";

                        if (File.Exists(backup)) File.Delete(backup);

                        File.Move(Filename, backup);
                    }
                    else File.Delete(Filename);
                }

                FileStream stream = File.Create(Filename);

                EDSerializer.Write(typeof(AuthoringProject), stream, this);
                stream.Close();
            }
        }

        public void SaveTo(string filename, bool confirmOverwrite, bool createBackup)
        {
            Filename = filename;
            WriteProject(confirmOverwrite, createBackup);
        }

        public void SaveToUri(Uri filename, bool confirmOverwrite, bool createBackup)
        {
            Filename = filename.GetPath();
            WriteProject(confirmOverwrite, createBackup);
        }

        /// <summary>
        /// Close and Dispose each sit in their own try, so a failure, including the
        /// NullReferenceException thrown when no stream is held, never stops ProjectStream from
        /// being cleared.
        /// </summary>
        private void CloseStream()
        {
            try { ProjectStream.Close(); }
            catch { }

            try { ProjectStream.Dispose(); }
            catch { }

            ProjectStream = null;
        }

        /// <summary>
        /// Saves the XML project file and then the workbench folder next to it. Any exception is
        /// shown in a message box, and in that case the update flags stay as they were.
        /// </summary>
        public void WriteProject(bool confirmOverwrite, bool createBackup)
        {
            try
            {
                System.IO.Stream TempStream = ProjectStream;

                // Releases the stream that a previous ReadFile or write still holds, so the
                // existing file can be renamed or deleted below. Note that this happens even if
                // the user then cancels.
                if (TempStream != null)
                    CloseStream();

                DialogResult result = DialogResult.OK;

                if (File.Exists(Filename) && confirmOverwrite)
                    result = MessageBox.Show("Project Save could not be completed due to a project Open condition. Is it OK to overwrite?", "Project Save",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (result == DialogResult.OK)
                {
                    if (File.Exists(Filename))
                    {
                        if (createBackup)
                        {
                            string backup = Filename + ".bak";

                            if (File.Exists(backup))
                                File.Delete(backup);

                            File.Move(Filename, backup);
                        }
                        else File.Delete(Filename);
                    }

                    // Unicode here means UTF-16, so the file is written as indented UTF-16 XML.
                    XmlWriterSettings settings = new XmlWriterSettings();

                    settings.Encoding = Encoding.Unicode;
                    settings.Indent = true;

                    try
                    {
                        // The new stream stays in ProjectStream after the write and is shared for
                        // reading only. If creating it throws, the error is shown and the
                        // save stops.
                        ProjectStream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    }
                    catch (System.Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Project Save", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Disposing the XmlWriter ends the writing but leaves ProjectStream for
                    // CloseStream, because CloseOutput keeps its default of false.
                    using (XmlWriter writer = XmlWriter.Create(ProjectStream, settings))
                    {
                        writer.WriteStartDocument();

                        WriteXml(writer);

                        writer.WriteEndDocument();
                        writer.Flush();
                    }

                    // The workbench folder is derived from the file name: C:\P\a.cdp gives
                    // C:\P\a_Workbench.
                    string root = Path.GetFileNameWithoutExtension(Filename) + "_Workbench";
                    string workbenchFolder = Path.Combine(Path.GetDirectoryName(Filename), root);

                    Project.Configuration.WriteWorkbench(workbenchFolder, false, false);
                }

                // After a completed write every update flag is reset. The project contents stay.
                if (result == DialogResult.OK)
                {
                    _workbenchOptions.SnapshotOriginals();
                    _DASHPublishingOptions.ResetUpdateRequired();
                    _updateRequired = false;
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "Project Save", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The dialog already asks before overwriting, so WriteProject is called without its own
        /// confirmation but with a backup. FilterIndex 1 preselects *.cdp, and the dialog opens in
        /// RootPath.
        /// </summary>
        public void SaveAs()
        {
            SaveFileDialog dialog = new SaveFileDialog();

            dialog.Title = "Save Project As";
            dialog.FileName = Filename;
            dialog.Filter = "Project files (*.cdp)|*.cdp|All files (*.*)|*.*";
            dialog.FilterIndex = 1;
            dialog.AddExtension = true;
            dialog.CheckPathExists = true;
            dialog.OverwritePrompt = true;
            dialog.InitialDirectory = RootPath;
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Filename = dialog.FileName;
                WriteProject(false, true);
            }
        }

        public static AuthoringProject LoadUri(Uri filename)
        {
            return LoadFile(filename.GetPath());
        }

        /// <summary>
        /// Reads with EDSerializer from a read-only stream that the using block closes, so unlike
        /// ReadFile no ProjectStream is kept. A missing file or any error yields null after a
        /// message.
        /// </summary>
        public static AuthoringProject LoadFile(string filename)
        {
            AuthoringProject pro = null;


            try
            {
                if (File.Exists(filename))
                {

                    using (FileStream fin = File.Open(filename, FileMode.Open, FileAccess.Read))
                    {
                        pro = (AuthoringProject)EDSerializer.Read(typeof(AuthoringProject), fin);
                        // Assigned after the read so that the setter derives rootPath from this
                        // file's directory.
                        pro.Filename = filename;
                    }
                }
                else MessageBox.Show("File does not exist: " + filename, "Authoring", MessageBoxButtons.OK, MessageBoxIcon.Error);


            }
            catch (Exception e)
            {
                ExceptionMessageBox.Show(e, typeof(WorkbenchDiagnostic));
            }

            return pro;
        }

        public static AuthoringProject OpenUri(Uri filename)
        {
            return TryLoadUri(filename, false);
        }

        /// <summary>
        /// Returns null without any message for a null Uri, a non-file Uri or a missing file.
        /// relative is the folder that contains the file.
        /// </summary>
        public static AuthoringProject TryLoadUri(Uri filename, bool readOnly)
        {
            if ((filename == null) || (!filename.IsFile) || (!File.Exists(filename.GetPath())))
            {
                return null;
            }

            string relative = Path.GetDirectoryName(filename.LocalPath);

            return ReadFile(filename.GetPath(), readOnly, relative);
        }

        /// <summary>
        /// When the file is missing, relative stays empty, and ReadFile then reports the missing
        /// file and returns null.
        /// </summary>
        public static AuthoringProject TryLoad(string filename)
        {
            string relative = string.Empty;

            if (File.Exists(filename))
            {
                relative = Path.GetDirectoryName(filename);
            }

            return ReadFile(filename, false, relative);
        }

 
        /// <summary>
        /// Reads the XML project, keeps the opened stream in ProjectStream, and on success moves
        /// the file to the front of the recent list. Any failure shows a message and returns null.
        /// </summary>
        public static AuthoringProject ReadFile(string filename, bool readOnly, string relative)
        {
            AuthoringProject project = null;

            try
            {

                if (File.Exists(filename))
                {
                    Stream fin = null;

                    try
                    {
                        // A read-only open lets other processes read and write the file, while a
                        // normal open takes exclusive read/write access.
                        if (readOnly)
                            fin = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        else
                            fin = File.Open(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                    }
                    catch (Exception)
                    {
                        // When the preferred mode fails, for example because the file is already
                        // open elsewhere, a shared read/write open is tried once. If that fails as
                        // well, the error is shown and null is returned.
                        try { fin = File.Open(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite); }
                        catch (Exception e) { MessageBox.Show(e.Message, "Project Load", MessageBoxButtons.OK, MessageBoxIcon.Error); return null; }
                    }

                    XmlNamespaceManager MLnameSpaceManager = new XmlNamespaceManager(new NameTable());

                    XmlParserContext MLcontext = new XmlParserContext(null, MLnameSpaceManager, null, XmlSpace.Preserve);

                    // Parsed as an element fragment with whitespace preserved. With XmlResolver
                    // set to null, no external DTDs or entities are fetched.
                    using (XmlTextReader textReader = new XmlTextReader(fin, XmlNodeType.Element, MLcontext))
                    {
                        textReader.XmlResolver = null;

                        using (MlReader reader = IOManager.CreateReader(textReader))
                        {
                            if (reader != null && IsWorkbenchDiagnostic(reader))
                            {
                                // InitializeReader reads these values by position as filename,
                                // flag and folder, so this order must stay matched with it.
                                reader.Parameters = new object[] { filename, readOnly, relative };

                                project = reader.ReadClassData<AuthoringProject>(XmlNamespace);
                                // Overrides the folder that was derived during reading with the
                                // caller's relative folder for both this object and the inner
                                // project.
                                project._project.RootPath = project.rootPath = relative;
                                project.ProjectStream = fin;

                                reader.Parameters = null;
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("File does not exist: " + filename, "Project Load", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception e)
            {
                ExceptionMessageBox.Show(e, typeof(WorkbenchDiagnostic));
            }

            if (project != null)
                AdjustRecentFileList(project.Filename);

            return project;
        }

        /// <summary>
        /// Moves Filename to RecentFile1 and shifts the others down. If the file is in slot 3,
        /// erase is 3: slot 2 goes to 3, slot 1 goes to 2, and slot 4 stays. If it is absent, erase
        /// is 4, so slots 1 to 3 shift into 2 to 4 and the old slot 4 is lost.
        /// </summary>
        private static void AdjustRecentFileList(string Filename)
        {
            int erase = RecentFileCount;

            for (int i = 1; i <= RecentFileCount; i++)
            {
                // The comparison ignores case, so a path that differs only in letter case counts
                // as the same entry. A missing value reads as the empty string.
                if (string.Equals(Registry.GetValue(RecentFilesKey, string.Format("RecentFile{0}", i), "") as string, Filename, StringComparison.OrdinalIgnoreCase))
                {
                    erase = i;
                    break;
                }
            }

            for (int count = RecentFileCount - 1; count > 0; count--)
            {
                if (erase > count)
                {
                    Registry.SetValue(RecentFilesKey, string.Format("RecentFile{0}", count + 1),
                        Registry.GetValue(RecentFilesKey, string.Format("RecentFile{0}", count), "") ?? "");
                }
            }

            // If the file is already first, nothing was shifted and slot 1 is left as it is.
            if (erase != 1)
            {
                Registry.SetValue(RecentFilesKey, "RecentFile1", Filename);
            }
        }

        private static bool IsWorkbenchDiagnostic(MlReader reader)
        {
            return reader.MatchXmlNameAndNamespace(XmlRootElement, XmlNamespace);
        }

        /// <summary>
        /// Returns the path under RootPath only if that file exists, otherwise the input unchanged.
        /// A rooted input stays rooted because Path.Combine returns it as is.
        /// </summary>
        public string ResolveFullPath(string path)
        {
            string r = Path.Combine(RootPath, path);

            if (File.Exists(r)) return r;

            return path;
        }

        /// <summary>
        /// Strips a leading RootPath and then any leading backslashes: with root
        /// C:\P\DiagnosticData, C:\P\DiagnosticData\d\x.xml becomes d\x.xml. StartsWith here is
        /// culture-sensitive and case-sensitive.
        /// </summary>
        public string ToRelativePath(string path)
        {
            string root = RootPath;
            string relative;

            if (path.StartsWith(root))
                relative = path.Substring(root.Length);
            else
                relative = path;

            return relative.TrimStart('\\');
        }

        #endregion

        #region IXmlReader Members

        /// <summary>
        /// Fills the already-constructed child whose element name matches. Returning false tells
        /// the caller that this element was not handled here.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName.EqualsEVRALIX(XmlDiagnosticProjectElement))
                reader.ReadObjectData<DiagnosticProject>(_project, NodeName);
            else if (NodeName.EqualsEVRALIX(XmlWorkbenchOptionsElement))
                reader.ReadObjectData<WorkbenchPublishOptions>(_workbenchOptions, NodeName);
            else if (NodeName.EqualsEVRALIX(XmlDASHOptionsElement))
            {
                reader.ReadObjectData<DASHPublishingOptions>(_DASHPublishingOptions, NodeName);
            }
            else
                return false;

            return true;
        }

        #endregion

        #region IXmlReader PostPocessing

        /// <summary>
        /// Filename is set first because its setter overwrites rootPath. The third parameter then
        /// replaces that value, so swapping these lines would change rootPath.
        /// </summary>
        void IXmlReaderPreProcess.InitializeReader(MlReader reader)
        {
            Filename = (string)reader.Parameters[0];

            topLevelOnly = (bool)reader.Parameters[1];

            rootPath = (string)reader.Parameters[2];
        }


        /// <summary>
        /// When Filename names an existing file, this returns the DiagnosticData subfolder beside
        /// it, for example C:\P\DiagnosticData for C:\P\a.cdp. That differs from the rootPath field
        /// (C:\P). Otherwise it returns the field, or My Documents when the field is null.
        /// </summary>
        public string RootPath
        {
            get
            {
                if (Filename != null)
                    if (File.Exists(Filename))
                        return new FileInfo(Filename).DirectoryName + @"\DiagnosticData";

                if (rootPath != null)
                    return rootPath;

                return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
        }

        /// <summary>
        /// Only changes the fallback, because RootPath still prefers the folder of an existing
        /// Filename.
        /// </summary>
        public void SetRootPath(string newRootPath)
        {
            this.rootPath = newRootPath;
        }

        #endregion IXmlReader PostPocessing

        #region IDSISerializer Members
        /// <summary>
        /// Children are written in the order project, workbench options, DASH options inside the
        /// root element.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(XmlRootElement);

            _project.WriteProjectElement(writer, XmlDiagnosticProjectElement, false);
            _workbenchOptions.WriteXml(writer);
            _DASHPublishingOptions.WriteXml(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Version written by Write. Read uses the same number, 361, as the first version that
        /// contains DASH options.
        /// </summary>
        private static readonly short FILEVER = 361;

        public void Read(ProjectReader reader)
        {
            short VersionProject = reader.GetVersion();

            // Read order must mirror Write. Data older than version 361 has no DASH block, which
            // leaves the DASH options as constructed.
            reader.ReadClassData<DiagnosticProject>(_project);
            reader.ReadClassData<WorkbenchPublishOptions>(_workbenchOptions);

            if (VersionProject >= 361)
            {
                reader.ReadClassData<DASHPublishingOptions>(_DASHPublishingOptions);
            }
        }

        public int Write(ProjectWriter writer)
        {
            int size = 0;

            writer.WriteVersion(FILEVER);
            size = writer.WriteClassData(_project);
            size += writer.WriteClassData(_workbenchOptions);
            size += writer.WriteClassData(_DASHPublishingOptions);

            // 2 is added to the summed child sizes, matching the size of the short version value
            // written first.
            return 2 + size;

        }

        #endregion

        #region IXmlReaderPostProcessing Members

        /// <summary>
        /// Turns absolute item paths under the load folder into relative ones. The prefix test uses
        /// the rootPath field, while ToRelativePath strips the RootPath property, and the two can
        /// differ.
        /// </summary>
        public void ReaderPostProcessing(MlReader reader)
        {
            foreach (ProjectItem projectItem in this.Project.ProjectItems)
            {
                if (projectItem.DiagnosticFile.StartsWith(rootPath))
                {
                    projectItem.DiagnosticFile = ToRelativePath(projectItem.DiagnosticFile);
                }
            }
        }



        #endregion

        /// <summary>
        /// Builds a new project at newFilename\productID\productID.cdp: newFilename C:\Out and
        /// productID X1 give C:\Out\X1\X1.cdp. The folder is created if needed, then names, tool,
        /// versions and options are set before the file is saved.
        /// </summary>
        public static AuthoringProject CreateFromParts(string filename, string productID, string newFilename, string publishTool, string toolVersion, string version, string publishDate)
        {
            AuthoringProject project = default(AuthoringProject);

            FileInfo file = new FileInfo(filename);
            // The directory read from filename is replaced inside the try, so only newFilename and
            // productID decide the location.
            string projectPath = file.DirectoryName;

            file.Refresh();

            try
            {
                projectPath = Path.Combine(newFilename, productID);

                if (!Directory.Exists(projectPath))
                {
                    Directory.CreateDirectory(projectPath);
                }

                string p = Path.Combine(projectPath, productID) + ".cdp";

                project = new AuthoringProject();

                project.Filename = p;
                project.Project.Name = project.WorkbenchOptions.ProjectName = productID;

                project.Project.Version = new ProjectVersion();
                project.Project.Version.PublishTool = new Tool(publishTool, toolVersion);

                project.WorkbenchOptions.SetOptions(productID, version, true);

                project.DASHOptions.Initialize(productID, publishDate, "", true);

                project.Project.Filename = project.Filename = p;

                // Saves with confirmation and backup. WriteProject catches its own errors, so the
                // project can be returned even if this save failed. Only exceptions raised earlier
                // lead to null.
                project.SaveTo(p, true, true);

                return project;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Project Import", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return null;
        }
    }
}
