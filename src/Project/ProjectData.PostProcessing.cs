/*
 * Runs post-read processing on a loaded project and links its loaded objects to one another. After
 * an XML read, the post-processing hook runs four steps in a fixed order, the first of which turns
 * each condition's exclusion ID strings into list positions. Other helpers walk the project's
 * collections to link ports to nets, gather object and net appearances into hierarchy entries held
 * by HierDataCollection, attach tests to procedures and symbol views, and link failure modes and
 * functions to each other and to items. The remaining members set Filename, clear or store web
 * publishing options, and then call SaveProject, or resolve a file name against RootPath.
 */
using EVRALIX.Project.Design;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Publishing;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Implement;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;

namespace EVRALIX.Project
{
    public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess,
        IXmlReaderPostProcessing, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Called by the XML reader once reading is done; the four steps run in the order written
        /// here.
        /// </summary>
        void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
        {
            CheckSystemConditions();

            FillAttributeLists();

            DiagnosticPostImport();

            DiagnosticPostProcessing();
        }

        /// <summary>
        /// Fills each condition's Int_Exclusion_IDs with the positions of its excluded conditions,
        /// sorted by Condition_ID. The work is done only when every condition's Int_Exclusion_IDs
        /// list is still empty.
        /// </summary>
        private void CheckSystemConditions()
        {
            // Stays true only when every condition's index list is empty; an empty Conditions
            // collection also leaves it true, and the fill then does nothing.
            bool countsMatch = true;
            foreach (SystemCondition cond in Conditions)
            {
                if (cond.Int_Exclusion_IDs.Count != 0)
                {
                    countsMatch = false;
                    // One condition with an already filled index list is enough to skip the fill
                    // for all conditions.
                    break;
                }
            }

            if (countsMatch)
            //The following fills the Int_Exclusion_IDs lists with the indexes of the excluded conditions.
            {
                int index = -1;
                // Every condition is added before any lookup, so a condition can exclude one that
                // comes later in Conditions.
                SortedIDHashList hash = new SortedIDHashList();
                foreach (SystemCondition cond in Conditions)
                    hash.Add(cond.Condition_ID, cond);

                foreach (SystemCondition cond in Conditions)
                {
                    foreach (string exclId in cond.Exclusion_IDs)
                    {
                        index = -1;
                        index = hash.IndexOf(exclId);
                        // Exclusion IDs that match no condition are skipped silently, so
                        // Int_Exclusion_IDs can be shorter than Exclusion_IDs: with Exclusion_IDs
                        // {"A","Z"} and only A present, one index is added.
                        if (index == -1) continue;
                        cond.Int_Exclusion_IDs.Add(index);
                    }
                }
            }
        }

        /// <summary>
        /// Collects appearances of items, item objects, IO objects, annotations and nets into
        /// hierarchy entries, then has HierDataCollection build its lists from them.
        /// </summary>
        private void FillHierData()
        {
            if (ColorLabels == null)
                ColorLabels = new ColorLabels();
            foreach (Item i in this.Items)
            {
                // An item with objects contributes only its objects; the item itself is passed
                // only when it has none.
                if (i.Objects.Count > 0)
                    foreach (ItemObject itemObject in i.Objects)
                        AddToHierDataList(itemObject);
                else
                    AddToHierDataList(i);
            }
            foreach (IoObject ioObject in this.IoObjects)
            {
                AddToHierDataList(ioObject);
            }
            foreach (AnnoObject a in this.AnnoObjects)
            {
                AddToHierDataList(a);
            }
            foreach (Net n in this.Nets)
            {
                AddNetToHierDataList(n);
            }
            // Runs after every appearance has been gathered, so it sees the complete set.
            HierDataCollection.FillLists(this);

        }

        /// <summary>
        /// Sorts tests and procedures by ID, links each test to its procedure and to this project,
        /// and resolves each object view of a test to the matching view of its symbol.
        /// </summary>
        private void FillTestDetails()
        {
            this.Tests.Sort(new Comparison<Test>(CompareIIDByID));


            TestProcedures.Sort(new Comparison<TestProcedure>(CompareIIDByID));
            TestGroups.SortByPriority();
            foreach (Test test in this.Tests)
            {
                TestProcedure procedure = FindTestProcedureByID(test.TestProcedure_ID);
                test.Procedure = procedure;
                // Set before the appearance check, so a test with no appearance still gets its
                // procedure and parent.
                test.ParentDesign = this;

                TestAppearance appearance = test.Appearance;
                if (appearance == null)
                    continue;

                EVRALIX.Project.Design.IItemObject itemObject;
                foreach (Object_View view in appearance.ObjectViews)
                {
                    itemObject = FindItemObject(view.Item_ID, view.Object_ID);//may not be object;
                    if (itemObject == null)
                        continue;

                    // Any missing link from here to the symbol skips the view and leaves its
                    // ShapeView as it was, while a found symbol without a matching view sets it to
                    // null.
                    Symbol symbol;
                    EVRALIX.Project.Types.ObjectAppearance objApp = itemObject.Appearance;
                    if (objApp == null)
                        continue;
                    if (objApp.Symbol == null)
                        continue;
                    symbol = objApp.Symbol.Symbol;
                    if (symbol == null)
                        continue;

                    // Find returns null when the symbol has no view of this name, so ShapeView can
                    // be left null.
                    view.ShapeView = symbol.Views.Find(delegate(EVRALIX.Project.Design.symbols.ShapeView sv)
                    { return sv.ViewName == view.ViewName; });
                }
            }
        }

