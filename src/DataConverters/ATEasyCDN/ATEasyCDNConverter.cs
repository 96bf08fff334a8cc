/*
 * Imports and exports a diagnostic converter setup that pairs a project with a condition set,
 * stored as XML and also written out as a plain-text condition report. Changes to the project or
 * condition set reach the converter through subscribed events, which set the UpdateRequired flag
 * and raise StateChanged or NameChanged for outside listeners. LoadConverter and OpenConverter
 * read a saved converter back through MlReader, and Import and WriteXml handle the two child
 * objects on read and write. SaveFile and SaveAs write the XML to the path resolved through the
 * attached diagnostic. WriteToFile and ExportToFile build the report from the design's first
 * procedure.
 */
using System;
using System.IO;
using System.Text;
using Telerik.WinControls;

using System.Windows.Forms;
using System.Xml;
using EVRALIX;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Utilities;
using EVRALIX.Xml;
using EVRALIX.Workbench;
using static EVRALIX.DataConverters.UI.UIDataConverterXmlConstants;

namespace EVRALIX.DataConverters.ATEasyCDN
{
    public class ATEasyCDNConverter : EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlReaderPostProcessing
    {
        public static string LicenseProduct
        {
            get
            {
                return "DPFA";
            }
        }
        public static string LicenseVersion
        {
            get
            {
                return "2.2.3";
            }
        }
        /// <summary>
        /// Used as the XML element name in WriteXml and as the class key that LoadConverter passes
        /// to ReadClassData.
        /// </summary>
        public static string ClassName
        {
            get
            {
                return "ATEASYCDNCONVERTER";
            }
        }

        public static string TypeDisplayName
        {
            get
            {
                return "ATEasyCDN Converter";
            }
        }

        public static string TypeDescription
        {
            get
            {
                return "This reads in an ATEasyCDN 'Project' file.  This "
                    + "file type is XML in nature and uses the same signal naming convention.  "
                    + "ATEasyCDN is an object-oriented diagnostic framework developed by "
                    + "Little Concepts.";
            }
        }

