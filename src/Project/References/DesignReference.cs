/*
 * Stores a pointer from one project element to another: a test, an item or item object, the whole
 * project, or an item aspect. It records the kind of target and its IDs, link text and page topic.
 * The IDs are saved to and loaded from the binary package format and XML. ResolveReferencedObject
 * uses them to find the live object again in a workbench's project. Property setters raise
 * StateChanged through UpdateRequired, and the name and topic setters also raise ReferenceChanged.
 * OpenDocument launches the attached document, opening PDFs with the user's chosen viewer at the
 * stored page or named destination.
 */
namespace EVRALIX.Project.References
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Xml;
    using EVRALIX.Project;
    using EVRALIX.Project.IDs;
    using EVRALIX.Project.Design;
    using EVRALIX.Project.Tests;
    using EVRALIX.Serialization;
    using EVRALIX.Workbench;
    using EVRALIX.Xml;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using System.Collections.Generic;
    using EVRALIX.Utility;
    using System.Diagnostics;

    /// <summary>
    /// Reference from one object to another
    /// </summary>
    public partial class DesignReference : IDSISerializer, IXmlReader, IDisposable
    {
        /// <summary>
        /// These names are shared by WriteXml and Import, so renaming one changes the XML format in
        /// both directions.
        /// </summary>
        private const string CONST_DesignRef_Hier_Ext_ItemID = "Hierarchy_External_ItemID";
        private const string CONST_DesignRef_Express_ID = "eXpress_ID";
        private const string CONST_DesignRef_Express_Object_ID = "eXpress_FeatureID";
        private const string CONST_DesignRef_ReferenceName = "ReferenceName";
        private const string CONST_DesignRef_PageTopic = "PageTopic";
        /// <summary>
        /// Import accepts this name as a second spelling of the page topic, but WriteXml always
        /// writes CONST_DesignRef_PageTopic.
        /// </summary>
        private const string CONST_DesignRef_PageTopic_Alt = "Texis_PageTopic";
        private const string CONST_PDF_File_Extension = ".pdf";
        /// <summary>
        /// Name of the value under the .pdf UserChoice key that OpenDocument reads to find the
        /// user's chosen program identifier.
        /// </summary>
        private const string CONST_PDF_FILE_REG_PATH_ACROBAT_READER_READ_ONLY1 = "ProgId";
        private const string CONST_PDF_Reader_Exe_Name = "acrord32.exe";
        /// <summary>
        /// Reader templates take the page or destination first and the file second, e.g. page 12 of
        /// C:\d\a.pdf gives /A "page=12" "C:\d\a.pdf".
        /// </summary>
        private const string CONST_PDF_Reader_Page_Args = "/A \"page={0}\" \"{1}\"";
        private const string CONST_PDF_Reader_Topic_Args = "/A \"nameddest={0}\" \"{1}\"";
        private const string CONST_PDF_Viewer_Exe_Name = "Acrobat.exe";
        /// <summary>
        /// Viewer templates swap the order and put the file first, e.g. "C:\d\a.pdf" /A "page=12".
        /// </summary>
        private const string CONST_PDF_Viewer_Page_Args = "\"{0}\" /A \"page={1}\"";
        private const string CONST_PDF_Viewer_Topic_Args = "\"{0}\" /A \"nameddest={1}\"";

        /// <summary>
        /// Indicates we were changed
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// Indicates we were changed
        /// </summary>
        private EventHandler DesignReferenceChanged;

        /// <summary>
        /// File version
        /// </summary>
        private static readonly short FILEVER = 050;

        /// <summary>
        /// What type of reference is this?
        /// </summary>
        private ReferenceObject type;

        /// <summary>
        /// External ID of the item referred to
        /// </summary>
        private string hier_Ext_ItemID;

        /// <summary>
        /// External Express ID of the object referred to
        /// </summary>
        private int express_ID;

        /// <summary>
        /// ID of the Item Object referred to
        /// </summary>
        private int express_Object_ID;

        /// <summary>
        /// Name of this reference if applicable
        /// </summary>
        private string referenceName;

        /// <summary>
        /// Name of the page topic if applicable
        /// </summary>
        private string pageTopic;

        /// <summary>
        /// Flag that may be used to indicate that
        /// this reference has been recently changed and
        /// thus should be updated the next time a check is done
        /// </summary>
        private bool updateRequired;

        /// <summary>
        /// Fires when our update required state changes
        /// </summary>
        public event EventHandler StateChanged
        {
            // Lock-free subscribe: read the current delegate, build a combined copy and swap it in
            // only if the field still holds what was read; if another thread changed it meanwhile,
            // retry with the newer value so no subscription is lost.
            add
            {
                EventHandler oldHandler;
                EventHandler currentHandler = this.UpdateStateChanged;
                do
                {
                    oldHandler = currentHandler;
                    EventHandler newHandler =
                        (EventHandler)Delegate.Combine(oldHandler, value);
                    currentHandler =
                        Interlocked.CompareExchange<EventHandler>(
                            ref this.UpdateStateChanged, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
            // Same compare-and-swap retry as add, using Delegate.Remove so that concurrent
            // unsubscribes do not overwrite each other.
            remove
            {
                EventHandler oldHandler;
                EventHandler currentHandler = this.UpdateStateChanged;
                do
                {
                    oldHandler = currentHandler;
                    EventHandler newHandler =
                        (EventHandler)Delegate.Remove(oldHandler, value);
                    currentHandler =
                        Interlocked.CompareExchange<EventHandler>(
                            ref this.UpdateStateChanged, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raises StateChanged with this instance as sender; does nothing when no handler is
        /// attached.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (this.UpdateStateChanged != null)
                this.UpdateStateChanged(this, e);
        }

        /// <summary>
        /// fires when anything changes
        /// </summary>
        public event EventHandler ReferenceChanged
        {
            // Same lock-free compare-and-swap pattern as StateChanged, applied to the
            // ReferenceChanged delegate field.
            add
            {
                EventHandler oldHandler;
                EventHandler currentHandler = this.DesignReferenceChanged;
                do
                {
                    oldHandler = currentHandler;
                    EventHandler newHandler =
                        (EventHandler)Delegate.Combine(oldHandler, value);
                    currentHandler =
                        Interlocked.CompareExchange<EventHandler>(
                            ref this.DesignReferenceChanged, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
            remove
            {
                EventHandler oldHandler;
                EventHandler currentHandler = this.DesignReferenceChanged;
                do
                {
                    oldHandler = currentHandler;
                    EventHandler newHandler =
                        (EventHandler)Delegate.Remove(oldHandler, value);
                    currentHandler =
                        Interlocked.CompareExchange<EventHandler>(
                            ref this.DesignReferenceChanged, newHandler,
                            oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raises ReferenceChanged with this instance as sender; does nothing when there are no
        /// subscribers.
        /// </summary>
        private void OnDesignReferenceChanged(EventArgs e)
        {
            if (this.DesignReferenceChanged != null)
                this.DesignReferenceChanged(this, e);
        }

        /// <summary>
        /// What type of reference is this?
        /// </summary>
        public ReferenceObject ReferenceType
        {
            get { return this.type; }

            set
            {
                // Only a real change marks the reference for update, so assigning the current
                // value raises no StateChanged. The ID setters below follow the same rule.
                if (this.type != value)
                {
                    this.type = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// External ID of the item referred to
        /// </summary>
        public string Hier_Ext_ItemID
        {
            get { return this.hier_Ext_ItemID; }

            set
            {
                if (this.hier_Ext_ItemID != value)
                {
                    this.hier_Ext_ItemID = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// External Express ID of the object referred to
        /// </summary>
        public int eXpress_ID
        {
            get { return this.express_ID; }

            set
            {
                if (this.express_ID != value)
                {
                    this.express_ID = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// ID of the Item Object referred to
        /// </summary>
        public int eXpress_Object_ID
        {
            get { return this.express_Object_ID; }

            set
            {
                if (this.express_Object_ID != value)
                {
                    this.express_Object_ID = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Name of this reference if applicable, used as the link text
        /// </summary>
        public string ReferenceName
        {
            get { return this.referenceName; }

            set
            {
                // A changed name marks the update first, which raises StateChanged, and then
                // raises ReferenceChanged. Subscribers to StateChanged therefore run before those
                // of ReferenceChanged.
                if (this.referenceName != value)
                {
                    this.referenceName = value;
                    this.UpdateRequired = true;

                    OnDesignReferenceChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Name of the page topic if applicable, else empty
        /// </summary>
        public string PageTopic
        {
            get { return this.pageTopic; }

            set
            {
                // Same as ReferenceName: a changed topic raises StateChanged and then
                // ReferenceChanged, in that order.
                if (this.pageTopic != value)
                {
                    this.pageTopic = value;
                    this.UpdateRequired = true;

                    OnDesignReferenceChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The DocumentReference of the linked file, if any
        /// </summary>
        public DocumentReference DocumentReference { get; set; }

        /// <summary>
        /// Name of the referenced object for debuggin purposes
        /// </summary>
        public string ObjectName
        {
            get
            {
                // Any target that does not implement IID, including a null or unresolved
                // ReferencedObject, reports the fixed text instead.
                if (this.ReferencedObject is IID)
                    return ((IID)this.ReferencedObject).Name;
                return @"Non-Item Object";
            }
        }

        /// <summary>
        /// Flag that may be used to indicate that
        /// this reference has been recently changed and
        /// thus should be updated the next time a check is done
        /// </summary>
        public bool UpdateRequired
        {
            get { return this.updateRequired; }

            set
            {
                // Raises StateChanged on every assignment, even when the value does not change, so
                // setting it to false also notifies subscribers.
                this.updateRequired = value;
                this.OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets the update flag to false; client code does not need to acknowledge the flag
        /// being set to false, this method is provided for convenience
        /// </summary>
        public void ClearUpdateRequired()
        {
            // Writes the field directly, so clearing through this method raises no StateChanged,
            // unlike setting UpdateRequired to false.
            this.updateRequired = false;
        }

        /// <summary>
        /// The object itself, if it has been found.
        /// </summary>
        public object ReferencedObject { get; set; }

        /// <summary>
        /// Update referenced object from workbench
        /// </summary>
        /// <param name="aw">A EVRALIX.Workbench.WorkbenchDiagnostic</param>
        /// <remarks>Only the Referenced Object is updated; the Document Reference
        /// of a linked file is left as it is.
        /// </remarks>
        public void ResolveReferencedObject(WorkbenchDiagnostic aw)
        {
            // Chooses the lookup by ReferenceType and overwrites ReferencedObject with the result,
            // or with null when nothing matches. UpdateRequired is not touched.
            ProjectData design = aw.Design;

            switch (this.ReferenceType)
            {
                case ReferenceObject.Item:
                    ReferencedObject = design.FindObjectByDesignReference(this);
                    break;

                case ReferenceObject.Test:
                    this.ReferencedObject = null;
                    // Linear scan: the first test whose procedure Ext_ID equals express_ID wins,
                    // and the value stays null if none match.
                    foreach (Test loopVariableToBeNamedBetter in design.Tests)
                    {
                        var check = loopVariableToBeNamedBetter;
                        if (
                            check.Procedure.Ext_ID !=
                            this.express_ID)
                            continue;

                        this.ReferencedObject = check;
                        break;
                    }

                    break;

                case ReferenceObject.Design:
                    this.ReferencedObject = design;
                    break;

                case ReferenceObject.Aspect:
                    // Aspects are looked up by express_ID, which the constructor fills from the
                    // aspect's ID.
                    this.ReferencedObject = aw.ItemAspects.FindByKey(
                        this.express_ID);
                    break;

                // Unknown or unspecified types resolve to null, so a reference can never point at
                // a stale object after resolving.
                case ReferenceObject.Unspecified:
                default:
                    this.ReferencedObject = null;
                    break;
            }
        }

        /// <summary>
        /// Sets up a Design Reference for a given object
        /// </summary>
        /// <param name="docRef">A DocumentReference of a linked file, if any</param>
        /// <param name="target">The thing that the reference points to</param>
        /// <param name="linkText">Text to use to display the linking
        /// description</param>
        /// <param name="pageTopicRef">The name of the page topic of a help
        /// page</param>
        public DesignReference(DocumentReference docRef, object target, string
            linkText, string pageTopicRef)
        {
            // Link text and topic are written to the fields directly and raise no events.
            // ReferenceType goes through its property, so a type that differs from the field's
            // default sets UpdateRequired.
            this.DocumentReference = docRef;
            this.ReferencedObject = target;
            this.referenceName = linkText;
            // The type tests are tried in order and the first match wins. A target matching none
            // of them becomes Unspecified with its ID fields left at their defaults.
            if (target is Test)
            {
                var test = (Test)target;
                this.ReferenceType = 
                    ReferenceObject.Test;
                this.express_Object_ID = 
                    0;
                this.express_ID = 
                    test.Procedure.Ext_ID;
                this.hier_Ext_ItemID = 
                    string.Empty;
            }
            else if (target is IItemObject)
            {
                this.ReferenceType = ReferenceObject.Item;
                // An IItemObject that is neither Item nor ItemObject gets type Item but keeps a
                // null Hier_Ext_ItemID and zero IDs.
                if (target is Item)
                {
                    var item = target as Item;
                    this.hier_Ext_ItemID = 
                        item.Hier_Ext_ID;
                    this.express_ID = item.eXpressID;
                    this.express_Object_ID = 0;
                }
                else if (target is ItemObject)
                {
                    var design = target as ItemObject;
                    Item designItem;
                    // For an item object, the hierarchy ID and express_ID come from its parent
                    // item and express_Object_ID is the object's own ID. This pair is what
                    // identifies the object inside the item.
                    designItem = design.ParentItem;
                    this.hier_Ext_ItemID = designItem.Hier_Ext_ID;
                    this.express_ID = designItem.eXpressID;
                    this.express_Object_ID = design.eXpressID;
                }
            }
            else if (target is ProjectData)
            {
                this.ReferenceType = ReferenceObject.Design;
                this.hier_Ext_ItemID = string.Empty;
                this.express_ID = 0;
                this.express_Object_ID = 0;
            }
            else if (target is ItemAspect)
            {
                this.ReferenceType = 
                    ReferenceObject.Aspect;
                var content = (ItemAspect)target;
                this.hier_Ext_ItemID = string.Empty;
                this.express_Object_ID = 0;
                this.express_ID = content.ID;
            }
            else
                this.ReferenceType = ReferenceObject.Unspecified;

            // Stored without the property, so no ReferenceChanged fires during construction.
            this.pageTopic = pageTopicRef;
        }

        /// <summary>
        /// Serialization Constructor
        /// </summary>
        public DesignReference()
        {
            // Leaves every field at a known empty or zero value before Read or Import fill them
            // in.
            this.InitializeDefaults();
        }

        /// <summary>
        /// Sets the default values
        /// </summary>
        public void InitializeDefaults()
        {
            this.type = ReferenceObject.Unspecified;
            // Set through the property, so on a fresh instance, where the field is still null,
            // this changes the value and marks UpdateRequired. referenceName is not reset here.
            this.Hier_Ext_ItemID = string.Empty;
            this.express_ID = 0;
            this.express_Object_ID = 0;
            this.pageTopic = @"";
        }

        /// <summary>
        /// Read object from package file
        /// </summary>
        /// <param name="r">Reads this object</param>
        public void Read(ProjectReader r)
        {
            // Fields must be read in exactly the order Write emits them: type byte, hierarchy ID,
            // express ID, object ID, name and topic. The version value that is read is not used.
            r.ReadFileVersion();

            // The type is stored as a single byte, so ReferenceObject values must fit in 0 to 255
            // to survive a save and load.
            this.type = (ReferenceObject)r.ReadByte();
            this.hier_Ext_ItemID = r.ReadString();
            this.express_ID = r.ReadInt32();
            this.express_Object_ID = r.ReadInt32();
            this.referenceName = r.ReadString();
            this.pageTopic = r.ReadString();
        }

        /// <summary>
        /// Write object to package file
        /// </summary>
        /// <param name="w">Writes this object</param>
        /// <returns>Size written</returns>
        public int Write(ProjectWriter w)
        {
            // The version is written before the fields, matching the ReadFileVersion call at the
            // start of Read.
            w.WriteFileVersion(FILEVER);

            int size = 0;

            w.WriteByte((byte)this.type);
            size += w.WriteString(this.hier_Ext_ItemID);
            w.WriteInt32(this.express_ID);
            w.WriteInt32(this.express_Object_ID);
            size += w.WriteString(this.referenceName);
            size += w.WriteString(this.pageTopic);

            // Only the string sizes reported by WriteString are measured; the remaining fields are
            // counted as a fixed 10.
            return 10 + size;
        }

        /// <summary>
        /// Read object from xml file
        /// </summary>
        /// <param name="r">MLReader</param>
        /// <param name="element">Xml element name</param>
        /// <returns>True if parsed the element name we are looking for</returns>
        public bool Import(MlReader r, string element)
        {
            // Called once per element name by the XML reader. Returning false tells the caller the
            // element belongs to someone else. The type is parsed by enum name, matching the
            // ToString in WriteXml, so an unknown name makes Enum.Parse throw.
            if (element == DataSetDesign.TYPE)
                this.type = (ReferenceObject)Enum.Parse(typeof(ReferenceObject), r.ReadString(element));
            else if (element == CONST_DesignRef_Hier_Ext_ItemID)
                this.hier_Ext_ItemID = r.ReadString(element);
            else if (element == CONST_DesignRef_Express_ID)
                this.express_ID = r.ReadInt32(element);
            else if (element == CONST_DesignRef_Express_Object_ID)
                this.express_Object_ID = r.ReadInt32(element);
            else if (element == CONST_DesignRef_ReferenceName)
                this.referenceName = r.ReadString(element);
            else if (element == CONST_DesignRef_PageTopic || element == CONST_DesignRef_PageTopic_Alt)
                this.pageTopic = r.ReadString(element);
            else
                return false;

            return true;
        }

        /// <summary>
        /// Delegate for populating design specific ML stuff
        /// </summary>
        /// <param name="x">XmlWriter</param>
        public void WriteXml(XmlWriter x)
        {
            // Document Type
            x.WriteStartElement(DataSetDesign.FILETYPE);

            // Writes all fields as attributes of one element, using the same names that Import
            // recognises.
            x.WriteAttributeString(DataSetDesign.TYPE, this.type.ToString());
            x.WriteAttributeString(CONST_DesignRef_Hier_Ext_ItemID, this.hier_Ext_ItemID);
            x.WriteAttributeString(CONST_DesignRef_Express_ID, this.express_ID.ToString());
            x.WriteAttributeString(CONST_DesignRef_Express_Object_ID, this.express_Object_ID.ToString());
            x.WriteAttributeString(CONST_DesignRef_ReferenceName, this.referenceName);
            x.WriteAttributeString(CONST_DesignRef_PageTopic, this.pageTopic);

            x.WriteEndElement();
        }

        /// <summary>
        /// Looks up the registered value for the class of the given key.
        /// </summary>
        /// <param name="targetpath">Registry class key to look up.</param>
        /// <param name="captiontxt">The value found, or null.</param>
        /// <returns>True if a value was found</returns>
        public static bool TryGetExecutablePath(string targetpath, out string captiontxt)
        {
            string extention;

            // Two registry lookups: the default value of HKEY_CLASSES_ROOT\targetpath is taken as
            // a class name, and then that class key's own default value is read. A missing key or
            // value at either step returns false with a null result.
            extention = DesignReference.GetClassesRootKeyDefaultValue(targetpath);

            if (extention == null)
            {
                captiontxt = null;
                return (false);
            }

            string[] ex ={ extention, ".rtf", ".txt", ".xml" };

            string exptVal = GetClassesRootKeyDefaultValue(extention);
            if (exptVal == null)
            {
                captiontxt = null;
                return false;
            }
            else
            {
                // Strips ".Document" and ".7" wherever they appear, so a default value such as
                // Foo.Document becomes Foo.
                captiontxt = exptVal.Replace("." + "Document", string.Empty).Replace("." + "7", string.Empty);
            }

            return true;
        }

        /// <summary>
        /// Retrieve default key value from registry
        /// </summary>
        /// <param name="keyPath">Registry key path</param>
        /// <returns>Key value or null if value does not exist</returns>
        private static string GetClassesRootKeyDefaultValue(string keyPath)
        {
            // The key is closed in finally on every path, including the early null returns.
            RegistryKey Regkey = Registry.ClassesRoot.OpenSubKey(keyPath);

            try
            {
                if (Regkey == null)
                    return null;

                object objValue = Regkey.GetValue(null);
                if (objValue == null)
                    return null;

                return objValue.ToString();
            }
            finally
            {
                if (Regkey != null)
                    Regkey.Close();
            }
        }

        /// <summary>
        /// Collects program entries for a file extension from the current user's Explorer FileExts
        /// key. It returns the most-recently-used list first and then the value names of a second
        /// key, and gives an empty list when neither key exists.
        /// </summary>
        public List<string> GetRegistryEntries(string extension)
        {
            int i;
            List<string> result = new List<string>();

            string regFil = ".registry";

            string regPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\" + extension;

            //Find the reg entries in the HKEY_CURRENT_USER hive
            RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(regPath + @"\OpenWithList", false);

            try
            {
                if (RegKey != null)
                {
                    // Each character of MRUList names one value under OpenWithList. For example,
                    // "ba" adds value b and then value a, so the list keeps most-recent-first
                    // order.
                    string keyValList = (string)RegKey.GetValue("MRUList");
                    if (keyValList != null)
                    {

                        i = 0;
                        while (i < keyValList.Length)
                        {
                            result.Add(RegKey.GetValue(keyValList[i].ToString()).ToString());
                            i += 1;
                        }
                    }
                }
            }
            finally
            {
                if (RegKey != null)
                    RegKey.Close();
            }

            // The suffix is appended straight to the extension, so for ".pdf" the key opened is
            // FileExts\.pdf.registry. All of its value names are added after the MRU entries.
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(regPath + regFil, false);
            try
            {
                if (registryKey != null)
                {
                    string[] assocs = registryKey.GetValueNames();
                    foreach (string assoc in assocs)
                    {
                        result.Add(assoc);
                    }
                }
            }
            finally
            {
                if (registryKey != null)
                    registryKey.Close();
            }


            return result;
        }



        /// <summary>
        /// Centralized Function for Launching a path.
        /// </summary>
        /// <param name="linksDirectoryPath">Directory that holds the files that are not links.</param>        
        public void OpenDocument(string linksDirectoryPath)
        {
            // Without a DocumentReference there is nothing to open, and the method returns
            // silently.
            if (null == this.DocumentReference)
            {
                return;
            }

            // A linked file's name is used as it is. Any other name is treated as relative to
            // linksDirectoryPath.
            string filePath = this.DocumentReference.Filename;
            if (!this.DocumentReference.IsLink)
            {
                filePath = Path.Combine(linksDirectoryPath, filePath);
            }

            try
            {
                // Only .pdf files get viewer detection and page arguments; the comparison
                // lowercases the extension first.
                if (Path.GetExtension(filePath).ToLower() == CONST_PDF_File_Extension)
                {
                    const string regPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\" + ".pdf" + @"\UserChoice";
                    var ExeExtension = string.Empty;
                    var launchPath = string.Empty;

                    // Reads the ProgId the user chose for .pdf in Explorer. Each key is closed
                    // once its value is read, and a missing key leaves ExeExtension empty.
                    RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(regPath, false);
                    if (RegKey != null)
                    {
                        RegistryKey choiceKey = RegKey.OpenSubKey(CONST_PDF_FILE_REG_PATH_ACROBAT_READER_READ_ONLY1);
                        if (choiceKey != null)
                        {
                            ExeExtension = choiceKey.GetValue(null, String.Empty, RegistryValueOptions.None).ToString();
                            choiceKey.Close();
                            choiceKey.Dispose();
                        }
                        RegKey.Close();
                        RegKey.Dispose();
                    }

                    ProgramAssociationInfo paiInfo = null;

                    if (ExeExtension != String.Empty)
                    {
                        paiInfo = ProgramAssociationInfo.Open(ExeExtension);
                    }

                    // Falls back to the association for the file's extension when no user choice
                    // exists or the chosen program's executable is not available.
                    if (paiInfo == null || !paiInfo.IsExecutableAvailable)
                    {
                        paiInfo = ProgramAssociationInfo.Open(ProgramAssociationInfo.Extension(Path.GetExtension(filePath)));
                    }

                    // With no usable executable, the file is handed to the shell, which opens it
                    // with whatever program is registered. No page or topic is applied.
                    if (!paiInfo.IsExecutableAvailable)
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo();
                        startInfo.UseShellExecute = true;
                        startInfo.FileName = filePath;
                        Process p = new Process();
                        p.StartInfo = startInfo;
                        p.Start();
                        return;
                    }

                    ProgramVerb[] verbs = paiInfo.Verbs;
                    var verbCommand = string.Empty;
                    var verbName = string.Empty;
                    var command = string.Empty;

                    // Only verbs whose command contains %1 are considered. The first "open" verb
                    // ends the loop and wins. Until then, the first other matching verb is kept
                    // and later non-open verbs are skipped, but a later "open" verb still replaces
                    // it.
                    foreach (ProgramVerb verb in verbs)
                    {
                        command = verb.CommandLine;
                        verbName = verb.Verb.ToLower();

                        if (!command.ToLower().Contains("%1"))
                            continue;

                        if (verbName == "open")
                        {
                            // Cuts the command just past the placeholder. For app.exe "%1" /n the
                            // cut keeps app.exe "%1" plus the following space. For a command that
                            // ends in "%1", Math.Min keeps the whole string.
                            var len = command.ToLower().IndexOf("%1");

                            if (len + 4 < command.Length && command[len + 4] == '"')
                            {
                                verbCommand = command.Substring(0, len + 5);
                            }
                            else
                            {
                                verbCommand = command.Substring(0, Math.Min(len + 4, command.Length));
                            }
                            break;
                        }

                        // A non-open verb is used only while nothing has been picked yet.
                        if (!string.Equals(verbCommand, string.Empty))
                            continue;

                        int commPathLen = command.ToLower().IndexOf("%1");

                        if (commPathLen + 4 < command.Length && command[commPathLen + 4] == '"')
                        {
                            verbCommand = command.Substring(0, commPathLen + 5);
                        }
                        else
                        {
                            verbCommand = command.Substring(0, Math.Min(commPathLen + 4, command.Length));
                        }
                    }

                    // When no verb supplied a command, the file path itself becomes the program to
                    // start.
                    if (verbCommand.Equals(string.Empty))
                    {
                        launchPath = filePath;
                    }
                    else
                    {
                        launchPath = verbCommand;
                    }

                    string arguments;
                    // Quotes are removed from the topic so it cannot break the quoted nameddest
                    // argument. A null topic becomes empty.
                    string topic = (this.pageTopic ?? string.Empty).Replace("\"", string.Empty);
                    // The Reader name is matched case-insensitively. If the topic parses as an
                    // integer it is used as a page number, otherwise as a named destination; e.g.
                    // "12" gives page=12 and "Intro" gives nameddest=Intro.
                    if (launchPath.ToLower().Contains(CONST_PDF_Reader_Exe_Name))
                    {
                        if (int.TryParse(this.pageTopic, out int pageNo))
                        {
                            arguments = string.Format(CONST_PDF_Reader_Page_Args, pageNo, filePath);
                        }
                        else
                        {
                            arguments = string.Format(CONST_PDF_Reader_Topic_Args, topic, filePath);
                        }
                        Process.Start(launchPath, arguments);
                    }
                    else if (launchPath.Contains(CONST_PDF_Viewer_Exe_Name))
                    {
                        // The viewer name is matched case-sensitively here. Surrounding quotes are
                        // trimmed from the path before it is passed to Process.Start.
                        launchPath = launchPath.Trim('"');
                        if (int.TryParse(this.pageTopic, out int pageNo))
                        {
                            arguments = string.Format(CONST_PDF_Viewer_Page_Args, filePath, pageNo);
                        }
                        else
                        {
                            arguments = string.Format(CONST_PDF_Viewer_Topic_Args, filePath, topic);
                        }
                        Process.Start(launchPath, arguments);
                    }
                    else
                    {
                        // Other programs receive the launch path alone, without page or topic
                        // arguments.
                        Process.Start(launchPath);
                    }
                }
                else
                {
                    // Non-PDF files are passed to Process.Start as they are, with no page
                    // handling.
                    Process.Start(filePath);
                }
            }
            catch (Exception exceptionMassage)
            {
                // Any failure while finding or starting the program is shown to the user rather
                // than thrown to the caller.
                MessageBoxEVRALIX.Show(exceptionMassage.Message, "Failed to Open File", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // GC.SuppressFinalize is called because the cleanup has already run through
            // Dispose(true).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes every current handler through the remove accessors, working on a
                // snapshot from GetInvocationList, so both events end up empty and the instance no
                // longer holds delegates to its subscribers.
                if (this.UpdateStateChanged != null)
                    foreach (EventHandler eh in this.UpdateStateChanged.GetInvocationList())
                        this.StateChanged -= eh;

                if (this.DesignReferenceChanged != null)
                    foreach (EventHandler eh in this.DesignReferenceChanged.GetInvocationList())
                        this.ReferenceChanged -= eh;
            }
        }
        #endregion
    }
}