        /// <summary>
        /// Ignores null input; for functional objects, sets each port's parent and appends the port
        /// to the net named by its NetID when that net exists.
        /// </summary>
        private void AddToHierDataList(DesignObject designObject)
        {
            if (designObject == null)
                return;
            FunctionalObject functionalObject = designObject as FunctionalObject;

            if (functionalObject != null)
            {
                FunctionalObject fObj = (FunctionalObject)designObject;
                if (fObj.Ports != null)
                {
                    foreach (Port port in fObj.Ports)
                    {
                        port.ParentObject = fObj;
                        Net net = this.Nets.GetOrDefault(port.NetID);
                        if (net != null)
                        {

                            net.Ports.Add(port);
                        }
                    }
                }
            }

            // The hierarchy entry is found or created before the appearance check, so objects with
            // no appearance still get an entry.
            HierData hierData = HierDataCollection.FindOrAddByParentID(designObject.HierID, this);
            // Hierarchy external ID is now in Item and can be edited for objects when data is being merged
            if (designObject is Item)
            {
                // Merge updates the item ext ID, not the specific object, so we
                // want to use the item ext ID
                if (!string.Equals(hierData.Hier_Ext_ID, ((Item)designObject).Hier_Ext_ID))
                {
                    // Copied only when it differs from the value already stored in the entry.
                    hierData.Hier_Ext_ID = ((Item)designObject).Hier_Ext_ID;
                }
            }
            EVRALIX.Project.Types.ObjectAppearance oApp = designObject.Appearance;
            if (oApp == null)
                return;
            oApp.ParentObject = designObject;
            // Background appearances and normal appearances go to separate lists of the same
            // entry.
            if (oApp.InBackground)
                hierData.BackAnnoAppearances.Add(oApp);
            else
                hierData.Appearances.Add(oApp);
        }

        /// <summary>
        /// Same as the object case for a net: the entry is created even when the net has no
        /// appearance, and the appearance gets its parent net set.
        /// </summary>
        private void AddNetToHierDataList(Net net)
        {
            if (net == null)
                return;
            HierData hierData = HierDataCollection.FindOrAddByParentID(net.HierID, this);
            EVRALIX.Project.Design.nets.NetAppearance nApp = net.Appearance;
            if (nApp == null)
                return;
            nApp.ParentNet = net;
            hierData.NetAppearances.Add(nApp);
        }

        /// <summary>
        /// Builds the reverse link: a failure mode with ID 7 and Function_IDs {3,4} adds 7 to the
        /// FailureMode_IDs of functions 3 and 4. Function IDs that match no function are skipped.
        /// </summary>
        void FillFunctionFailureModes()
        {
            foreach (FailureMode fm in this.FailureModes)
            {
                foreach (int id in fm.Function_IDs)
                {
                    Function f = this.Functions.GetOrDefault(id);
                    if (f == null)
                        continue;
                    f.FailureMode_IDs.Add(fm.ID);
                }
            }
        }

        /// <summary>
        /// The first two loops set each failure mode's and function's parent to its item by
        /// Item_ID, or null when not found; the item-object loop runs after them and overwrites
        /// that parent with the specific object that lists the ID.
        /// </summary>
        void FillParentItemObjects()
        {
            foreach (FailureMode fMode in this.FailureModes)
            {
                fMode.ParentItemObject = this.Items.GetOrDefault(fMode.Item_ID);
            }

            foreach (Function funct in this.Functions)
            {
                funct.ParentItemObject = this.Items.GetOrDefault(funct.Item_ID);
            }

            foreach (Item item in this.Items)
            {
                // Finds the parent from both the parent item ID and the parent object ID.
                item.ParentItemObject = FindItemObject(item.Parent_Item_ID, item.Parent_Object_ID);
                foreach (ItemObject io in item.Objects)
                {
                    foreach (int fmid in io.FailureModeIDs)
                    {
                        FailureMode fm = this.FailureModes.GetOrDefault(fmid);

                        // Unknown failure mode IDs are skipped, and the same applies to unknown
                        // function IDs below.
                        if (fm != null)//no error reporting
                        {
                            fm.ParentItemObject = io;
                            item.FailureModes.Add(fm);
                        }
                    }
                    foreach (int functionId in io.FunctionIDs)
                    {
                        Function func = this.Functions.GetOrDefault(functionId);
                        if (func != null)
                        {
                            func.ParentItemObject = io;
                            item.Functions.Add(func);
                        }
                    }
                }
            }
        }

        public string Filename { get; set; }

        public string EmbeddedFilename { get; set; }
        public string RootPath { get; set; }
        /// <summary>
        /// Returns RootPath joined with fileName when that file exists on disk; otherwise returns
        /// fileName unchanged.
        /// </summary>
        public string ResolveRootedPath(string fileName)
        {
            string fullZipPath = PublishFileSystem.ConcatHiveString(RootPath, fileName);
            if (System.IO.File.Exists(fullZipPath))
                return fullZipPath;
            return fileName;
        }

        /// <summary>
        /// Options and Filename are both set before SaveProject is called.
        /// </summary>
        public void ApplyWebPublishOptions(string filename, bool publishing, bool writing, WebPublishOptions options)
        {
            this.webPublishingOptions = options;
            Filename = filename;
            SaveProject(publishing, writing);
        }

        public void ResetWebOptionsAndSetFilename(string filename, bool publishing, bool writing)
        {
            // Clears any stored publishing options before saving under the new name.
            this.webPublishingOptions = null;
            Filename = filename;
            SaveProject(publishing, writing);
        }

        public void SetFilenameFromUri(Uri uri, bool publishing, bool writing)
        {
            this.webPublishingOptions = null;
            // Only the URI's local path is used as the file name.
            Filename = uri.LocalPath;
            SaveProject(publishing, writing);
        }
    }
}
