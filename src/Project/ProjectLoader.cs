/*
 * Loads a DiagML project file in two passes over the same file. The first pass walks the design,
 * maintenance, test and diagnostic-strategy sections only to collect their string identifiers into
 * the lists and sorted hash lists held on this instance. It then gives each list integer IDs:
 * either the numbers the strings already hold, or a sequential run. Only if that pass succeeds is
 * the file reopened as an element fragment and read in full into ProjectData, while the static
 * loader property points at this instance. The public Find methods map a string ID back to its
 * integer by searching those lists backwards and return 0 or null when nothing matches. The
 * encoding is detected once up front and reused for both passes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.IO;

using EVRALIX.Xml;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Views;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Reports;
using EVRALIX.Documentation;

namespace EVRALIX.Project
{
    /// <summary>
    /// Used to load a project using XML-based DiagML.
    /// </summary>
    internal class ProjectLoader
    {
        /// <summary>
        /// The IDExt entry currently being filled while item nodes are read. A later f_id or
        /// f_fullname node updates this same entry, which is also already in ItemIDs, until
        /// ImportDesignDataIDs sets it back to null when the next ItemData node starts.
        /// </summary>
        private IDExt id;

        #region Variables

        #region Properties

        /// <summary>
        /// Points at the instance running LoadProject and is null otherwise. LoadProject clears it
        /// on every path that returns, including after an exception it caught, because the catch
        /// block does not rethrow.
        /// </summary>
        internal static ProjectLoader loader { get; set; }

        /// <summary>
        /// Error texts taken from the documentation resources, one per section, passed to
        /// ReadClassDataWithCallBack with the section they belong to. Error_DiagIDs and
        /// Error_DiagnosticIDs read the same resource, while Error_TestDataIDs and Error_TestIDs
        /// read two different ones.
        /// </summary>
        internal readonly string Error_DiagIDs = EVRALIX.Documentation.Error.DiagnosticsError;
        internal readonly string Error_DesignDataIDs = EVRALIX.Documentation.Error.DesignError;
        internal readonly string Error_ItemIDs = EVRALIX.Documentation.Error.ItemError;
        internal readonly string Error_ObjectIDs = EVRALIX.Documentation.Error.ObjectError;
        internal readonly string Error_PortIDs = EVRALIX.Documentation.Error.PortError;
        internal readonly string Error_IoObjectIDs = EVRALIX.Documentation.Error.IoObjectError;
        internal readonly string Error_AnnoObjectIDs = EVRALIX.Documentation.Error.AnnoObjectError;
        internal readonly string Error_FunctionIDs = EVRALIX.Documentation.Error.FunctionError;
        internal readonly string Error_FailureModeIDs = EVRALIX.Documentation.Error.FailureModeError;
        internal readonly string Error_NetIDs = EVRALIX.Documentation.Error.NetError;
        internal readonly string Error_SymbolIDs = EVRALIX.Documentation.Error.SymbolError;
        internal readonly string Error_DocumentViewIDs = EVRALIX.Documentation.Error.DocumentViewError;
        internal readonly string Error_MaintenanceDataIDs = EVRALIX.Documentation.Error.MaintenanceError;
        internal readonly string Error_MaintenanceProcedureIDs = EVRALIX.Documentation.Error.MaintenanceProcedureError;
        internal readonly string Error_TestDataIDs = EVRALIX.Documentation.Error.TestError;
        internal readonly string Error_TestIDs = EVRALIX.Documentation.Error.TestError1;
        internal readonly string Error_TestProcedureIDs = EVRALIX.Documentation.Error.TestProcedureError;
        internal readonly string Error_InterpretationIDs = EVRALIX.Documentation.Error.InterpretationError;
        internal readonly string Error_TestGroupIDs = EVRALIX.Documentation.Error.TestGroupError;
        internal readonly string Error_ImplementationIDs = EVRALIX.Documentation.Error.ImplementationError;
        internal readonly string Error_Measurement_IDs = EVRALIX.Documentation.Error.MeasurementError;
        internal readonly string Error_Stimulus_IDs = EVRALIX.Documentation.Error.StimulusError;
        internal readonly string Error_ResourceIDs = EVRALIX.Documentation.Error.ResourceError;
        internal readonly string Error_DiagnosticIDs = EVRALIX.Documentation.Error.DiagnosticsError;
        internal readonly string Error_ConditionIDs = EVRALIX.Documentation.Error.ConditionError;

        /// <summary>
        /// Item entries in file order. Each holds the raw f_id text as DiagML_ID and the part of
        /// the full name before the first hierarchy separator as Ext_ID.
        /// </summary>
        internal List<IDExt> ItemIDs { get; set; }
        /// <summary>
        /// One entry per distinct hierarchy parent path seen in item full names. Top-level items
        /// share a single entry whose DiagML_ID is the empty string.
        /// </summary>
        internal List<ID> ItemHierIDs { get; set; }
        /// <summary>
        /// Pairs of item Int_ID and hierarchy Int_ID built by ParseParentChildIDs once both lists
        /// have their integers.
        /// </summary>
        internal List<ParentChildID> ParentChildIDs { get; set; }
        internal SortedIDHashList SortedItemIDs { get; set; }
        internal SortedIDHashList SortedObjectIDs { get; set; }
        internal SortedIDHashList SortedIoObjectIDs { get; set; }
        internal SortedIDHashList SortedAnnoObjectIDs { get; set; }
        internal SortedIDHashList SortedFunctionIDs { get; set; }
        internal SortedIDHashList SortedFailureModeIDs { get; set; }
        internal SortedIDHashList SortedNetIDs { get; set; }
        internal SortedIDHashList SortedPortIDs { get; set; }
        internal SortedIDHashList SortedTestIDs { get; set; }
        internal SortedIDHashList SortedTestProcedureIDs { get; set; }
        /// <summary>
        /// Symbol, document view, test outcome, interpretation and test group IDs are kept in plain
        /// lists and numbered by ConvertIDArrayToInt rather than through a SortedIDHashList.
        /// </summary>
        internal List<ID> SymbolIDs { get; set; }
        internal List<ID> DocumentViewIDs { get; set; }
        internal SortedIDHashList SortedMaintenanceProcedureIDs { get; set; }
        internal List<ID> TestOutcomeIDs { get; set; }
        internal List<ID> InterpretationIDs { get; set; }
        internal List<ID> TestGroupIDs { get; set; }
        internal List<DiagStratIDs> DiagnosticStrategyIDs { get; set; }
        /// <summary>
        /// Distinct severities met inside failure-mode data; duplicates are dropped using
        /// EndItemSeverity.Equals.
        /// </summary>
        internal List<EndItemSeverity> Severities { get; set; }
        internal SortedIDHashList SortedMeasurementIDs { get; set; }
        internal SortedIDHashList SortedStimuliIDs { get; set; }
        internal SortedIDHashList SortedResourceIDs { get; set; }
        internal SortedIDHashList SortedConditionIDs { get; set; }

        #endregion Properties

        #endregion Variables

        /// <summary>
        /// Every collection starts empty, so the IDs one LoadProject call gathers live on this
        /// instance for the Find methods to search.
        /// </summary>
        internal ProjectLoader()
        {
            ItemIDs = new List<IDExt>();
            ItemHierIDs = new List<ID>();
            ParentChildIDs = new List<ParentChildID>();
            SortedItemIDs = new SortedIDHashList(IDType.Item);
            SortedObjectIDs = new SortedIDHashList(IDType.Object);
            SortedIoObjectIDs = new SortedIDHashList(IDType.IoObject);
            SortedAnnoObjectIDs = new SortedIDHashList(IDType.Annotation);
            SortedFunctionIDs = new SortedIDHashList(IDType.OutputFunction);
            SortedFailureModeIDs = new SortedIDHashList(IDType.FailureMode);
            SortedNetIDs = new SortedIDHashList(IDType.Net);
            SortedPortIDs = new SortedIDHashList(IDType.Port);
            SortedTestIDs = new SortedIDHashList(IDType.Test);
            // SortedTestProcedureIDs is built with IDType.Test, the same type given to
            // SortedTestIDs.
            SortedTestProcedureIDs = new SortedIDHashList(IDType.Test);
            SymbolIDs = new List<ID>();
            DocumentViewIDs = new List<ID>();
            SortedMaintenanceProcedureIDs = new SortedIDHashList(IDType.MaintenanceProcedure);
            TestOutcomeIDs = new List<ID>();
            InterpretationIDs = new List<ID>();
            TestGroupIDs = new List<ID>();
            DiagnosticStrategyIDs = new List<DiagStratIDs>();
            Severities = new List<EndItemSeverity>();
            // These four lists use the parameterless constructor, unlike the typed lists above.
            SortedMeasurementIDs = new SortedIDHashList();
            SortedStimuliIDs = new SortedIDHashList();
            SortedResourceIDs = new SortedIDHashList();
            SortedConditionIDs = new SortedIDHashList();
        }

        #region Functions
        /// <summary>The embedded list format has no header before its count, so nothing is read here.</summary>
        internal static void BeginRead(EVRALIX.Serialization.ProjectReader reader) { }

        /// <summary>
        /// Returns the next 32-bit integer from the reader as the element count; since BeginRead
        /// consumes nothing, the count is the first value at the reader's position.
        /// </summary>
        internal static int ReadNumElements(EVRALIX.Serialization.ProjectReader reader) => reader.ReadInt32();

        /// <summary>
        /// Picks the encoding for both reading passes. It reads up to the first 100 bytes of the
        /// file and turns them into hyphen-separated hex text. If a fixed five-byte sequence
        /// appears anywhere in that text, the encoding the XML reader reports after its first node
        /// is used; otherwise Encoding.Default is used.
        /// </summary>
        private Encoding GetXmlEncoding(string Filename)
        {
            string FirstLine = string.Empty;
            using (FileStream stream = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                int count;
                // The byte count is capped at the file length, so a 40-byte file reads 40 bytes
                // and a 2,000-byte file reads 100.
                if (stream.Length < 100)
                    count = (int)stream.Length;
                else
                    count = 100;

                byte[] bytes = new byte[count];
                stream.Read(bytes, 0, count);
                // BitConverter.ToString gives upper-case pairs such as "3C-3F"; lowering them lets
                // the lower-case pattern below match. Contains also finds the sequence if other
                // bytes come before it within the 100.
                FirstLine = BitConverter.ToString(bytes).ToLowerInvariant();
            }

            if (FirstLine.Contains("3c-3f-78-6d-6c"))
            {
                XmlTextReader reader = new XmlTextReader(Filename); //don't use "using"!
                // A single Read is enough for the reader to take its encoding from the first node;
                // the reader is closed at once, before the file is opened again for loading.
                reader.Read();
                Encoding encode = reader.Encoding;
                reader.Close();
                return encode;
            }
            else
                return System.Text.Encoding.Default; //assume latin-1
        }

        /// <summary>
        /// Loads the project into memory.
        /// </summary>
        /// <param name="Filename">The full path and filename of the project being loaded.</param>
        internal ProjectData LoadProject(string Filename)
        {
            #region Variables
            // data receives the fully read ProjectData in the second pass, but the method returns
            // the static ProjectData.project instead.
            ProjectData data = null;
            XmlNamespaceManager ns = null;
            XmlParserContext context = null;
            StreamReader sr = null;
            MlReader reader = null;
            // cancel starts true, and only a successful ID pass on a file with a DiagML root
            // clears it. A missing root, a failed ID read or an exception therefore skips the
            // second pass.
            bool cancel = true;
            #endregion Variables

            // The static project is cleared first, so a missing file or a failure before it is set
            // again returns null rather than a previously loaded project.
            ProjectData.project = null;

            //Set flag to true to indicate ProjectLoader is busy.
            loader = this;

            // Any exception from either pass is shown in a message box and not rethrown; execution
            // then continues to clear loader and return.
            try
            {
                if (File.Exists(Filename))
                {
                    //Determine the encoding from the first line.
                    Encoding Enc = GetXmlEncoding(Filename);

                    // The namespace manager and parser context are kept for the second pass, where
                    // the fragment reader is built from this context and its Encoding.
                    ns = new XmlNamespaceManager(new NameTable());
                    sr = new StreamReader(Filename, Enc);
                    context = new XmlParserContext(null, ns, null, XmlSpace.Preserve);
                    context.Encoding = Enc;
                    XmlTextReader xmlReader = new XmlTextReader(sr);
                    // With no resolver, the reader does not fetch external DTDs or entities during
                    // the ID pass; the fragment reader below does the same.
                    xmlReader.XmlResolver = null;
                    reader = new MlReader(xmlReader);
                    if (reader != null)
                    {
                        //The data in the design data class does not use strings for the IDs.
                        //It uses integers, because of the volume of data that can be in the
                        //project. They will use much less memory than copies of strings.
                        if (IsDiagMLProject(reader))
                            cancel = !reader.ReadClassDataWithCallBack(new MlReader.Import(ImportIDs), Icd.ProjectTypes.ProjectData, Error_DiagIDs);

                        // Every sorted list that the ID pass can fill is recalculated once it
                        // finishes, whether or not the root was a DiagML project. SortedItemIDs is
                        // not among them.
                        SortedAnnoObjectIDs.RecalculateAllIDS(); //Reset for the next time.
                        SortedConditionIDs.RecalculateAllIDS();
                        SortedFailureModeIDs.RecalculateAllIDS();
                        SortedFunctionIDs.RecalculateAllIDS();
                        SortedIoObjectIDs.RecalculateAllIDS();
                        SortedMaintenanceProcedureIDs.RecalculateAllIDS();
                        SortedMeasurementIDs.RecalculateAllIDS();
                        SortedNetIDs.RecalculateAllIDS();
                        SortedObjectIDs.RecalculateAllIDS();
                        SortedPortIDs.RecalculateAllIDS();
                        SortedResourceIDs.RecalculateAllIDS();
                        SortedStimuliIDs.RecalculateAllIDS();
                        SortedTestIDs.RecalculateAllIDS();
                        SortedTestProcedureIDs.RecalculateAllIDS();
                        // The first reader and its StreamReader are closed before the file is
                        // opened again, and the FileStream below is opened without a sharing mode.
                        reader.Dispose();
                        sr.Close();
                    }
                    if (!cancel)
                    {
                        // The second pass reopens the file from the start, so the IDs from the
                        // first pass are already complete before any full class data is read.
                        FileStream fs = File.Open(Filename, FileMode.Open, FileAccess.Read);
                        // Parsing as an element fragment with the saved context applies the
                        // encoding found by GetXmlEncoding to a raw FileStream, and
                        // whitespace-only nodes are dropped.
                        XmlTextReader fragmentReader = new XmlTextReader(fs, XmlNodeType.Element, context);
                        fragmentReader.WhitespaceHandling = WhitespaceHandling.None;
                        fragmentReader.XmlResolver = null;
                        reader = new MlReader(fragmentReader);
                        if (reader != null)
                        {
                            if (IsDiagMLProject(reader))
                            {
                                // The same root check runs again on the new reader before the
                                // whole project is read; only a non-null result has its encoding
                                // name stored on it.
                                data = reader.ReadClassData<ProjectData>(Icd.ProjectTypes.ProjectData);
                                if (data != null)
                                    data.TextEncoding = EDVGlobal.GetEncodingName(Enc);
                            }

                            reader.Dispose();
                            fs.Close();
                        }
                    }
                }
                else
                    MessageBox.Show(string.Format(EDVGlobal.ActiveTheme.TranslationContext, EDVGlobal.ActiveTheme.GetTranslationForControl(MenusText.Global, MenusText.ProjectLoader_LoadProject_FileSelect_, this.GetType().Name)) + Filename, EDVGlobal.ActiveTheme.GetTranslationForControl(MenusText.Global, MenusText.Cannot_Load));
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, EVRALIX.Documentation.Error.LoadError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            loader = null;
            // Returns the static project, not the local data; on a missing file the message above
            // has been shown and the value is still the null set at the start.
            return ProjectData.project;
        }

        /// <summary>
        /// True when the reader finds the project root node with the version given by
        /// DiagML.Project_Version; both passes call it before reading any section.
        /// </summary>
        private bool IsDiagMLProject(MlReader reader)
        {
            return reader.HasProjectRootNode(Icd.ProjectTypes.ProjectData, DiagML.Project_Version);
        }
        
        /// <summary>
        /// Callback for each top-level section under the project root. Design, maintenance, test
        /// and diagnostic-strategy data go to their own parsers, and any other node is skipped so
        /// reading can go on. Once a parser fails, the &amp;= keeps the result false.
        /// </summary>
        private bool ImportIDs(MlReader reader, string NodeName)
        {
            bool succeeded = true;

            // Each section sets its text encoding info on entry and resets it before returning, so
            // the setting does not leak into the next sibling section.
            MlReader.SetTextEncodingInfo(NodeName, String.Empty);

            if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.DesignData) == 0)
                succeeded &= ParseDesignDataIDs(reader, NodeName);
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.MaintenanceData) == 0)
                succeeded &= ParseMaintenanceDataIDs(reader, NodeName);
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.TestData) == 0)
                succeeded &= ParseTestDataIDs(reader, NodeName);
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.DiagnosticStrategyData) == 0)
                succeeded &= ParseDiagnosticDataIDs(reader, NodeName);
            else
                reader.SkipUnknownElement(NodeName);

            MlReader.ResetTextEncodingInfo();
            return succeeded;
        }

        /// <summary>
        /// Reads every design-data child, then numbers the collected lists. Items and hierarchy
        /// entries must be numbered before ParseParentChildIDs, because the pairs copy their Int_ID
        /// values. Symbols are numbered from 100 when their IDs are not all numeric, and the
        /// returned next start values are not used.
        /// </summary>
        private bool ParseDesignDataIDs(MlReader reader, string EndNode)
        {
            bool succeeded = reader.ReadClassDataWithCallBack(new MlReader.Import(ImportDesignDataIDs), EndNode, Error_DesignDataIDs);

            ConvertIDExtArrayToInt(ItemIDs, IDType.Item);
            ConvertIDArrayToInt(ItemHierIDs, IDType.Hier);
            ParseParentChildIDs();
            ConvertIDArrayToInt(SymbolIDs, 100);
            ConvertIDArrayToInt(DocumentViewIDs, IDType.DocumentView);
            
            return succeeded;
        }

        /// <summary>
        /// Dispatches each child of DesignData to the ID collector for its kind and skips other
        /// nodes. Items, I/O objects, annotations, output functions, failure modes, nets, symbols
        /// and document views each have their own callback and error text.
        /// </summary>
        private bool ImportDesignDataIDs(MlReader reader, string NodeName)
        {
            bool succeeded = true;

            MlReader.SetTextEncodingInfo(NodeName, String.Empty);

            if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.ItemData) == 0)
            {
                // Clearing id makes the first f_id or f_fullname under this ItemData node start a
                // new IDExt instead of changing the previous item's entry.
                id = null;
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportItemIDs), NodeName, Error_ItemIDs);
            }
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.IoObjectData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportIoObjectIDs), NodeName, Error_IoObjectIDs);
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.AnnotationObjectData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportAnnoObjectIDs), NodeName, Error_AnnoObjectIDs);
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.OutputFunctionData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportFunctionIDs), NodeName, Error_FunctionIDs);
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.FailureModeData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportFailureModeIDs), NodeName, Error_FailureModeIDs);
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.SchematicNetData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportNetIDs), NodeName, Error_NetIDs);
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.SchematicSymbolData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportSymbolIDs), NodeName, Error_SymbolIDs);
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.DocumentViewData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportDocumentViewIDs), NodeName, Error_DocumentViewIDs);
            else
                reader.SkipUnknownElement(NodeName);

            MlReader.ResetTextEncodingInfo();
            return succeeded;
        }

        /// <summary>
        /// Compares every item with every hierarchy entry, n times m ordinal comparisons. A pair is
        /// added where an item's Ext_ID equals a hierarchy path. Because ItemHierIDs holds no
        /// duplicates, each item gets at most one pair. An item whose Ext_ID stayed empty matches
        /// the empty top-level entry.
        /// </summary>
        private void ParseParentChildIDs()
        {
            for (int i = 0; i < ItemIDs.Count; ++i)
            {
                for (int j = 0; j < ItemHierIDs.Count; ++j)
                {
                    // Ext_ID is the text before the first separator and the hierarchy path is the
                    // text before the last one. A full name A, B joined by one separator therefore
                    // gives Ext_ID A and path A, and the two match.
                    if (String.Compare(ItemIDs[i].Ext_ID, ItemHierIDs[j].DiagML_ID, StringComparison.Ordinal) == 0)
                        ParentChildIDs.Add(new ParentChildID(ItemIDs[i].Int_ID, ItemHierIDs[j].Int_ID));
                }
            }
        }

        /// <summary>
        /// Import2 callback for the children of an item. It returns true for node names it handled
        /// and false for any other node, leaving succeeded unchanged then. Port and object data
        /// nested in an item are read by their own collectors.
        /// </summary>
        private bool ImportItemIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_id) == 0)
            {
                // Counts item IDs on the MlReader's static counter, once for each f_id node met.
                ++MlReader.itemcount;

                // A second f_id before id is reset overwrites the DiagML_ID of the entry already
                // in ItemIDs instead of adding a new one.
                if (id != null)
                    id.DiagML_ID = reader.ReadStringData(NodeName);
                else
                {
                    id = new IDExt(reader.ReadStringData(NodeName), "");
                    ItemIDs.Add(id); //Now, if id is not null, it is in the list, because the class instances are by reference.
                }

                // An f_id node sets the flag to true outright, while the nested reads below
                // combine with &=.
                succeeded = true;
            }
            else if (String.CompareOrdinal(NodeName, NodeTag.f_fullname) == 0)
            {
                string FullName = reader.ReadStringData(NodeName);
                // The Ext_ID is the text before the first hierarchy separator. A full name with no
                // separator is used whole.
                int Separator = FullName.IndexOf(EDVGlobal.HIERARCHY_SEPARATOR);
                // When the separator is at position 0 the Ext_ID becomes the empty string, because
                // Substring(0, 0) is used.
                string ExtName = Separator < 0 ? FullName : FullName.Substring(0, Separator);
                if (id == null)
                {
                    id = new IDExt("", ExtName);
                    ItemIDs.Add(id);
                }
                else
                    id.Ext_ID = ExtName;

                // The whole full name, not ExtName, is passed so that its parent path, everything
                // before the last separator, is recorded.
                ParseItemHierIDs(FullName);
            }
            else if (String.CompareOrdinal(NodeName, NodeTag.f_version) == 0)
            {
                // The version text is stored as the encoding info for this node name; it is not
                // kept in any ID list.
                string sVersion = reader.ReadStringData(NodeName);
                MlReader.SetTextEncodingInfo(NodeName, sVersion);
            }
            else if (String.CompareOrdinal(NodeName, NodeTag.f_PortData) == 0)
            {
                MlReader.SetTextEncodingInfo(NodeName, String.Empty);
                // Ports inside an item go into the same SortedPortIDs as ports inside object data.
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportPortIDs), NodeName, Error_PortIDs);
                MlReader.ResetTextEncodingInfo(); //This is nested data that needs to return text encoding to previous.
            }
            else if (String.CompareOrdinal(NodeName, Icd.ProjectTypes.ObjectData) == 0)
            {
                MlReader.SetTextEncodingInfo(NodeName, String.Empty);
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportObjectIDs), NodeName, Error_ObjectIDs);
                MlReader.ResetTextEncodingInfo(); //This is nested data that needs to return text encoding to previous.
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Records the parent path of a full name, everything before the last separator, unless an
        /// equal entry already exists. For a name of three parts A, B, C joined by the separator,
        /// the entry is A and B joined by the separator. A name with no separator, or with one only
        /// at position 0, records the empty string.
        /// </summary>
        private void ParseItemHierIDs(string Ext_ID)
        {
            string parent = "";
            int i = Ext_ID.LastIndexOf(EDVGlobal.HIERARCHY_SEPARATOR); //index: position of separator before last item in hierarchy
            if (i > 0)
                parent = Ext_ID.Substring(0, i);

            bool Exists = false;

            // The search runs from the end because items that share a parent tend to be read one
            // after another, so a match is usually near the back.
            for (int j = ItemHierIDs.Count - 1; j >= 0; --j)
            {
                if (String.CompareOrdinal(ItemHierIDs[j].DiagML_ID, parent) == 0)
                {
                    Exists = true;
                    break;
                }
            }

            if (!Exists) //Add if it doesn't exist
                ItemHierIDs.Add(new ID(parent));
        }

        /// <summary>
        /// Hands each port ID string to SortedPortIDs.GetID and does not use the returned value;
        /// called for ports both in items and in object data.
        /// </summary>
        private bool ImportPortIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_PortID) == 0)
            {
                SortedPortIDs.GetID(reader.ReadStringData(NodeName), null);
                succeeded = true;
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Collects object IDs into SortedObjectIDs and also reads port data nested in an object
        /// with ImportPortIDs. It returns false for any other node.
        /// </summary>
        private bool ImportObjectIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_ObjectID) == 0)
            {
                SortedObjectIDs.GetID(reader.ReadStringData(NodeName), null);
                succeeded = true;
            }
            else if (String.CompareOrdinal(NodeName, NodeTag.f_PortData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportPortIDs), NodeName, Error_PortIDs);
            else
                return false;

            return true;
        }

        /// <summary>
        /// The I/O object, annotation, output function, net, test, measurement, stimulus, resource,
        /// condition and maintenance procedure collectors follow this pattern. They pass the ID
        /// string to their sorted list's GetID, set succeeded to true, and return false for any
        /// other node.
        /// </summary>
        private bool ImportIoObjectIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_IoObjectID) == 0)
            {
                succeeded = true;
                SortedIoObjectIDs.GetID(reader.ReadStringData(NodeName), null);
            }
            else
                return false;

            return true;
        }

        private bool ImportAnnoObjectIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_AnnoObjectID) == 0)
            {
                SortedAnnoObjectIDs.GetID(reader.ReadStringData(NodeName), null);
                succeeded = true;
            }
            else
                return false;

            return true;
        }

        private bool ImportFunctionIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_FunctionID) == 0)
            {
                succeeded = true;
                SortedFunctionIDs.GetID(reader.ReadStringData(NodeName), null);
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Besides failure-mode IDs, the same section carries severities, which are read as whole
        /// EndItemSeverity objects.
        /// </summary>
        private bool ImportFailureModeIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_FailureModeID) == 0)
            {
                SortedFailureModeIDs.GetID(reader.ReadStringData(NodeName), null);
                succeeded = true;
            }
            else if (String.CompareOrdinal(NodeName, NodeTag.f_Severity) == 0)
            {
                // A severity node leaves succeeded untouched even though the node counts as
                // handled.
                EndItemSeverity sever = reader.ReadClassData<EndItemSeverity>(NodeName);
                bool Exists = false;
                // The backward search keeps Severities free of duplicates by Equals; only the
                // first of equal severities is kept.
                for (int i = Severities.Count - 1; i >= 0; --i)
                {
                    if (Severities[i].Equals(sever))
                    {
                        Exists = true;
                        break;
                    }
                }
                if (!Exists)
                    Severities.Add(sever);
            }
            else
                return false;

            return true;
        }

        private bool ImportNetIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_NetID) == 0)
            {
                succeeded = true;
                SortedNetIDs.GetID(reader.ReadStringData(NodeName), null);
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Symbol IDs are appended in file order without a duplicate check; the same holds for
        /// document view, interpretation and test group IDs.
        /// </summary>
        private bool ImportSymbolIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_SchematicSymbolID) == 0)
            {
                SymbolIDs.Add(new ID(reader.ReadStringData(NodeName)));
                succeeded = true;
            }
            else
                return false;

            return true;
        }

        private bool ImportDocumentViewIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_DocumentViewID) == 0)
            {
                succeeded = true;
                DocumentViewIDs.Add(new ID(reader.ReadStringData(NodeName)));
            }
            else
                return false;

            return true;
        }
        #region Maintenance

        /// <summary>
        /// Reads the maintenance section, where only maintenance procedure data is of interest; its
        /// IDs need no numbering step here because they go into a sorted list.
        /// </summary>
        private bool ParseMaintenanceDataIDs(MlReader reader, string EndNode)
        {
            return reader.ReadClassDataWithCallBack(new MlReader.Import(ImportMaintenanceIDs), EndNode, Error_MaintenanceDataIDs);
        }

        /// <summary>
        /// Sets and resets the text encoding info around each child, as the other section
        /// dispatchers do, and skips any child that is not maintenance procedure data.
        /// </summary>
        private bool ImportMaintenanceIDs(MlReader reader, string NodeName)
        {
            bool succeeded = true;

            MlReader.SetTextEncodingInfo(NodeName, String.Empty);

            if (String.CompareOrdinal(NodeName, NodeTag.f_MaintenanceProcedureData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportMaintenanceProcedureIDs), NodeName, Error_MaintenanceProcedureIDs);
            else
                reader.SkipUnknownElement(NodeName);

            MlReader.ResetTextEncodingInfo();
            return succeeded;
        }

        private bool ImportMaintenanceProcedureIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_MaintenanceProcedureID) == 0)
            {
                SortedMaintenanceProcedureIDs.GetID(reader.ReadStringData(NodeName), null);
                succeeded = true;
            }
            else
                return false;

            return true;
        }
        
        #endregion

        #region Tests

        /// <summary>
        /// Reads the test section, then numbers test outcomes from 100, interpretations from
        /// IDType.Interpretation and test groups from IDType.TestGroup. In each case the numbering
        /// is used only when the list's strings are not all numeric.
        /// </summary>
        private bool ParseTestDataIDs(MlReader reader, string EndNode)
        {
            bool succeeded = reader.ReadClassDataWithCallBack(new MlReader.Import(ImportTestDataIDs), EndNode, Error_TestDataIDs);

            ConvertIDArrayToInt(TestOutcomeIDs, 100);
            ConvertIDArrayToInt(InterpretationIDs, IDType.Interpretation);
            ConvertIDArrayToInt(TestGroupIDs, IDType.TestGroup);

            return succeeded;
        }

        /// <summary>
        /// Loads the information found below the "TestData" node tag.
        /// </summary>
        /// <param name="NodeName">The name of the node.</param>
        /// <returns>True if succeeded.</returns>
        private bool ImportTestDataIDs(MlReader reader, string NodeName)
        {
            bool succeeded = true;

            MlReader.SetTextEncodingInfo(NodeName, String.Empty);

            // Procedures, tests, interpretations, test groups and implementation methods each have
            // a collector; the interpretation collector is an Import callback rather than Import2.
            if (String.CompareOrdinal(NodeName, NodeTag.f_TestProcedureData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportTestProcedureIDs), NodeName, Error_TestProcedureIDs);
            else if (String.CompareOrdinal(NodeName, NodeTag.f_TestData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportTestIDs), NodeName, Error_TestIDs);
            else if (String.CompareOrdinal(NodeName, NodeTag.f_TestInterpretDecisionPathData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import(ImportInterpretationsIDs), NodeName, Error_InterpretationIDs);
            else if (String.CompareOrdinal(NodeName, NodeTag.f_TestGroupData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportTestGroupIDs), NodeName, Error_TestGroupIDs);
            else if (String.CompareOrdinal(NodeName, NodeTag.f_TestImplementationMethodData) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportImplementationIDs), NodeName, Error_ImplementationIDs);
            else
                reader.SkipUnknownElement(NodeName);

            MlReader.ResetTextEncodingInfo();

            return succeeded;
        }

        /// <summary>
        /// Loads the information found below the "TestProcedureData" node tag.
        /// </summary>
        /// <param name="NodeName">The name of the node.</param>
        /// <returns>True if the node was handled.</returns>
        private bool ImportTestProcedureIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_TestProcedureID) == 0)
            {
                succeeded = true;
                SortedTestProcedureIDs.GetID(reader.ReadStringData(NodeName), null);
            }
            else if (String.CompareOrdinal(NodeName, NodeTag.f_TestDecisionPath) == 0)
                ParseTestOutcomeIDs(reader.reader, NodeName);
            else
                return false;

            return true;
        }

        /// <summary>
        /// Loads TestDecisionPath IDs
        /// </summary>
        /// <param name="reader">reader</param>
        /// <param name="EndNode">The name of the end node for these elements.</param>
        private bool ParseTestOutcomeIDs(XmlReader reader, string EndNode)
        {
            // Reads directly from the XmlReader until the end tag named EndNode or the end of
            // input. Each f_DecNodeID value is added to TestOutcomeIDs once, and every other
            // element is skipped. It returns true only if at least one decision node ID was read,
            // including when an exception is shown after that read.
            string DiagML_ID;
            string NodeName = "";
            int i;
            bool succeeded = false;
            bool Exists = false;

            try
            {
                do
                {
                    // Read advances first, so the EndNode start element the caller stopped on is
                    // not treated as a child.
                    reader.Read();
                    if (reader.EOF)
                        break;

                    // IsStartElement moves past whitespace, comments and processing instructions
                    // before testing. A nested start element named EndNode is neither read nor
                    // skipped here; only an end tag with that name ends the loop.
                    if (reader.IsStartElement() && reader.LocalName != EndNode)
                    {
                        NodeName = reader.LocalName;

                        if (String.CompareOrdinal(NodeName, NodeTag.f_DecNodeID) == 0)
                        {
                            DiagML_ID = reader.ReadStringData(ref NodeName); //Gets the item
                            i = TestOutcomeIDs.Count; //start at back of list because new items aren't added usually
                            Exists = false;

                            while (--i >= 0) //going backwards
                            {
                                if (String.CompareOrdinal(TestOutcomeIDs[i].DiagML_ID, DiagML_ID) == 0) //found, don't add.
                                {
                                    Exists = true;
                                    break;
                                }
                            }
                            if (!Exists)
                                TestOutcomeIDs.Add(new ID(DiagML_ID));

                            // Duplicates also count as success, so a path with only repeated IDs
                            // still returns true.
                            succeeded = true;
                        }
                        else
                            reader.SkipUnknownElement(ref NodeName);
                    }
                    else if ((reader.NodeType == XmlNodeType.EndElement) && (String.CompareOrdinal(reader.LocalName, EndNode) == 0))
                        break;
                }
                while (!reader.EOF);
            }
            catch (Exception exc)
            {
                // A read error is reported in a message box and the loop ends; the exception does
                // not reach LoadProject.
                MessageBox.Show(exc.Message, EVRALIX.Documentation.Error.ErrorReadingProject, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return succeeded;
        }

        /// <summary>
        /// Loads the information found below the "TestDataIDs" node tag.
        /// </summary>
        /// <param name="NodeName">The name of the node.</param>
        /// <returns>True if the node was handled.</returns>
        private bool ImportTestIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_TestID) == 0)
            {
                succeeded = true;
                SortedTestIDs.GetID(reader.ReadStringData(NodeName), null);
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Loads the information found below the "TestInterpretationIDs" node tag.
        /// </summary>
        /// <param name="NodeName">The name of the node.</param>
        /// <returns>True if succeeded.</returns>
        private bool ImportInterpretationsIDs(MlReader reader, string NodeName)
        {
            // Each f_TestInterpretID node is itself read as a block whose child of the same name
            // holds the ID. Unlike the other section dispatchers, this one does not set the text
            // encoding info.
            bool succeeded = true;

            if (String.CompareOrdinal(NodeName, NodeTag.f_TestInterpretID) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportInterpretationID), NodeName, Error_TestIDs);
            else
                reader.SkipUnknownElement(NodeName);

            return succeeded;
        }

        private bool ImportInterpretationID(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_TestInterpretID) == 0)
            {
                succeeded = true;
                InterpretationIDs.Add(new ID(reader.ReadStringData(NodeName)));
            }
            else
                return false;

            return true;
        }

        private bool ImportTestGroupIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_TestGroupID) == 0)
            {
                succeeded = true;
                TestGroupIDs.Add(new ID(reader.ReadStringData(NodeName)));
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Dispatches the four implementation subsections, measurement, stimulus, resource and
        /// condition, to their collectors and combines their results into succeeded. It returns
        /// false for any other node.
        /// </summary>
        private bool ImportImplementationIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_Measurement) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportMeasurementIDs), NodeName, Error_Measurement_IDs);
            else if (String.CompareOrdinal(NodeName, NodeTag.f_Stimulus) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportStimulis_IDs), NodeName, Error_Stimulus_IDs);
            else if (String.CompareOrdinal(NodeName, NodeTag.f_Resource) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportResource_IDs), NodeName, Error_ResourceIDs);
            else if (String.CompareOrdinal(NodeName, NodeTag.f_Condition) == 0)
                succeeded &= reader.ReadClassDataWithCallBack(new MlReader.Import2(ImportCondition_IDs), NodeName, Error_ConditionIDs);
            else
                return false;

            return true;
        }

        private bool ImportMeasurementIDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_MeasureID) == 0)
            {
                SortedMeasurementIDs.GetID(reader.ReadStringData(NodeName), null);
                succeeded = true;
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Loads the information found below the "TestStimulisData" node tag.
        /// </summary>
        /// <param name="NodeName">The name of the node.</param>
        /// <returns>True if the node was handled.</returns>
        private bool ImportStimulis_IDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_StimID) == 0)
            {
                succeeded = true;
                SortedStimuliIDs.GetID(reader.ReadStringData(NodeName), null);
            }
            else
                return false;

            return true;
        }

        private bool ImportResource_IDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_ResourceID) == 0)
            {
                SortedResourceIDs.GetID(reader.ReadStringData(NodeName), null);
                succeeded = true;
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Loads the information found below the "TestConditionData" node tag.
        /// </summary>
        /// <param name="NodeName">The name of the node.</param>
        /// <returns>True if the node was handled.</returns>
        private bool ImportCondition_IDs(MlReader reader, string NodeName, ref bool succeeded)
        {
            if (String.CompareOrdinal(NodeName, NodeTag.f_ConditionID) == 0)
            {
                SortedConditionIDs.GetID(reader.ReadStringData(NodeName), null);
                succeeded = true;
            }
            else
                return false;

            return true;
        }
        
        #endregion

        #region Diagnostics

        /// <summary>
        /// Reads the diagnostic-strategy section; each strategy's IDs are imported by DiagStratIDs
        /// itself rather than by this class.
        /// </summary>
        private bool ParseDiagnosticDataIDs(MlReader reader, string EndNode)
        {
            return reader.ReadClassDataWithCallBack(new MlReader.Import(ImportDiagnosticDataIDs), EndNode, Error_DiagnosticIDs);
        }

        private bool ImportDiagnosticDataIDs(MlReader reader, string NodeName)
        {
            bool succeeded = true;

            if (String.CompareOrdinal(NodeName, NodeTag.f_DiagnosticStrategyData) == 0)
            {
                // A new DiagStratIDs is made for each strategy node and added even if its import
                // fails, so FindDiagnosticStrategyIDs can still return it.
                DiagStratIDs diagStrat = new DiagStratIDs();
                succeeded &= diagStrat.Import(reader, ref NodeName);
                DiagnosticStrategyIDs.Add(diagStrat);
            }
            else
                reader.SkipUnknownElement(NodeName);

            return succeeded;
        }

        #endregion

        #region Conversion Functions

        /// <summary>
        /// Converts the ID Array To an int array.
        /// </summary>
        /// <param name="IDArray">An array of IDs</param>
        /// <param name="StartID">The starting int to give to the first ID.</param>
        /// <returns>Returns: The starting ID to be used by another list. Pass to next call.</returns>
        internal static int ConvertIDArrayToInt(List<ID> IDArray, int StartID)
        {
            // When every DiagML_ID parses as an Int32, those values become the Int_IDs and StartID
            // is returned unchanged. Otherwise the whole list is numbered in order from StartID.
            // For example "5", "x", "9" with StartID 100 gives 9 to the last entry first, then all
            // three are overwritten with 100, 101 and 102, and 103 is returned.
            int MLIDInt = 0;
            bool AllNumeric = true;

            // The parse check runs from the end and stops at the first failure, so values written
            // before it are replaced by the sequential run below.
            for (int i = IDArray.Count - 1; i >= 0; --i)
            {
                if (!Int32.TryParse(IDArray[i].DiagML_ID, out MLIDInt))
                {
                    AllNumeric = false;
                    break;
                }
                IDArray[i].Int_ID = MLIDInt;
            }

            // An empty list counts as all numeric and returns StartID. A list holding the empty
            // top-level hierarchy path can never be all numeric, since an empty string does not
            // parse.
            if (!AllNumeric)
            {
                for (int j = 0; j < IDArray.Count; ++j)
                    IDArray[j].Int_ID = StartID++;
            }
            return StartID;
        }

        /// <summary>
        /// Converts the IDExt Array To an int array.
        /// </summary>
        /// <param name="IDArray">An array of IDExt IDs</param>
        /// <param name="StartID">The starting int to give to the first ID.</param>
        /// <returns>Returns: The starting ID to be used by another list. Pass to next call.</returns>
        internal static int ConvertIDExtArrayToInt(List<IDExt> IDArray, int StartID)
        {
            // Same rule as ConvertIDArrayToInt for IDExt entries: the test uses DiagML_ID only, so
            // an item created from a full name alone, with an empty DiagML_ID, forces sequential
            // numbering for the whole list.
            int MLIDInt = 0;
            bool AllNumeric = true;

            for (int i = IDArray.Count - 1; i >= 0; --i)
            {
                if (!Int32.TryParse(IDArray[i].DiagML_ID, out MLIDInt))
                {
                    AllNumeric = false;
                    break;
                }
                IDArray[i].Int_ID = MLIDInt;
            }

            if (!AllNumeric)
            {
                for (int j = 0; j < IDArray.Count; ++j)
                    IDArray[j].Int_ID = StartID++;
            }
            return StartID;
        }
        #endregion

        /// <summary>
        /// Gets the discrete ID of the item that matches the exacttly matching name.
        /// </summary>
        /// <param name="ExtID">The name to match exacttly.</param>
        /// <returns>0 if not found, ID if found.</returns>
        public int FindItemIntID(string ExtID)
        {
            // Matches the argument against DiagML_ID, the f_id text, not Ext_ID. An item whose
            // Int_ID is 0 cannot be told apart from a missing one.
            for (int i = ItemIDs.Count - 1; i >= 0; --i)
            {
                if (String.CompareOrdinal(ItemIDs[i].DiagML_ID, ExtID) == 0)
                    return ItemIDs[i].Int_ID;
            }
            return 0;
        }

        /// <summary>
        /// Gets the discrete ID for ItemHier based on the parent part of the given refdes.
        /// </summary>
        /// <param name="ExtID">The refdes whose parent is matched exacttly.</param>
        /// <returns>0 if not found, ID if found.</returns>
        public int FindItemHierIntID(string ExtID)
        {
            // Takes the parent path of the argument by the same rule as ParseItemHierIDs, so a
            // name with no separator finds the empty top-level entry when one was recorded.
            string Parent = "";
            int Index = ExtID.LastIndexOf(EDVGlobal.HIERARCHY_SEPARATOR); //Contains the end of the hier string to find.

            if (Index > 0)
                Parent = ExtID.Substring(0, Index);

            for (int i = ItemHierIDs.Count - 1; i >= 0; --i)
            {
                if (String.CompareOrdinal(ItemHierIDs[i].DiagML_ID, Parent) == 0)
                    return ItemHierIDs[i].Int_ID;
            }

            return 0;
        }

        /// <summary>
        /// Gets the ChildID from the parent/child ID list for the given ID.
        /// </summary>
        /// <param name="ChildID">The ID of the ItemHier child.</param>
        /// <returns>0 if not found, ChildID if found.</returns>
        public int FindChildIntID(string ChildID)
        {
            // The argument is parsed as an Int32 and compared with each pair's Parent_ID,
            // searching from the last pair. The Child_ID of the first match is returned. A
            // non-numeric argument never matches and yields 0.
            for (int i = ParentChildIDs.Count - 1; i >= 0; --i)
            {
                int Parent = ParentChildIDs[i].Parent_ID;
                int Requested;

                if (Int32.TryParse(ChildID, out Requested) && Requested == Parent)
                    return ParentChildIDs[i].Child_ID;
            }
            return 0;
        }

        /// <summary>
        /// Gets the discrete ID for SchematicSymbol from an extended ID.
        /// </summary>
        /// <param name="ExtID">The string extended ID.</param>
        /// <returns>0 if not found, Int_ID if found.</returns>
        public int FindSymbolIntID(string ExtID)
        {
            // Exact ordinal match on DiagML_ID, searched from the back, so with duplicate symbol
            // IDs the last one read wins. A result of 0 means no match, unless an entry was
            // numbered 0.
            for (int i = SymbolIDs.Count - 1; i >= 0; --i)
            {
                if (String.CompareOrdinal(SymbolIDs[i].DiagML_ID, ExtID) == 0)
                    return SymbolIDs[i].Int_ID;
            }
            return 0;
        }

        /// <summary>
        /// Gets the discrete ID for DocumentView from an extended ID.
        /// </summary>
        /// <param name="ExtID">The extended ID.</param>
        /// <returns>0 if not found, Int_ID if found.</returns>
        public int FindDocumentViewIntID(string ExtID)
        {
            // Same backward exact-match search over document view IDs; duplicates resolve to the
            // entry read last.
            for (int i = DocumentViewIDs.Count - 1; i >= 0; --i)
            {
                if (String.CompareOrdinal(DocumentViewIDs[i].DiagML_ID, ExtID) == 0)
                    return DocumentViewIDs[i].Int_ID;
            }
            return 0;
        }

        /// <summary>
        /// Function to return a test outcome ID
        /// </summary>
        /// <param name="ExtID">The extended ID.</param>
        /// <returns>0 if not found, Int_ID if found.</returns>
        public int FindTestOutcomeIntID(string ExtID)
        {
            // Test outcome IDs have no duplicates, so at most one entry can match.
            for (int i = TestOutcomeIDs.Count - 1; i >= 0; --i)
            {
                if (String.CompareOrdinal(TestOutcomeIDs[i].DiagML_ID, ExtID) == 0)
                    return TestOutcomeIDs[i].Int_ID;
            }
            return 0;
        }

        /// <summary>
        /// Function to return an interpretation ID
        /// </summary>
        /// <param name="ExtID">The extended ID.</param>
        /// <returns>0 if not found, Int_ID if found.</returns>
        public int FindInterpretationIntID(string ExtID)
        {
            // Interpretation IDs are stored without a duplicate check, so the last one read wins.
            for (int i = InterpretationIDs.Count - 1; i >= 0; --i)
            {
                if (String.CompareOrdinal(InterpretationIDs[i].DiagML_ID, ExtID) == 0)
                    return InterpretationIDs[i].Int_ID;
            }
            return 0;
        }

        /// <summary>
        /// Function to return a test group ID
        /// </summary>
        /// <param name="ExtID">The extended ID.</param>
        /// <returns>0 if not found, Int_ID if found.</returns>
        public int FindTestGroupIntID(string ExtID)
        {
            // Test group IDs, like interpretations, may repeat, and the backward search returns
            // the last entry read.
            for (int i = TestGroupIDs.Count - 1; i >= 0; --i)
            {
                if (String.CompareOrdinal(TestGroupIDs[i].DiagML_ID, ExtID) == 0)
                    return TestGroupIDs[i].Int_ID;
            }
            return 0;
        }

        /// <summary>
        /// Function to return a DiagnosticStrategyID
        /// </summary>
        /// <param name="ExtID">The extended ID.</param>
        /// <returns>null if not found, the strategy IDs if found.</returns>
        public DiagStratIDs FindDiagnosticStrategyIDs(string ExtID)
        {
            // Compares the argument with each strategy's Name and returns the strategy object
            // itself, the last one read if names repeat, or null when none matches.
            for (int i = DiagnosticStrategyIDs.Count - 1; i >= 0; --i)
            {
                if (String.CompareOrdinal(DiagnosticStrategyIDs[i].Name, ExtID) == 0)
                    return DiagnosticStrategyIDs[i];
            }
            return null;
        }
        #endregion Functions
    }
}
