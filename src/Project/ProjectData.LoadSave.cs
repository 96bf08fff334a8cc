using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.IO;
using System.IO.Compression;

using System.ComponentModel;

using EVRALIX.Serialization;

using EVRALIX.Xml;
using EVRALIX.Project.Info;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Design;
using EVRALIX.Project.Types;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Workbench;

namespace EVRALIX.Project
{
    /// <summary>
    /// Summary description for ProjectData.
    /// </summary>
    public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
    {
        #region Loading/Saving Functions
        /// <summary>
        /// function to perform the saving of a project to file
        /// </summary>
        /// <param name="ConfirmOverwrite">True to ask before an existing file is replaced</param>
        /// <param name="MakeBackup">True if a backup is to be made to the .bak file first</param>
        public void SaveProject(bool ConfirmOverwrite, bool MakeBackup)
        {
            // A relative or empty Filename counts as no project set; the save stops before any
            // file on disk is touched.
            bool bProjectSet = Path.IsPathRooted(Filename);
            if (bProjectSet == false)
            {
                MessageBox.Show(Workbench.Actions.NoProjectText + Filename, Workbench.Actions.Project_Save_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // OK is the default so the save goes ahead whenever no prompt is shown, either because
            // confirmation is off or the file does not exist yet.
            DialogResult dr = System.Windows.Forms.DialogResult.OK;
            if (ConfirmOverwrite && File.Exists(Filename))
                dr = MessageBox.Show(Constant.BackupPromptText, Constant.BackupPromptTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (dr != System.Windows.Forms.DialogResult.OK)
                return;

            // The old file is moved aside or deleted before the write, so a failure while writing
            // leaves no file at Filename, only the backup when MakeBackup was true.
            if (File.Exists(Filename))
            {
                if (MakeBackup)
                {
                    // Any earlier backup is deleted first because File.Move throws when the
                    // destination already exists.
                    string BackupFile = Filename + @".bak";

                    if (File.Exists(BackupFile))
                        File.Delete(BackupFile);

                    File.Move(Filename, BackupFile);
                }
                else
                {
                    File.Delete(Filename);
                }
            }

            using (FileStream fs = File.Create(Filename))
            using (BufferedStream bs = new BufferedStream(fs))
            {
                // The header is always written as UTF8; only the text after it uses the project's
                // chosen encoding, and an unparseable TextEncoding falls back to UTF8. Readers
                // must read the header the same way.
                ProjectWriter pw = new ProjectWriter(bs, Encoding.UTF8);
                var encoding = ProjectWriter.ParseEncoding(TextEncoding);
                if (encoding == null)
                    encoding = Encoding.UTF8;

                // The order of version, encoding value and encoding is the file header and must
                // match what the readers expect before the object body.
                pw.WriteValue(ProjectData.DatabaseVersion);
                pw.WriteValue(ProjectWriter.GetEncodingValue(encoding));
                pw.WriteValue(encoding);
                //Save the project.
                pw.WriteObject(this);
                // Closing here flushes the buffer to disk before the file is renamed below; an
                // unflushed buffer would leave a short file.
                bs.Close();
            }

            // The plain serialized file is renamed aside and then gzip-compressed back under the
            // original name, so the saved project is always compressed.
            string sEncryptedFilename = Filename + Constant.EncryptedExtention;
            File.Move(Filename, sEncryptedFilename);

            using (FileStream fsInput = File.Open(sEncryptedFilename, FileMode.Open))
            {
                using (FileStream projectFile = File.Create(Filename))
                {
                    using (GZipStream gzsOutput = new GZipStream(projectFile, CompressionMode.Compress))
                    {
                        fsInput.CopyTo(gzsOutput);
                    }
                }
            }

            //delete the uncompressed copy
            try
            {
                // If this delete fails, the uncompressed copy stays beside the project; the save
                // is still counted as done.
                File.Delete(sEncryptedFilename);
            }
            catch { }  //Problems deleting the target file should not prevent the save from succeeding.
        }

        /// <summary>
        /// public function to perform the saving of a project to file, and the embedded file
        /// </summary>
        /// <param name="EmbeddedFilename">The filename for the embedded file</param>
        /// <param name="ConfirmOverwrite">True to ask before an existing file is replaced</param>
        /// <param name="MakeBackup">True if a backup is to be made to the backup file first</param>
        public void SaveEmbeddedFromPath(string EmbeddedFilename, bool ConfirmOverwrite, bool MakeBackup, WorkbenchDiagnostic diag)
        {
            // The path is stored on the instance because SaveEmbedded reads EmbeddedFilename and
            // not a parameter.
            this.EmbeddedFilename = EmbeddedFilename;
            SaveEmbedded(ConfirmOverwrite, MakeBackup, diag);
        }

        /// <summary>
        /// public function to perform the saving of a project to file, and the embedded file
        /// </summary>
        /// <param name="embeddedFile">The filename for the embedded file</param>
        /// <param name="ConfirmOverwrite">True to ask before an existing file is replaced</param>
        /// <param name="MakeBackup">True if a backup is to be made to the backup file first</param>
        public void SaveEmbeddedFromUri(System.Uri embeddedFile, bool ConfirmOverwrite, bool MakeBackup, WorkbenchDiagnostic diag)
        {
            // LocalPath removes URI escaping, so a path with spaces arrives here with spaces and
            // not as %20.
            this.EmbeddedFilename = embeddedFile.LocalPath;
            SaveEmbedded(ConfirmOverwrite, MakeBackup, diag);
        }

        /// <summary>
        /// function to perform the saving of a project to file, and the embedded file
        /// </summary>
        /// <param name="ConfirmOverwrite">True to ask before an existing file is replaced</param>
        /// <param name="MakeBackup">True if a backup is to be made to the backup file first</param>
        public void SaveEmbedded(bool ConfirmOverwrite, bool MakeBackup, WorkbenchDiagnostic diag)
        {
            // Maintenance procedures are assigned before any check, so this runs even when the
            // save is refused or cancelled.
            AssignMaintenanceProceduresToFaultGroups();

            bool bMasterFileSet = Path.IsPathRooted(EmbeddedFilename);

            //First, we cannot save to a blank filename...
            if (bMasterFileSet == false)
            {
                MessageBox.Show(Workbench.Actions.NoMasterText + EmbeddedFilename, Workbench.Actions.Project_Save_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DialogResult dr = System.Windows.Forms.DialogResult.OK;
            if (ConfirmOverwrite && File.Exists(EmbeddedFilename))
                dr = MessageBox.Show(Constant.OverWritePromptText, Constant.OverWritePromptTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (dr != System.Windows.Forms.DialogResult.OK)
                return;

            if (File.Exists(EmbeddedFilename))
            {
                if (MakeBackup)
                {
                    string BackupFile = EmbeddedFilename + Constant.BackupFileExtension;

                    //we may need to overwrite the backup file, so delete it first
                    if (File.Exists(BackupFile))
                        File.Delete(BackupFile);

                    File.Move(EmbeddedFilename, BackupFile);
                }
                else
                {
                    File.Delete(EmbeddedFilename);
                }
            }

            // The target folder may not exist for an embedded file, and File.Create throws without
            // it.
            string folder = Path.GetDirectoryName(EmbeddedFilename);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            using (FileStream fs = File.Create(EmbeddedFilename))
            using (BufferedStream bs = new BufferedStream(fs))
            {
                ProjectWriter pw = new ProjectWriter(bs, Encoding.UTF8);
                var encoding = ProjectWriter.ParseEncoding(TextEncoding);
                if (encoding == null)
                    encoding = Encoding.UTF8;

                pw.WriteValue(ProjectData.DatabaseVersion);
                pw.WriteValue(ProjectWriter.GetEncodingValue(encoding));
                pw.WriteValue(encoding);
                // The diagnostic is written between the header and the project body, so embedded
                // files differ from plain ones in layout and need a reader that expects it.
                pw.WriteValue(diag);
                pw.WriteEmbeddedObject(this);
                bs.Close();
            }

            string sEncryptedFilename = EmbeddedFilename + Constant.EncryptedExtention;
            File.Move(EmbeddedFilename, sEncryptedFilename);

            using (FileStream fsInput = File.Open(sEncryptedFilename, FileMode.Open))
            {
                using (FileStream projectFile = File.Create(EmbeddedFilename))
                {
                    using (GZipStream gzsOutput = new GZipStream(projectFile, CompressionMode.Compress))
                    {
                        fsInput.CopyTo(gzsOutput);
                    }
                }
            }

            //delete the uncompressed copy
            try
            {
                File.Delete(sEncryptedFilename);
            }
            catch { }  //Problems deleting the target file should not prevent the save from succeeding.
        }
        #endregion

        /// <summary>
        /// A function which asks for a project file and loads it in the background, providing its own LoadDialog
        /// </summary>
        /// <param name="filename">The filename initially offered</param>
        /// <param name="initialDirectory">The folder initially shown</param>
        /// <param name="worker">The worker which performs the loading</param>
        public static void BeginLoad(String filename, string initialDirectory, BackgroundWorker worker)
        {
            // State from any earlier load is cleared so a new dialog's callbacks never point at a
            // disposed dialog.
            if (ProjectData.callback != null)
                ProjectData.callback = null;

            if (ProjectData.loadDialog != null)
            {
                ProjectData.loadDialog.Dispose();
                ProjectData.loadDialog = null;
            }

            Forms.LoadDiagMLDialog d = new EVRALIX.Project.Forms.LoadDiagMLDialog();
            d.Title = Constant.LoadProjectTitle;
            d.Filter = Constant.LoadProjectFilter;
            d.FilterIndex = 1;
            d.InitialDirectory = initialDirectory;
            d.FileName = filename;
            d.RestoreDirectory = true;

            if (d.ShowDialog() != DialogResult.OK)
                return;

            string projectFile = d.FileName;
            string projectFolder = System.IO.Path.GetDirectoryName(projectFile);
            // The chosen folder is stored in the registry so the next open dialog can start there.
            Microsoft.Win32.Registry.SetValue(Constant.LastFolderKey, Constant.LastFolderValue, projectFolder);

            ProjectData.loadDialog = new EVRALIX.Project.Forms.LoadDialog(projectFile);
            EVRALIX.Project.ProjectData.loadDialog.LeaveOpen = d.LeaveOpen;
            ProjectData.loadDialog.Show();
            ProjectData.callback = new ProjectData.LoadCallback(ProjectData.loadDialog.RefreshDisplay);
            // The static project is reset so that no earlier project stays visible while this load
            // runs.
            project = null;

            try
            {
                worker.WorkerReportsProgress = true;
                // The handler is added on every call and removed again in worker_DoWork once
                // loading ends; without that removal a reused worker would run the load twice.
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                ProjectData.loadDialog.worker = worker;
                worker.RunWorkerAsync(projectFile);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Error loading file: ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private static void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (ProjectData.loadDialog != null)
            {
                // Status delegates are set only when a dialog exists; LoadProjectWithLoader clears
                // them again after loading.
                ProjectData.StatusLoading = new EVRALIX.Project.ProjectData.StatusHandler(ProjectData.loadDialog.SetStatus);
                ProjectData.StatusComplete = new EVRALIX.Project.ProjectData.StatusHandler(ProjectData.loadDialog.ResetStatus);
                ProjectData.SetStatusCount = new EVRALIX.Project.ProjectData.StatusCountHandler(ProjectData.loadDialog.SetCount);
            }

            e.Result = EVRALIX.Project.ProjectData.LoadProjectFile((string)e.Argument);

            // This line assumes loadDialog is not null, even though the check above allows for it.
            ProjectData.loadDialog.worker.DoWork -= new DoWorkEventHandler(worker_DoWork);
            if (ProjectData.CancelPending)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A function to load a project from file
        /// </summary>
        /// <param name="filename">The filename to load from</param>
        /// <returns>The Project</returns>
        public static ProjectData LoadProjectFile(String filename)
        {
            ProjectData project = null;

            try
            {
                project = LoadProjectWithLoader(filename);
                if (project != null)
                    project.Filename = filename;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Error loading file: ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return project;
        }

        public static ProjectData LoadProjectFromUri(Uri fileUri)
        {
            return ReadProjectFile(fileUri.LocalPath);
        }

        public static ProjectData ReadProjectFile(string filePath)
        {
            ProjectData project = null;

            try
            {
                if (File.Exists(filePath))
                {
                    using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read))
                    using (BufferedStream bs = new BufferedStream(fs))
                    using (GZipStream gzs = new GZipStream(bs, CompressionMode.Decompress, true))
                    {
                        var reader = new ProjectReader(gzs, Encoding.UTF8);
                        // The version is read only to advance past it; the value is not used here.
                        ProjectWriter.GetDBVersion(reader);

                        // GetDBVersion also reads the encoding value written after the version, so
                        // the encoding string comes next; the reader must stay in step with the
                        // writer's header layout.
                        var encoding = ProjectWriter.ParseEncoding(reader.ReadString());
                        if (encoding == null)
                            encoding = Encoding.UTF8;
                        reader.TextEncoding = encoding;
                        project = reader.ReadObject<EVRALIX.Project.ProjectData>();

                        if (project != null)
                            project.Filename = filePath;

                        gzs.Close();
                    }
                    // The double collect frees large temporary buffers from deserialization right
                    // away; the second pass picks up objects freed by finalizers after the first.
                    GC.Collect();
                    GC.Collect();
                    return project;
                }
                else
                {
                    MessageBox.Show("Cannot Load " + filePath, "File Open Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception e)
            {
                BasicExceptionHandler.Instance.AddException(e, typeof(ProjectData));
            }
            return project;
        }

        /// <summary>
        /// This is the same as ReadProjectFile but shows nothing: a missing file or any failure
        /// gives null without a message or a logged exception.
        /// </summary>
        public static ProjectData ReadProjectQuietly(string filePath)
        {
            ProjectData project = null;

            try
            {
                if (File.Exists(filePath))
                {
                    using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read))
                    using (BufferedStream bs = new BufferedStream(fs))
                    using (GZipStream gzs = new GZipStream(bs, CompressionMode.Decompress, true))
                    {
                        var reader = new ProjectReader(gzs, Encoding.UTF8);
                        ProjectWriter.GetDBVersion(reader);

                        var encoding = ProjectWriter.ParseEncoding(reader.ReadString());
                        if (encoding == null)
                            encoding = Encoding.UTF8;
                        reader.TextEncoding = encoding;
                        project = reader.ReadObject<EVRALIX.Project.ProjectData>();

                        if (project != null)
                            project.Filename = filePath;

                        gzs.Close();
                    }
                    GC.Collect();
                    GC.Collect();
                    return project;
                }
            }
            catch { }

            return project;
        }

        /// <summary>
        /// A function to load a project from file using a ProjectLoader
        /// </summary>
        /// <param name="filename">The filename to load from</param>
        /// <returns>The Project</returns>
        public static ProjectData LoadProjectWithLoader(String filename)
        {
            ProjectLoader loader = new ProjectLoader();
            // CancelPending is reset before each load so that a cancel from an earlier load does
            // not stop this one.
            CancelPending = false;
            ProjectData project = loader.LoadProject(filename);
            StatusLoading = null;
            StatusComplete = null;
            SetStatusCount = null;
            return project;
        }

        /// <summary>
        /// A parent ID of -1 marks the top level; FindOrAddByParentID may add that entry when it is
        /// absent, so reading this property can change the collection.
        /// </summary>
        public EVRALIX.Project.Design.HierData TopLevel { get => HierDataCollection.FindOrAddByParentID(-1, this); }

        public override string ToString()
        {
            HierData topLevel = TopLevel;
            if(topLevel is HierData hierData)
                return hierData.Name;
            return Name;
        }

        #region Object List
        public List<IItemObject> CollectItemObjects()
        {
            List<IItemObject> objects = new List<IItemObject>();

            foreach (Item item in this.Items)
            {
                // Only items with more than one object are collected, and then both the item and
                // its objects are added.
                if (item.Objects.Count > 1)
                {
                    AddToListAsRequired(objects, item);

                    foreach (ItemObject itemObject in item.Objects)
                    {
                        AddToListAsRequired(objects, itemObject);
                    }
                }
            }

            return objects;
        }

        private void AddToListAsRequired(List<IItemObject> list, IItemObject iItemObject)
        {
            if (iItemObject.Appearance != null)
            {
                ObjectStatus status = iItemObject.Appearance.ObjectStatus;
                // Only statuses 0, 1 and 2 count as visible; objects with no Appearance are always
                // left out.
                if (status == 0 || (byte)status == 1 || (byte)status == 2)
                    list.Add(iItemObject);
            }
        }
        #endregion

        public int GetHierDataId(string name)
        {
            return HierDataCollection.FindParentIDByExtID(name);
        }

        public object GetAttributeValue(string name, IInfoObject item)
        {
            return GetAttributeValueInContext(name, item, ItemContext.Object);
        }

        public object GetAttributeValueInContext(string name, IInfoObject item, ItemContext contextOfItem)
        {
            //Find the item and get the information
            IInfoObject i = item;
            IItemObject io = item as IItemObject;

            //Outside the all items context an item object takes its values from its repair root item
            if (io != null && contextOfItem != ItemContext.Object)
                i = GetRepairRootItem(io);

            // A fault group never yields an attribute value, whatever the context.
            if (item is FaultGroup)
                i = null;

            if (i != null)
            {
                return i.Attributes.GetValue(name);
            }

            return null;
        }

        /// <summary>
        /// This function checks all the tests to see if any tests share the same name. Any tests that have the same names are
        /// then put into a HashSet of the test. This function is typically called after a new Test is added or removed.
        /// </summary>
        private void BuildSameNameTestLists()
        {
            var testHatches = new List<TestHatch>();

            foreach (Test test in Tests)
            {
                //does this item need a TestHatch
                var hashCode = NameHashAlgorithm.ToHash(test.Name);

                //binary search or insert
                var hashTIdx = 0;
                // Binary search for the lower bound: the first hatch whose hash is not below
                // hashCode. This keeps testHatches sorted by hash, so each test costs a log-time
                // search plus a list insert instead of a scan over all hatches.
                var endHashTIdx = testHatches.Count;
                while (hashTIdx < endHashTIdx)
                {
                    var midHashTIdx = hashTIdx + (endHashTIdx - hashTIdx) / 2;
                    if (testHatches[midHashTIdx].HashCode >= hashCode)
                        endHashTIdx = midHashTIdx;
                    else
                        hashTIdx = midHashTIdx + 1;
                }
                // Tests whose names hash alike land in one hatch; if no hatch at the bound has
                // this hash, a new one is inserted there so the list stays sorted.
                if (hashTIdx < testHatches.Count && testHatches[hashTIdx].HashCode == hashCode)
                    testHatches[hashTIdx].Tests.Add(test);
                else
                    testHatches.Insert(hashTIdx, new TestHatch(test));
            }

            // Only a hatch with two or more tests can hold names that match. Different names may
            // still share a hash, so the exact string compare below is what decides membership.
            foreach (var testHatch in testHatches)
            {
                if (testHatch.Tests.Count <= 1)
                    continue;

                foreach (var test in testHatch.Tests)
                {
                    foreach (var neighbor in testHatch.Tests)
                    {
                        // A test is never listed as its own same-name neighbour. The pairwise loop
                        // is quadratic in the hatch size, which stays small unless many names
                        // collide.
                        if (test == neighbor)
                            continue;
                        if (string.Equals(test.Name, neighbor.Name))
                            test.SameNameTests.Add(neighbor);
                    }
                }
            }
        }
    }
}