        public static string TypeVersion
        {
            get
            {
                //
                // the short format removes the build suffix
                //
                var v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                return $"Ver. {v.Major}.{v.Minor}.{v.Build}";
            }
        }
        /// <summary>
        /// Returns an empty string when the executing assembly has no company attribute, and
        /// otherwise the first attribute's Company value.
        /// </summary>
        public static string TypeAuthor
        {
            get
            {
                var attributes
                    = System.Reflection.Assembly
                        .GetExecutingAssembly()
                        .GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((System.Reflection.AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }

        public event EventHandler StateChanged;

        /// <summary>
        /// Raised from the UpdateRequired setter only, and only when the flag actually changes
        /// value.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }
        public event EventHandler NameChanged;

        /// <summary>
        /// Relays name changes from the project or condition set, so listeners see one NameChanged
        /// source for both.
        /// </summary>
        private void OnConverterNameChanged(EventArgs e)
        {
            if (NameChanged != null)
            {
                NameChanged(this, e);
            }
        }
        /// <summary>
        /// Set to the platform newline in Initialize and used between every line of the text
        /// report.
        /// </summary>
        private string lineFeed;

        /// <summary>
        /// Reads project and conditionSet without null checks, so it relies on both being set, as
        /// Initialize does.
        /// </summary>
        public string Name
        {
            get
            {
                return string.Format(
                            "ATEasyCDN Project: {0} CS: {1}", project.Name, conditionSet.Name);
            }
        }

        public string Description
        {
            get
            {
                return string.Format(
                    "ATEasyCDN Project File Name: {0}, Condition Set: {1}", project.Name, conditionSet.Name);
            }
        }

        /// <summary>
        /// Both names need at least two characters, so a project named "A" is not convertable even
        /// when the condition set name is valid.
        /// </summary>
        public bool IsConvertable
        {
            get
            {
                return project.Name.Length > 1 && conditionSet.Name.Length > 1;
            }
        }
        private ATEasyProject project;

        private ConditionSet conditionSet;
        private string _filename;
        private WorkbenchDiagnostic _diagnostic;
        public WorkbenchDiagnostic Diagnostic
        {
            get
            {
                return _diagnostic;

            }
            set
            {
                _diagnostic = value;
            }
        }

        /// <summary>
        /// Null whenever no diagnostic is attached.
        /// </summary>
        public ProjectData Design
        {
            get
            {
                return (_diagnostic != null)
                        ? _diagnostic.Design
                        : null;
            }
        }

        public string Filename
        {
            get
            {
                return _filename;
            }
            set
            {
                // Assigning the same name again does nothing, so UpdateRequired and StateChanged
                // are raised only by a real change.
                if (_filename != value)  // the filename has changed
                {
                    _filename = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// get the path reference, if have a full path just return it (e.g. may
        /// have been relocated), otherwise build it
        /// </summary>
        public string FullPathReference
        {
            // Returns an empty string when either no diagnostic is attached or no filename is set.
            // Otherwise the diagnostic decides how a relative name is turned into a path.
            get
            {
                if (_diagnostic != null)
                {
                    if (!string.IsNullOrEmpty(_filename))  // have an import?
                    {
                        return _diagnostic.ResolvePath(_filename);
                    }
                }

                return string.Empty;
            }
        }
        public ATEasyProject Project
        {
            get
            {
                return project;
            }
            set
            {
                // Handlers move from the old object to the new one, so a replaced project no
                // longer marks this converter as changed or renamed.
                if (project != value)
                {
                    if (project != null)
                    {
                        project.NameChanged -= new EventHandler(ProjectConditionNameChanged);
                        project.StateChanged -= new EventHandler(Member_UpdateStateChanged);
                    }
                    project = value;
                    if (project != null)
                    {
                        project.NameChanged += new EventHandler(ProjectConditionNameChanged);
                        project.StateChanged += new EventHandler(Member_UpdateStateChanged);
                    }
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Any state change in the project or condition set marks the converter as needing an
        /// update. StateChanged fires only if the flag was clear before.
        /// </summary>
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;

        }
        private void ProjectConditionNameChanged(object sender, EventArgs e)
        {
            this.OnConverterNameChanged(e);
        }

        public ConditionSet ConditionSet
        {
            get
            {
                return conditionSet;
            }
            set
            {
                // Same handler swap as the Project setter, so only the current condition set feeds
                // events into this converter.
                if (conditionSet != value)
                {
                    if (conditionSet != null)
                    {
                        conditionSet.NameChanged -= new EventHandler(ProjectConditionNameChanged);
                        conditionSet.StateChanged -= new EventHandler(Member_UpdateStateChanged);
                    }
                    conditionSet = value;
                    if (conditionSet != null)
                    {
                        conditionSet.NameChanged += new EventHandler(ProjectConditionNameChanged);
                        conditionSet.StateChanged += new EventHandler(Member_UpdateStateChanged);
                    }
                    UpdateRequired = true;
                }
            }
        }
        private bool updateRequired;

        /// <summary>
        /// The setter raises StateChanged only on an actual change, so repeated true assignments
        /// from member events notify once until the flag is cleared.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Writes the field directly, so clearing the flag here never raises StateChanged.
        /// SaveFile, ReaderPostProcessing and Initialize rely on this to reset the flag quietly
        /// after a save, a read or setup.
        /// </summary>
        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }
        public ATEasyCDNConverter()
        {
            Initialize();
        }
        /// <summary>
        /// Assigning Project and ConditionSet sets the flag through their setters. The final call
        /// clears it, so a fresh converter starts with UpdateRequired false.
        /// </summary>
        public void Initialize()
        {
            lineFeed = Environment.NewLine;
            this.Project = new ATEasyProject();
            this.ConditionSet = new ConditionSet();
            this.MarkUpdateRequired();

        }
        public void ResetState()
        {
            this.DetachHandlers(false);
        }
        public void DetachHandlers(bool detach)
        {
            if (detach)
            {
                if (project != null)
                {
                    project.NameChanged -= new EventHandler(ProjectConditionNameChanged);
                    project.StateChanged -= new EventHandler(Member_UpdateStateChanged);
                }
                if (conditionSet != null)
                {
                    conditionSet.NameChanged -= new EventHandler(ProjectConditionNameChanged);
                    conditionSet.StateChanged -= new EventHandler(Member_UpdateStateChanged);
                }
            }
        }
        /// <summary>
        /// The path argument only prefills the file name in the dialog. The actual load uses
        /// whatever the user picks and returns null on cancel.
        /// </summary>
        public static ATEasyCDNConverter OpenConverter(string initialDirectory, string path)
        {
            var fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.RestoreDirectory = false;
            // With existence checks off, a typed name that does not exist still reaches
            // LoadConverter, which warns and returns null.
            fileDialog.CheckFileExists = false;
            fileDialog.CheckPathExists = false;
            fileDialog.ShowHelp = false;
            fileDialog.Title = "Import ATEasyCDN Project File";
            if (!string.IsNullOrEmpty(path))
            {
                fileDialog.FileName = Path.GetFileName(path.Trim());
            }
            fileDialog.DefaultExt = ConverterFileExtension;
            fileDialog.FilterIndex = 0;
            fileDialog.InitialDirectory = initialDirectory;
            fileDialog.AddExtension = false;
            fileDialog.Filter = string.Format("ATEasyCDN Project (*.{0})|*.{0}|All files (*.*)|*.*",
                                ConverterFileExtension);
            if (fileDialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }
            path = fileDialog.FileName;
            return LoadConverter(path);
        }

        /// <summary>
        /// The report is written only to a rooted path, and write errors are reported in a
        /// message box. An existing file is replaced without a prompt, because OverwritePrompt is off.
        /// </summary>
        public void WriteToFile(string initialDirectory, string projectName, bool licensed)
        {
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.RestoreDirectory = false;
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.ShowHelp = false;
            saveFileDialog.Title = "Create ATEasyCDN Configuration File";
            saveFileDialog.DefaultExt = ConverterFileExtension;
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.InitialDirectory = initialDirectory;
            saveFileDialog.OverwritePrompt = false;
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = string.Format(
                "ATEasyCDN Project (*.{0})|*.{0}|All files (*.*)|*.*", ConverterFileExtension);

            // A cancelled dialog writes nothing and shows no message.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (Path.IsPathRooted(saveFileDialog.FileName))
                {
                    try
                    {
                        // File.CreateText truncates an existing file. WriteLine adds one more
                        // newline after the report's closing line.
                        using (StreamWriter writer = File.CreateText(saveFileDialog.FileName))
                        {
                            writer.WriteLine(GetStringConversion(projectName, licensed));
                        }
                    }
                    catch (Exception ex)
                    {
                        string caption = string.Format("Export Exception: {0}", this.GetType().ToString());
                        MessageBox.Show(Utilities.ExceptionMessage(ex), caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
        }
        /// <summary>
        /// Returns true once the user confirms a name, even though SaveFile reports its own errors
        /// in a message box rather than throwing.
        /// </summary>
        public bool SaveAs(string initialDirectory, string extension)
        {
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.RestoreDirectory = false;
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.ShowHelp = false;
            saveFileDialog.Title = "Create ATEasyCDN Configuration File";
            if (!string.IsNullOrEmpty(_filename))
            {
                saveFileDialog.FileName = Path.GetFileName(_filename.Trim());
            }
            saveFileDialog.DefaultExt = ConverterFileExtension;
            saveFileDialog.FilterIndex = 0;
            saveFileDialog.InitialDirectory = initialDirectory;
            saveFileDialog.OverwritePrompt = false;
            saveFileDialog.AddExtension = true;
            // The filter uses the caller's extension, while the default extension added to a bare
            // name is always ConverterFileExtension.
            saveFileDialog.Filter = string.Format(
                "ATEasyCDN Project (*.{0})|*.{0}|All files (*.*)|*.*", extension);

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Sets the field directly rather than through Filename, so choosing a name alone
                // does not raise StateChanged. SaveFile later resolves this name through
                // FullPathReference.
                _filename = saveFileDialog.FileName;
                // With prompt false, any existing file at the target is deleted without a backup,
                // whatever the backup argument says.
                this.SaveFile(false, true);
                return true;
            }
            return false;
        }


        public void SaveFile(bool prompt, bool backup)
        {
            // When no diagnostic is attached this resolves to an empty string, so the path depends
            // on Diagnostic being set before saving.
            string fullPathToOutputFile = FullPathReference;
            try
            {
                if (File.Exists(fullPathToOutputFile))
                {
                    if (prompt)
                    {
                        if (MessageBox.Show(string.Format("The file {0} already exists. Do you want to overwrite it?", Path.GetFileName(fullPathToOutputFile)), "Overwrite File", MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Asterisk) == DialogResult.OK)
                        {
                            if (File.Exists(fullPathToOutputFile))
                            {
                                // The backup only happens on the prompted path. An older .bak is
                                // deleted first because File.Move fails when the target exists.
                                if (backup)
                                {
                                    string bakPath = Path.ChangeExtension(fullPathToOutputFile, ".bak");
                                    if (File.Exists(bakPath))
                                    {
                                        File.Delete(bakPath);
                                    }
                                    //
                                    // rename the file
                                    //
                                    File.Move(fullPathToOutputFile, bakPath);
                                }
                            }
                        }
                        else
                        {
                            // Cancelling the overwrite prompt leaves the file and the update flag
                            // untouched.
                            return;
                        }
                    }
                    else
                    {
                        File.Delete(fullPathToOutputFile);
                    }
                }

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                // Goes through the setter, so a new path raises UpdateRequired. The
                // MarkUpdateRequired call after a successful write then clears it again.
                Filename = fullPathToOutputFile;
                using (XmlWriter writer = XmlWriter.Create(fullPathToOutputFile, settings))
                {
                    // Write XML data.
                    writer.WriteStartDocument();
                    // Only the converter element is written between the document start and end,
                    // with the project and condition set nested inside it.
                    this.WriteXml(writer);
                    writer.WriteEndDocument();
                    writer.Flush();
                }
                // Reached only if the write succeeded. A failure jumps to the catch, and the flag
                // stays as it was.
                this.MarkUpdateRequired();
            }
            catch (Exception ex)
            {
                string caption = string.Format("Save Exception: {0}", this.GetType().ToString());
                MessageBox.Show(Utilities.ExceptionMessage(ex), caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Returns null when the file is missing, is not this converter type, or fails to parse.
        /// Each failure except the type mismatch shows a warning box first.
        /// </summary>
        public static ATEasyCDNConverter LoadConverter(string path)
        {
            MlReader reader = null;
            ATEasyCDNConverter importProject = null;
            try
            {
                if (File.Exists(path))
                {
                    var readerSettings = new XmlReaderSettings();
                    // Fragment conformance and disabled character checks let the reader accept
                    // content without a single document root or with characters strict XML would
                    // reject.
                    readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
                    readerSettings.IgnoreWhitespace = true;
                    readerSettings.CheckCharacters = false;
                    reader = new MlReader(XmlReader.Create(path, readerSettings));
                    if (reader != null)
                    {
                        // A file holding some other class type is closed without reading and
                        // yields null with no message.
                        if (IsConverterType(reader))
                        {
                            importProject = reader.ReadClassData<ATEasyCDNConverter>(ClassName);

                        }
                        reader.Close();
                    }
                }
                else
                {
                    string text = string.Format("Could not read project import, so create new project: {0}", path);
                    string caption = "NewProject(path)";
                    MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                string text = string.Format("Could not read project import, so create new project: {0}: {1}", path, Utilities.ExceptionMessage(ex));
                string caption = "NewProject(path)";
                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // read the focus reader
            if (importProject != null)
            {
                // Sets the path only after a successful read, so a loaded converter remembers
                // where it came from.
                importProject.Filename = path;
            }
            return importProject;
        }
        /// <summary>
        /// The second argument is a label naming this check, built from TypeDisplayName.
        /// </summary>
        private static bool IsConverterType(EVRALIX.Xml.MlReader reader)
        {

            return reader.HasClassType(XmlTypeFromStringAttribute(typeof(ATEasyCDNConverter)),
                        string.Format("IsConverterType({0})", TypeDisplayName));
        }

        /// <summary>
        /// Builds the text report: five header settings, a blank line, one block per test step,
        /// then a closing marker and a ReportToLog line. Without a diagnostic, only the header and
        /// footer are produced.
        /// </summary>
        private string GetStringConversion(string projectName, bool licensed)
        {
            var diagBriefDump = new StringBuilder();
            diagBriefDump.Append(string.Format("FailCSName = {0}", this.ConditionSet.Name));
            diagBriefDump.Append(lineFeed);
            diagBriefDump.Append(string.Format("ProjectName = {0}", projectName));
            diagBriefDump.Append(lineFeed);
            diagBriefDump.Append(string.Format("DumpAnalyzeResultsToLog = {0}", this.ConditionSet.DumpAnalyzeResultsToLog));
            diagBriefDump.Append(lineFeed);
            diagBriefDump.Append(string.Format("DisplayAnalyzeDialog = {0}", this.ConditionSet.DisplayAnalyzeDialog));
            diagBriefDump.Append(lineFeed);
            diagBriefDump.Append(string.Format("MaxNumberOfFaultsToDump = {0}", this.ConditionSet.MaxNumberOfFaultsToDump));
            diagBriefDump.Append(lineFeed);
            diagBriefDump.Append(lineFeed);
            if (_diagnostic != null)
            {
                var d = _diagnostic.Design;
                var dd = d.FirstProcedure;
                // Numbering restarts before each report, so repeated exports produce the same
                // condition numbers.
                Condition.ResetNumber(this.ConditionSet.Conditions);
                int condCount = 1;
                try
                {
                    foreach (DiagnosticStep ds in dd.DiagnosticSteps)
                    {
                        // Only test steps produce a condition. Every other execution type is
                        // skipped and does not advance the condition number.
                        if (ds.Execution.ExecutionKind == ExecutionType.Test)
                        {
                            Condition condition = Condition.Create(conditionSet, ds, d, dd);
                            diagBriefDump.Append(condition.FormatReport(conditionSet.Name, condCount));
                            diagBriefDump.Append(lineFeed);
                            condCount = condCount + 1;
                            // Licensed output includes every test step. Unlicensed output stops
                            // after the first: condCount goes from 1 to 2, and 2 > 1 breaks the
                            // loop, so exactly one condition is written.
                            if (licensed == true)
                            {
                                continue;
                            }
                            if (condCount > 1)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utilities.ExceptionMessage(ex);
                }
            }

            diagBriefDump.Append(lineFeed);
            diagBriefDump.Append("//End Diagnostics");
            diagBriefDump.Append(lineFeed);
            // Writes the condition set name, not the project name, as the ReportToLog value.
            diagBriefDump.Append(string.Format("ReportToLog = {0}", this.ConditionSet.Name));
            diagBriefDump.Append(lineFeed);
            return diagBriefDump.ToString();
        }
        /// <summary>
        /// An empty or null project name falls back to "Golden.csv". A null directory skips the
        /// export silently, while an empty one still opens the save dialog.
        /// </summary>
        public void ExportToFile(string projectName, string directory, bool licensed)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                projectName = "Golden.csv";

            }
            if (directory != null)
            {
                this.WriteToFile(directory, projectName, licensed);
            }
        }
        private string condition(string name, string description, string cset, int count)
        {
            var diagBriefDump = new StringBuilder();

            diagBriefDump.Append(lineFeed);
            diagBriefDump.Append(string.Format("Condition{1} = {0} {1} VALUE IS NOT EMPTY ", cset, count));
            diagBriefDump.Append(lineFeed);
            diagBriefDump.Append(string.Format("ConditionName = {0} ", name));
            diagBriefDump.Append(lineFeed);

            return diagBriefDump.ToString();
        }

        /// <summary>
        /// Returns true when objectName matches one of the two child class names and the object has
        /// been read and assigned. Any other name returns false and leaves the converter unchanged.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader reader, string objectName)
        {
            if (string.Equals(objectName, ATEasyProject.ClassName))
            {
                // Assigning through the property moves the event handlers to the newly read object
                // and sets UpdateRequired.
                this.Project = reader.ReadClassData<ATEasyProject>(objectName);
            }
            else if (String.Equals(objectName, ConditionSet.ClassName))
            {
                this.ConditionSet = reader.ReadClassData<ConditionSet>(objectName);
            }
            else // not us
            {
                return false;
            }

            return true;    // matches
        }

        /// <summary>
        /// The wrapper element uses ClassName, which LoadConverter looks for. The child elements
        /// are later matched by name in Import.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ClassName);
            project.WriteXml(writer);
            conditionSet.WriteXml(writer);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Runs after reading finishes and clears the flag that the Import assignments set, so a
        /// freshly loaded converter is not reported as changed.
        /// </summary>
        public void ReaderPostProcessing(MlReader reader)
        {
            this.MarkUpdateRequired();
        }
        /// <summary>
        /// Copies into the existing project and condition set instead of replacing them, so the
        /// subscribed handlers stay attached. A null source leaves everything unchanged.
        /// </summary>
        public void CopyFrom(ATEasyCDNConverter source)
        {
            if (source == null)
            {
                return;
            }
            if (source.Project != null)
            {
                this.Project.CopyFrom(source.Project);
            }
            if (source.ConditionSet != null)
            {
                this.ConditionSet.CopyFrom(source.ConditionSet);
            }
            // Uses the setter, so a different filename marks the converter as needing an update.
            this.Filename = source.Filename;
        }
    }
}
