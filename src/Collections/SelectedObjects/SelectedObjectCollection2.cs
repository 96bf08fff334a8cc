/*
 * Turns a selection of tree nodes, from either the diagnostic workbench tree or the design viewer
 * tree, into one typed list per kind of project object. It also sets flags on GridContextTypes and
 * picks a single details object and type for the selection. Each Fill overload runs the same
 * sequence: it clears any previous contents, routes every node's Tag through a type-dispatching
 * adder, and pulls in the tests belonging to any selected test group. It then works out
 * ObjectDetailsType and SelectedDetailsObject and finally raises ObjectsChanged. The Add helpers
 * cascade, so one selected item can also add its ports, functions, failure modes, child objects
 * and port parents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Authoring;
using EVRALIX.Controls;
using EVRALIX.DataConverters.ATEasyCDN;
using EVRALIX.DataConverters.RALNERELDiagSheet;
using EVRALIX.DataConverters.DASH;
using EVRALIX.DataConverters.DependencyMatrix;
using EVRALIX.DataConverters.MSWordReports;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Info;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.References;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Subsets;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Views;
using EVRALIX.Workbench;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Workbench.Reports;
using Telerik.WinControls.UI;

namespace EVRALIX.Collections.SelectedObjects
{
    /// <summary>
    /// Owns every typed selection collection. Each one is created once in the constructor and is
    /// never reassigned, because the setters are private and only the constructor writes them. The
    /// lists are refilled in place by Clear and the Fill overloads, so callers may keep references
    /// to them across selections.
    /// </summary>
    public class SelectedObjectCollection2 : IDisposable
    {
        #region "Fields"
        #region "Events"
        /// <summary>
        /// Raised at the end of every Fill whose selection is non-empty. For a null or empty
        /// selection, it is raised only when the previous contents had to be cleared.
        /// </summary>
        public event EventHandler ObjectsChanged;
        public event EventHandler ObjectChanged;
        public event EventHandler InterfaceTypeChanged;
        #endregion

        /// <summary>
        /// Backing store for ObjectDetailsType. It is written only through the private setter,
        /// which the Fill overloads call after the lists are loaded.
        /// </summary>
        private SelectedObjectType _objectDetailsType;
        /// <summary>
        /// Guards Dispose(bool) so that its body, including handler removal and Clear, runs at most
        /// once per instance.
        /// </summary>
        private bool disposedValue;
        #endregion

        #region "Properties"
    #region "Selected Objects"
        /// <summary>
        /// A mixed list of selected design objects. It takes items, item objects, I/O objects,
        /// annotation objects and the parent object of every added port, all through InsertSorted.
        /// </summary>
        public SelectedDesignObjectCollection Objects { get; private set; }

        /// <summary>
        /// Filled from selected functions directly and also from the function lists or function IDs
        /// of selected items, item objects and ports.
        /// </summary>
        public SelectedFunctionCollection Functions { get; private set; }

        public SelectedFailureModeCollection FailureModes { get; private set; }

        /// <summary>
        /// Filled by AddPort with AddSorted. Ports reach it from selected ports and from the ports
        /// of every added item, item object and I/O object.
        /// </summary>
        public SelectedPortCollection Ports { get; private set; }

        /// <summary>
        /// Filled with AddUnique, both from Net selections and from every net of a selected project
        /// or diagnostic design.
        /// </summary>
        public SelectedNetCollection Nets { get; private set; }

        public SelectedTestGroupCollection TestGroups { get; private set; }

        /// <summary>
        /// Receives the details of selected tests in the workbench path, plus the details of every
        /// design test whose group is in TestGroups once a workbench Fill has finished adding
        /// nodes.
        /// </summary>
        public SelectedTestDetailsCollection TestDetails { get; private set; }

        /// <summary>
        /// Within this class it is filled only through AddTest, which is called from the design
        /// viewer path and from the group pass of the design Fill overloads.
        /// </summary>
        public SelectedTestCollection Tests { get; private set; }

        public SelectedMaintenanceProcedureCollection MaintenanceProcedures { get; private set; }

        /// <summary>
        /// Repair item fault groups. A group reaches this list when it is selected directly, when
        /// it belongs to a selected project, or when a maintenance procedure step of a diagnostic
        /// strategy points at it.
        /// </summary>
        public SelectedRepairItemGroupCollection RepairItemFaultGroups { get; private set; }

        /// <summary>
        /// Fault groups, added with AddUnique. They come from selected fault groups, from fault
        /// group collections, and from the fault groups held by every added repair item group.
        /// </summary>
        public SelectedFaultGroupCollection RootFailureFaultGroups { get; private set; }

        public SelectedViewCategoryCollection ViewCategories { get; private set; }

        public SelectedViewDetailsCollection ViewDetails { get; private set; }

        public SelectedOverlayReferenceCollection OverlayReferences { get; private set; }

        public SelectedReportConfigurationLayoutCollection ReportConfigurations { get; private set; }

        public SelectedViewPanelLayoutCollection ViewPanelLayouts { get; private set; }

        /// <summary>
        /// The flag set that describes which kinds are present. Every Add helper sets at least one
        /// flag, and Clear resets them through InitializeFlags. HasObjectsOrTypes reads HasTypes
        /// from it.
        /// </summary>
        public SelectedObjectGridContextTypeCollection GridContextTypes { get; private set; }

        public SelectedTestResultsReferenceCollection TestResultsReferences { get; private set; }

        /// <summary>
        /// Popup messages. They come from a single message, from a messages collection, from a
        /// message set (matched by set ID), or from the whole diagnostic when its project item is
        /// selected.
        /// </summary>
        public SelectedMessageCollection Messages { get; private set; }

        /// <summary>Gets the type of the selected details object.</summary>
        ///
        /// <value>The type of the selected details object.</value>
        public SelectedObjectType ObjectDetailsType
        {
            // Returns None when nothing recognisable was selected. Returns MultipleTypes when the
            // workbench overloads find differing types, and for every multi-node selection in the
            // design overloads.
            get => _objectDetailsType;
            private set => _objectDetailsType = value;
        }

        /// <summary>Gets the details of the selected object.</summary>
        ///
        /// <value>The details of the selected object.</value>
        public object SelectedDetailsObject { get; private set; }

    #region "File Only Objects"
        /// <summary>
        /// Files that are selected. IsFilesOnly is true when this list or FolderObjects holds
        /// something and every design-related list is empty.
        /// </summary>
        public FileObjectCollection FileObjects { get; private set; }

        /// <summary>
        /// Folders that are selected. This list is emptied with ClearAll, whereas the other lists
        /// use Clear or ClearItems.
        /// </summary>
        public FolderObjectCollection FolderObjects { get; private set; }
        #endregion
    #endregion
    #endregion

        #region "Methods"
    #region "Construction and Destruction"
        /// <summary>
        /// Creates every collection, so that Clear, HasObjectsOrTypes and IsFilesOnly can
        /// dereference all of them without null checks from the moment of construction.
        /// </summary>
        public SelectedObjectCollection2()
        {
            Objects = new SelectedDesignObjectCollection();
            OverlayReferences = new SelectedOverlayReferenceCollection();
            ViewCategories = new SelectedViewCategoryCollection();
            Tests = new SelectedTestCollection();
            RepairItemFaultGroups = new SelectedRepairItemGroupCollection();
            ViewPanelLayouts = new SelectedViewPanelLayoutCollection();
            TestResultsReferences = new SelectedTestResultsReferenceCollection();
            ReportConfigurations = new SelectedReportConfigurationLayoutCollection();
            RootFailureFaultGroups = new SelectedFaultGroupCollection();
            TestGroups = new SelectedTestGroupCollection();
            MaintenanceProcedures = new SelectedMaintenanceProcedureCollection();
            ViewDetails = new SelectedViewDetailsCollection();
            GridContextTypes = new SelectedObjectGridContextTypeCollection();
            FailureModes = new SelectedFailureModeCollection();
            FileObjects = new FileObjectCollection();
            Nets = new SelectedNetCollection();
            Messages = new SelectedMessageCollection();
            Ports = new SelectedPortCollection();
            TestDetails = new SelectedTestDetailsCollection();
            Functions = new SelectedFunctionCollection();
            FolderObjects = new FolderObjectCollection();
        }

        /// <summary>
        /// Runs once. When disposing is true, it detaches every ObjectsChanged and
        /// InterfaceTypeChanged handler and empties the lists. When it is false, only the disposed
        /// flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (ObjectsChanged != null)
                    {
                        // GetInvocationList returns an array snapshot, so removing handlers inside
                        // the loop does not disturb the iteration over the delegates being
                        // removed.
                        Delegate[] d = ObjectsChanged.GetInvocationList();
                        for (int i = 0; i < d.Length; i++)
                        {
                            EventHandler dd = (EventHandler)d[i];
                            // Each handler is removed one by one through the event's remove
                            // accessor. After the loop, the event field is null again.
                            ObjectsChanged -= dd;
                        }
                    }

                    if (InterfaceTypeChanged != null)
                    {
                        // This follows the same snapshot-and-remove pattern as ObjectsChanged,
                        // applied to InterfaceTypeChanged.
                        Delegate[] d = InterfaceTypeChanged.GetInvocationList();
                        for (int i = 0; i < d.Length; i++)
                        {
                            EventHandler dd = (EventHandler)d[i];
                            InterfaceTypeChanged -= dd;
                        }
                    }

                    // Empties every list and resets the grid flags. No change event follows,
                    // because Clear itself raises none.
                    Clear();
                }

                // Set outside the disposing branch, so a second Dispose call of either kind does
                // nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);

            // Tells the runtime that this instance needs no finalization, since Dispose(true) has
            // already done the cleanup.
            GC.SuppressFinalize(this);
        }
        #endregion
    #region "Event Raising"
        /// <summary>
        /// Virtual so a derived class can intercept the notification. The null-conditional call
        /// makes this a no-op when nobody is subscribed, and it passes this object as the sender.
        /// </summary>
        protected virtual void OnSelectedObjectsChanged(EventArgs e)
        {
            ObjectsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// This follows the same pattern as OnSelectedObjectsChanged, applied to the ObjectChanged
        /// event.
        /// </summary>
        protected virtual void OnSelectedObjectChanged(EventArgs e)
        {
            ObjectChanged?.Invoke(this, e);
        }

        /// <summary>
        /// This follows the same pattern as OnSelectedObjectsChanged, applied to the
        /// InterfaceTypeChanged event.
        /// </summary>
        protected virtual void OnInterfaceObjectTypeChanged(EventArgs e)
        {
            InterfaceTypeChanged?.Invoke(this, e);
        }
        #endregion
    #region "Clearing"
        /// <summary>
        /// Empties every typed list and resets the grid flags through
        /// GridContextTypes.InitializeFlags. No event is raised; the caller decides whether to
        /// notify.
        /// </summary>
        public void Clear()
        {
            // Each collection is emptied with its own clearing method: ClearItems, Clear or
            // ClearAll, depending on the collection type. SelectedDetailsObject and
            // ObjectDetailsType are left as they are here; the Fill overloads reassign them after
            // a non-empty selection.
            Objects.ClearItems();
            ViewCategories.Clear();
            Nets.Clear();
            Functions.Clear();
            RepairItemFaultGroups.Clear();
            Ports.Clear();
            ViewPanelLayouts.Clear();
            // FolderObjects is cleared with ClearAll, and HasObjectsOrTypes and IsFilesOnly read
            // its Count afterwards.
            FolderObjects.ClearAll();
            TestGroups.Clear();
            ReportConfigurations.Clear();
            TestDetails.Clear();
            // The grid flags are reset along with the lists so that HasObjectsOrTypes reports
            // false after a Clear.
            GridContextTypes.InitializeFlags();
            FailureModes.Clear();
            MaintenanceProcedures.Clear();
            Messages.Clear();
            OverlayReferences.ClearItems();
            TestResultsReferences.ClearItems();
            RootFailureFaultGroups.Clear();
            ViewDetails.Clear();
            Tests.Clear();
            FileObjects.Clear();
        }

        /// <summary>
        /// Returns true if any object or selected object type is set.
        /// </summary>
        /// <returns>True if any object or selected object type is set.</returns>
        private bool HasObjectsOrTypes => GridContextTypes.HasTypes ||
                                          Objects.Count > 0 ||
                                          Functions.Count > 0 ||
                                          FailureModes.Count > 0 ||
                                          Ports.Count > 0 ||
                                          Nets.Count > 0 ||
                                          TestGroups.Count > 0 ||
                                          TestDetails.Count > 0 ||
                                          Tests.Count > 0 ||
                                          MaintenanceProcedures.Count > 0 ||
                                          RepairItemFaultGroups.Count > 0 ||
                                          RootFailureFaultGroups.Count > 0 ||
                                          ViewCategories.Count > 0 ||
                                          ViewDetails.Count > 0 ||
                                          OverlayReferences.Count > 0 ||
                                          ReportConfigurations.Count > 0 ||
                                          ViewPanelLayouts.Count > 0 ||
                                          Messages.Count > 0 ||
                                          FileObjects.Count > 0 ||
                                          FolderObjects.Count > 0;

        /// <summary>
        /// Returns true if the object is a derivative of File or Folder
        /// </summary>
        public bool IsFilesOnly => (FileObjects.Count > 0 ||
                                    FolderObjects.Count > 0) && (Objects.Count == 0 &&
                                                                 Functions.Count == 0 &&
                                                                 FailureModes.Count == 0 &&
                                                                 Ports.Count == 0 &&
                                                                 Nets.Count == 0 &&
                                                                 TestGroups.Count == 0 &&
                                                                 TestDetails.Count == 0 &&
                                                                 Tests.Count == 0 &&
                                                                 MaintenanceProcedures.Count == 0 &&
                                                                 RepairItemFaultGroups.Count == 0 &&
                                                                 RootFailureFaultGroups.Count == 0 &&
                                                                 ViewCategories.Count == 0 &&
                                                                 ViewDetails.Count == 0 &&
                                                                 OverlayReferences.Count == 0 &&
                                                                 ReportConfigurations.Count == 0 &&
                                                                 ViewPanelLayouts.Count == 0 &&
                                                                 Messages.Count == 0);
        #endregion
    #region "Selected Node Object Collection"
        /// <summary>
        /// Fills the collection with the selected objects from the design tree of the
        /// Global Diagnostic Workbench.
        /// </summary>
        /// <param name="nodeCollection">Node collection of the design tree of the
        /// Global Diagnostic Workbench.</param>
        /// <param name="diagnostic">The Global Diagnostic Workbench.</param>
        public void Fill(SelectedNodeCollection nodeCollection, WorkbenchDiagnostic diagnostic)
        {
            // The design may be null. In that case Add returns at once for every node and the
            // group pass is skipped, but the details type is still computed and ObjectsChanged is
            // still raised.
            ProjectData design = diagnostic?.Design;
            bool objClear = false;

            // This is true when any list has entries or any grid flag is set through HasTypes.
            // Only then is Clear called and objClear recorded, so an already-empty collection is
            // not cleared twice.
            if (HasObjectsOrTypes)
            {
                Clear();
                objClear = true;
            }

            // A null or empty selection raises ObjectsChanged only when something was cleared, so
            // listeners drop the old selection when a non-empty selection goes empty.
            if (nodeCollection == null || nodeCollection.Count == 0)
            {
                // Example: the previous selection held one Net and the new one is empty. The code
                // clears, objClear becomes true and listeners are told. If the previous selection
                // was also empty, nothing is raised.
                if (objClear)
                {
                    OnSelectedObjectsChanged(EventArgs.Empty);
                }

                return;
            }
            // Each node's Tag is dispatched by runtime type inside Add. Nodes without a Tag are
            // skipped, but they still count in nodeCollection.Count below.
            foreach (Node node in nodeCollection)
            {
                object value = node.Tag;
                if (value != null)
                {
                    Add(value, diagnostic);
                }
            }

            #region "build test group ID hash list"
            // The IDs are collected after every node has been added. Test groups reached through
            // any node, such as a selected project item or a TestDetailsCollection, therefore also
            // pull in their tests.
            SortedIntList testGroupIDs = new SortedIntList();

            foreach (TestGroup group in TestGroups)
            {
                testGroupIDs.Add(group.ID);
            }
            #endregion

            #region "build detailed tests"
            if (design != null)
            {
                // Every design test is checked against the group IDs. Example: if groups 4 and 7
                // are selected, the details of every test with TestGroup_ID 4 or 7 are added,
                // except where TestDetails is null.
                foreach (Test test in design.Tests)
                {
                    if (testGroupIDs.Contains(test.TestGroup_ID))
                    {
                        if (test.TestDetails != null)
                        {
                            AddTestDetails(test.TestDetails);
                        }
                    }
                }
            }
            #endregion

            // With exactly one node, the details object is that node's Tag and the type comes
            // straight from GetSelectedObjectType. This can be None for an unrecognised or null
            // Tag.
            if (nodeCollection.Count == 1)
            {
                SelectedDetailsObject = nodeCollection[0].Tag;
                ObjectDetailsType = GetSelectedObjectType(SelectedDetailsObject);
            }
            else
            {
                SelectedDetailsObject = null;
                // Unknown is used only as a "nothing seen yet" sentinel. GetSelectedObjectType
                // never returns it, so it cannot be confused with a real node type.
                SelectedObjectType detailsType = SelectedObjectType.Unknown;
                foreach (Node node in nodeCollection)
                {
                    SelectedObjectType nextType = GetSelectedObjectType(node.Tag);
                    // Nodes typed None, such as null Tags, item lists or unrecognised objects, are
                    // ignored. A mixed selection that includes them can still resolve to a single
                    // type.
                    if (nextType != SelectedObjectType.None && nextType != SelectedObjectType.Unknown)
                    {
                        if (detailsType == SelectedObjectType.Unknown)
                        {
                            detailsType = nextType;
                        }
                        else if (detailsType != nextType)
                        {
                            // Once two different real types have been seen, the answer cannot
                            // change, so the scan stops. Example: Function, Function, FailureMode
                            // gives Functions after the first node and MultipleTypes at the third.
                            detailsType = SelectedObjectType.MultipleTypes;
                            break;
                        }
                    }
                }

                // If no node had a real type, the sentinel is turned into None. Example: three
                // nodes whose Tags are all null give None.
                ObjectDetailsType = (detailsType != SelectedObjectType.Unknown) ? detailsType : SelectedObjectType.None;

                if ((ObjectDetailsType != SelectedObjectType.None) && (ObjectDetailsType != SelectedObjectType.MultipleTypes))
                {
                    // For a uniform selection, the first node's Tag is exposed even if that
                    // particular node was one of the ignored None nodes. Example: null Tag,
                    // Function, Function gives type Functions and a null details object.
                    SelectedDetailsObject = nodeCollection[0].Tag;
                }
            }

            // This is raised once, after all lists, flags and details properties are final, so
            // handlers see a consistent state.
            OnSelectedObjectsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// This is the RadTreeNode counterpart of the Node-based workbench overload. Clearing,
        /// adding, the test group pass, the details type and the event all follow the same steps
        /// and rules.
        /// </summary>
        public void Fill(SelectedTreeNodeCollection nodeCollection, WorkbenchDiagnostic diagnostic)
        {
            ProjectData design = diagnostic?.Design;
            bool objClear = false;

            if (HasObjectsOrTypes)
            {
                Clear();
                objClear = true;
            }

            if (nodeCollection == null || nodeCollection.Count == 0)
            {
                if (objClear)
                {
                    OnSelectedObjectsChanged(EventArgs.Empty);
                }

                return;
            }
            // Each RadTreeNode's Tag is routed through Add exactly as in the Node overload. Nodes
            // without a Tag are skipped.
            foreach (RadTreeNode node in nodeCollection)
            {
                object value = node.Tag;
                if (value != null)
                {
                    Add(value, diagnostic);
                }
            }

            #region "build test group ID hash list"
            SortedIntList testGroupIDs = new SortedIntList();

            foreach (TestGroup group in TestGroups)
            {
                testGroupIDs.Add(group.ID);
            }
            #endregion

            #region "build detailed tests"
            if (design != null)
            {
                foreach (Test test in design.Tests)
                {
                    if (testGroupIDs.Contains(test.TestGroup_ID))
                    {
                        if (test.TestDetails != null)
                        {
                            // As in the Node overload, the details of each design test in a
                            // selected group are added, except for tests whose details are null.
                            AddTestDetails(test.TestDetails);
                        }
                    }
                }
            }
            #endregion

            if (nodeCollection.Count == 1)
            {
                SelectedDetailsObject = nodeCollection[0].Tag;
                ObjectDetailsType = GetSelectedObjectType(SelectedDetailsObject);
            }
            else
            {
                SelectedDetailsObject = null;
                SelectedObjectType detailsType = SelectedObjectType.Unknown;
                foreach (RadTreeNode node in nodeCollection)
                {
                    // This applies the same type resolution as the Node overload: None is ignored,
                    // the first real type is kept, and a second, different one yields
                    // MultipleTypes.
                    SelectedObjectType nextType = GetSelectedObjectType(node.Tag);
                    if (nextType != SelectedObjectType.None && nextType != SelectedObjectType.Unknown)
                    {
                        if (detailsType == SelectedObjectType.Unknown)
                        {
                            detailsType = nextType;
                        }
                        else if (detailsType != nextType)
                        {
                            detailsType = SelectedObjectType.MultipleTypes;
                            break;
                        }
                    }
                }

                ObjectDetailsType = (detailsType != SelectedObjectType.Unknown) ? detailsType : SelectedObjectType.None;

                if ((ObjectDetailsType != SelectedObjectType.None) && (ObjectDetailsType != SelectedObjectType.MultipleTypes))
                {
                    SelectedDetailsObject = nodeCollection[0].Tag;
                }
            }

            OnSelectedObjectsChanged(EventArgs.Empty);
        }
        #endregion
    #region "Design Object Collections"
        /// <summary>
        /// Loads the collection of selected objects with objects from the design.
        /// </summary>
        /// <param name="nodeCollection">The selected nodes from the Project Tree View.</param>
        /// <param name="design">An existing collection of Design Viewer data.</param>
        public void Fill(SelectedNodeCollection nodeCollection, ProjectData design)
        {
            // objClear records whether old contents were removed. On an empty selection it alone
            // decides whether listeners are notified.
            bool objClear = false;
            // Same rule as the workbench overloads: a non-empty selection that becomes empty is
            // cleared and raises ObjectsChanged.
            if (HasObjectsOrTypes)
            {
                Clear();
                objClear = true;
            }

            if (nodeCollection == null || nodeCollection.Count == 0)
            {
                if (objClear)
                {
                    OnSelectedObjectsChanged(EventArgs.Empty);
                }

                return;
            }

            foreach (Node node in nodeCollection)
            {
                object value = node.Tag;
                if (value != null)
                {
                    // Unlike the workbench overloads, objects are routed through
                    // AddDesignViewerObject. It returns immediately when design is null, so a null
                    // design adds nothing.
                    AddDesignViewerObject(value, design);
                }
            }

            #region "build test group ID hash list"
            SortedIntList testGroupIDs = new SortedIntList();

            foreach (TestGroup group in TestGroups)
            {
                testGroupIDs.Add(group.ID);
            }
            #endregion

            #region "build detailed tests"
            if (design != null)
            {
                foreach (Test test in design.Tests)
                {
                    if (testGroupIDs.Contains(test.TestGroup_ID))
                    {
                        // This path adds the Test objects themselves to Tests, not their details,
                        // for every design test whose group was selected.
                        AddTest(test);
                    }
                }
            }
            #endregion

            // After the group pass, every node tagged with a Test is sent through
            // AddDesignViewerObject a second time, which reaches AddTest again.
            foreach (Node node in nodeCollection)
            {
                if (node.Tag != null)
                {
                    if (node.Tag is Test)
                    {
                        AddDesignViewerObject(node.Tag, design);
                    }
                }
            }

            #region "set selected object properties for single or multiple selections"
            // A single node behaves as in the workbench overloads: its Tag becomes the details
            // object and its type is looked up.
            if (nodeCollection.Count == 1)
            {
                SelectedDetailsObject = nodeCollection[0].Tag;
                ObjectDetailsType = GetSelectedObjectType(SelectedDetailsObject);
            }
            else
            {
                SelectedDetailsObject = null;
                // Any selection of two or more nodes is reported as MultipleTypes with no details
                // object, even when every node holds the same kind of object.
                ObjectDetailsType = SelectedObjectType.MultipleTypes;
            }
            #endregion

            OnSelectedObjectsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Loads the collection of selected objects with objects from the design.
        /// </summary>
        /// <param name="nodeCollection">The selected nodes from the Project Tree View.</param>
        /// <param name="design">An existing collection of Design Viewer data.</param>
        public void Fill(SelectedTreeNodeCollection nodeCollection, ProjectData design)
        {
            // This is the RadTreeNode counterpart of the Node-based design overload. It follows
            // the same steps, including the second Test pass and the MultipleTypes rule for
            // several nodes.
            bool objClear = false;
            if (HasObjectsOrTypes)
            {
                Clear();
                objClear = true;
            }

            if (nodeCollection == null || nodeCollection.Count == 0)
            {
                if (objClear)
                {
                    OnSelectedObjectsChanged(EventArgs.Empty);
                }

                return;
            }

            foreach (RadTreeNode node in nodeCollection)
            {
                object value = node.Tag;
                if (value != null)
                {
                    AddDesignViewerObject(value, design);
                }
            }

            #region "build test group ID hash list"
            SortedIntList testGroupIDs = new SortedIntList();

            foreach (TestGroup group in TestGroups)
            {
                testGroupIDs.Add(group.ID);
            }
            #endregion

            #region "build detailed tests"
            if (design != null)
            {
                foreach (Test test in design.Tests)
                {
                    if (testGroupIDs.Contains(test.TestGroup_ID))
                    {
                        // This adds each design Test whose TestGroup_ID is among the selected
                        // groups, as the Node-based design overload does.
                        AddTest(test);
                    }
                }
            }
            #endregion

            foreach (RadTreeNode node in nodeCollection)
            {
                if (node.Tag != null)
                {
                    if (node.Tag is Test)
                    {
                        AddDesignViewerObject(node.Tag, design);
                    }
                }
            }

            #region "set selected object properties for single or multiple selections"
            if (nodeCollection.Count == 1)
            {
                SelectedDetailsObject = nodeCollection[0].Tag;
                ObjectDetailsType = GetSelectedObjectType(SelectedDetailsObject);
            }
            else
            {
                SelectedDetailsObject = null;
                ObjectDetailsType = SelectedObjectType.MultipleTypes;
            }
            #endregion

            OnSelectedObjectsChanged(EventArgs.Empty);
        }
        #endregion
    #region "Selected Object Type"
        /// <summary>
        /// Maps an object to its SelectedObjectType by running type checks in a fixed order and
        /// returning on the first match. Any object that matches none of the checks, including
        /// null, returns None.
        /// </summary>
        private SelectedObjectType GetSelectedObjectType(object selectedObject)
        {
            if (selectedObject is AuthoringProject)
            {
                return SelectedObjectType.Project;
            }

            if (selectedObject is ProjectItem)
            {
                return SelectedObjectType.ProjectSubfolder;
            }

            if (selectedObject is ProjectData)
            {
                return SelectedObjectType.ProjectObjects;
            }

            // Lists of items are placed before the IItemObject check and are mapped to None. In a
            // multi-node workbench selection they therefore do not influence the resolved type.
            if (selectedObject is SortedIIDList<Item>)
            {
                return SelectedObjectType.None;
            }

            // Any IItemObject, whether an item, item object or other implementer, is reported as
            // DesignObjects.
            if (selectedObject is IItemObject)
            {
                return SelectedObjectType.DesignObjects;
            }

            if (selectedObject is AspectReference)
            {
                return SelectedObjectType.AspectReferences;
            }

            if (selectedObject is Function)
            {
                return SelectedObjectType.Functions;
            }

            if (selectedObject is FailureMode)
            {
                return SelectedObjectType.FailureModes;
            }

            // Container types are tested before their element types throughout, for example
            // ItemAspectCollection before ItemAspect and ViewCategoryList before ViewCategory.
            if (selectedObject is ItemAspectCollection)
            {
                return SelectedObjectType.ItemAspects;
            }

            if (selectedObject is ItemAspect)
            {
                return SelectedObjectType.ItemAspect;
            }

            if (selectedObject is ItemReference)
            {
                return SelectedObjectType.ItemReference;
            }

            if (selectedObject is ViewCategoryList)
            {
                return SelectedObjectType.ViewCategories;
            }

            if (selectedObject is ViewCategory)
            {
                return SelectedObjectType.ViewCategory;
            }

            if (selectedObject is ViewDetails)
            {
                return SelectedObjectType.ViewDetails;
            }

            if (selectedObject is OverlayReference)
            {
                return SelectedObjectType.OverlayReference;
            }

            if (selectedObject is MessagesCollection)
            {
                return SelectedObjectType.Messages;
            }

            if (selectedObject is MessageSet)
            {
                return SelectedObjectType.MessageSet;
            }

            if (selectedObject is Message)
            {
                return SelectedObjectType.Message;
            }

            if (selectedObject is DiagnosticStrategy)
            {
                return SelectedObjectType.DiagnosticStrategy;
            }

            if (selectedObject is DiagnosticProcedure)
            {
                return SelectedObjectType.DiagnosticProcedure;
            }

            if (selectedObject is TestDetailsCollection)
            {
                return SelectedObjectType.TestDetailsCollection;
            }

            if (selectedObject is TestGroup)
            {
                return SelectedObjectType.TestGroup;
            }

            if (selectedObject is TestDetails)
            {
                return SelectedObjectType.TestDetails;
            }

            // FaultGroupRepairItemHashList is tested before FaultGroup. An object matching both
            // checks is therefore reported as a repair item list.
            if (selectedObject is FaultGroupCollection)
            {
                return SelectedObjectType.FaultGroupCollection;
            }

            if (selectedObject is FaultGroupRepairItemHashList)
            {
                return SelectedObjectType.FaultGroupItemRepairItemHashList;
            }

            if (selectedObject is FaultGroup)
            {
                return SelectedObjectType.FaultGroup;
            }

            if (selectedObject is FaultGroupLocation)
            {
                return SelectedObjectType.FaultGroupLocation;
            }

            if (selectedObject is DocumentReferenceCollection)
            {
                return SelectedObjectType.DocumentReferenceCollection;
            }

            if (selectedObject is DocumentReference)
            {
                return SelectedObjectType.DocumentReference;
            }

            if (selectedObject is TestResultsConfiguration)
            {
                return SelectedObjectType.TestResultsConfiguration;
            }

            if (selectedObject is TestResultsReference)
            {
                return SelectedObjectType.TestResultsReference;
            }

            if (selectedObject is InfoDesignCollection)
            {
                return SelectedObjectType.InfoDesignCollection;
            }

            if (selectedObject is InfoDesign)
            {
                return SelectedObjectType.InfoDesign;
            }

            if (selectedObject is ReportConfigurationCollection)
            {
                return SelectedObjectType.ReportConfigurationCollection;
            }

            // Any implementation of IReportConfiguration maps to ReportConfiguration. The concrete
            // converter types are checked after it, so an object that matches both gets
            // ReportConfiguration.
            if (selectedObject is IReportConfiguration)
            {
                return SelectedObjectType.ReportConfiguration;
            }

            if (selectedObject is ATEasyCDNConverter)
            {
                return SelectedObjectType.ATEasyCDNConverter;
            }

            if (selectedObject is DependencyMatrixConverter)
            {
                return SelectedObjectType.DependencyMatrixConverter;
            }

            if (selectedObject is DASHConverter)
            {
                return SelectedObjectType.DASHConverter;
            }

            if (selectedObject is RALNERELDiagnosticSpreadsheetOptions)
            {
                return SelectedObjectType.RALNERELDiagnosticSpreadsheetConverter;
            }

            if (selectedObject is LayoutList)
            {
                return SelectedObjectType.LayoutList;
            }

            if (selectedObject is ViewPanelLayout)
            {
                return SelectedObjectType.ViewPanelLayout;
            }

            if (selectedObject is ClassificationCollection)
            {
                return SelectedObjectType.ClassificationCollection;
            }

            if (selectedObject is Classification)
            {
                return SelectedObjectType.Classification;
            }

            if (selectedObject is DependencyMatrixConverterCollection)
            {
                return SelectedObjectType.DependencyMatrixConverterCollection;
            }

            if (selectedObject is SelectionSetCollection)
            {
                return SelectedObjectType.SelectionSetCollection;
            }

            if (selectedObject is SelectionSet)
            {
                return SelectedObjectType.SelectionSet;
            }

            if (selectedObject is CombinationSubsetCollection)
            {
                return SelectedObjectType.CombinationSubsetCollection;
            }

            if (selectedObject is CombinationSubset)
            {
                return SelectedObjectType.CombinationSubset;
            }

            if (selectedObject is TRDDefinitionCollection)
            {
                return SelectedObjectType.TRDDefinitionCollection;
            }

            if (selectedObject is TRDDefinition)
            {
                return SelectedObjectType.TRDDefinition;
            }

            // FolderObject is checked before FileObject. An object that satisfied both checks
            // would be reported as a folder.
            if (selectedObject is FolderObject)
            {
                return SelectedObjectType.FolderObject;
            }

            if (selectedObject is FileObject)
            {
                return SelectedObjectType.FileObject;
            }

            // Every object that matched no check, including null, falls through to None.
            return SelectedObjectType.None;
        }
        #endregion
    #region "Add Object from Design"
        /// <summary>
        /// Adds the object if it is an eligible object.
        /// </summary>
        /// <param name="selectedObject">An object.</param>
        /// <param name="design">The design Viewer Data.</param>
        private void AddDesignViewerObject(object selectedObject, ProjectData design)
        {
            // Without a design, this returns before any dispatch. This matters because item
            // objects and ports resolve their functions and failure modes by ID through the
            // design.
            ProjectData dbdesign = design;

            if (dbdesign == null)
            {
                return;
            }

            #region "Project Data"
            // A whole project's data adds all of its items, nets, tests and test groups. The items
            // then cascade into their ports, functions, failure modes and child objects.
            if (selectedObject is ProjectData)
            {
                ProjectData data = (ProjectData)selectedObject;

                foreach (Item item in data.Items)
                {
                    AddItem(item, design);
                }

                foreach (Net net in data.Nets)
                {
                    AddNet(net);
                }

                foreach (Test test in data.Tests)
                {
                    AddTest(test);
                }

                foreach (TestGroup group in data.TestGroups)
                {
                    AddTestGroup(group);
                }

                // The strategies are read from the design argument, not from the selected
                // ProjectData. The repair item groups that are added therefore come from the
                // design passed in.
                foreach (DiagnosticStrategy strategy in design.DiagnosticStrategies)
                {
                    foreach (DiagnosticProcedure procedure in Enumerate<DiagnosticProcedure>(strategy.DiagnosticProcedures.GetProcedureEnumerator()))
                    {
                        foreach (AbstractStep step in Enumerate<AbstractStep>(procedure.DiagnosticSteps.GetStepEnumerator()))
                        {
                            // Only maintenance procedure steps with a fault group that has a
                            // repair item group contribute. Each such group is added, together
                            // with its fault groups through AddRepairItemGroup.
                            if (step.Execution.type == ExecutionType.MaintenanceProcedure &&
                                step.FaultGroup != null &&
                                step.FaultGroup.RepairItemGroup != null)
                            {
                                AddRepairItemGroup(step.FaultGroup.RepairItemGroup);
                            }
                        }
                    }
                }
                return;
            }
            #endregion
            #region "lists of design items or I/O objects"
            // Items in the list go to AddItem and item objects go to AddItemObject. Any other
            // IItemObject in the list is skipped.
            if (selectedObject is List<IItemObject>)
            {
                foreach (IItemObject design_object in (List<IItemObject>)selectedObject)
                {
                    if (design_object is Item)
                    {
                        AddItem((Item)design_object, design);
                    }
                    else if (design_object is ItemObject)
                    {
                        AddItemObject((ItemObject)design_object, design);
                    }
                }
                return;
            }

            // An IItemObject that is neither an Item nor an ItemObject is accepted by this check
            // but adds nothing.
            if (selectedObject is IItemObject)
            {
                if (selectedObject is Item)
                {
                    AddItem((Item)selectedObject, design);
                    return;
                }
                if (selectedObject is ItemObject)
                {
                    AddItemObject((ItemObject)selectedObject, design);
                    return;
                }
                return;
            }

            // Each I/O object is added with its ports. Its flag depends on whether it is an I/O
            // device.
            if (selectedObject is List<IoObject>)
            {
                foreach (IoObject io_Object in (List<IoObject>)selectedObject)
                {
                    AddIoObject(io_Object, design);
                }
                return;
            }

            if (selectedObject is IoObject)
            {
                AddIoObject((IoObject)selectedObject, design);
                return;
            }

            // Annotation objects go straight into Objects and set HasObjects. They bring no ports
            // or other related objects.
            if (selectedObject is List<AnnoObject>)
            {
                foreach (AnnoObject annoObject in (List<AnnoObject>)selectedObject)
                {
                    AddAnnoObject(annoObject);
                }
                return;
            }

            if (selectedObject is AnnoObject)
            {
                AddAnnoObject((AnnoObject)selectedObject);
                return;
            }

            if (selectedObject is Function)
            {
                AddFunction((Function)selectedObject);
                return;
            }

            if (selectedObject is FailureMode)
            {
                AddFailureMode((FailureMode)selectedObject);
                return;
            }

            // Strategies and procedures are recognised and deliberately add nothing, so they do
            // not fall through to the later checks.
            if (selectedObject is DiagnosticStrategy || selectedObject is DiagnosticProcedure)
            {
                return;
            }

            if (selectedObject is List<TestGroup>)
            {
                foreach (TestGroup testGroup in (List<TestGroup>)selectedObject)
                {
                    AddTestGroup(testGroup);
                }
                return;
            }

            // A sorted list of groups is enumerated through its Values, in key order, and each
            // group is added.
            if (selectedObject is SortedList<int, TestGroup>)
            {
                foreach (TestGroup testGroup in ((SortedList<int, TestGroup>)selectedObject).Values)
                {
                    AddTestGroup(testGroup);
                }
                return;
            }

            if (selectedObject is TestGroup)
            {
                AddTestGroup((TestGroup)selectedObject);
                return;
            }

            // A single Test is added to Tests. The design Fill overloads also send Test nodes here
            // a second time.
            if (selectedObject is Test)
            {
                AddTest((Test)selectedObject);
                return;
            }

            if (selectedObject is List<Net>)
            {
                foreach (Net net in (List<Net>)selectedObject)
                {
                    AddNet(net);
                }
                return;
            }

            if (selectedObject is Net)
            {
                AddNet((Net)selectedObject);
                return;
            }

            // Maintenance procedures are added with AddSorted and set HasMaintenanceProcedures.
            // This is the only route into that list within this class.
            if (selectedObject is List<MaintenanceProcedure>)
            {
                foreach (MaintenanceProcedure maintenanceProcedure in (List<MaintenanceProcedure>)selectedObject)
                {
                    AddMaintenanceProcedure(maintenanceProcedure);
                }
                return;
            }

            if (selectedObject is MaintenanceProcedure)
            {
                AddMaintenanceProcedure((MaintenanceProcedure)selectedObject);
                return;
            }

            // A Port also adds its functions by ID and its parent object. Any type not matched
            // above adds nothing.
            if (selectedObject is Port)
            {
                AddPort((Port)selectedObject, design);
            }
            #endregion
        }
        #endregion
    #region "Add Object from Diagnostic Workbench"
        /// <summary>
        /// Locates any HasObjects from the Diagnostic Workbench, including objects from the design
        /// collection, fault group information, and test group information. This overloaded method
        /// locates only the objects. It does not clear any remaining selected objects.
        /// (Use SelectedObjectsCollection2.Clear to clear the collection before adding new objects).
        /// </summary>
        /// <param name="selectedObject">Any HasObjects from the Global Diagnostic Workbench</param>
        /// <param name="diagnostic">The Global Diagnostic Workbench.</param>
        private void Add(object selectedObject, WorkbenchDiagnostic diagnostic)
        {
            // This returns without adding anything when either the diagnostic or its Design is
            // null.
            ProjectData design = diagnostic?.Design;

            if (design == null)
            {
                return;
            }

            #region "Project Items"
            // A selected authoring project is recognised and adds nothing.
            if (selectedObject is AuthoringProject)
            {
                return;
            }

            if (selectedObject is ProjectItem)
            {
                ProjectItem item = (ProjectItem)selectedObject;

                // The whole diagnostic is loaded only when this project item is the parent item of
                // its project's selected diagnostic. Any other project item adds nothing.
                if ((item.ParentProject.SelectedDiagnostic != null) && (item.ParentProject.SelectedDiagnostic.ParentItem == item))
                {
                    if (diagnostic != null)
                    {
                        foreach (Item designItem in design.Items)
                        {
                            AddItem(designItem, design);
                        }

                        foreach (Net net in design.Nets)
                        {
                            AddNet(net);
                        }

                        foreach (Test test in design.Tests)
                        {
                            // In the workbench path each test contributes its TestDetails rather
                            // than the Test itself.
                            AddTestDetails(test.TestDetails);
                        }

                        foreach (TestGroup testGroup in design.TestGroups)
                        {
                            AddTestGroup(testGroup);
                        }
                    }

                    // The diagnostic-wide collections follow: repair item groups, view categories
                    // with their details, document references, test result references, messages,
                    // info designs, report configurations and panel layouts.
                    foreach (FaultGroupRepairItemHashList repairItemHashList in diagnostic.RepairItemFaultGroups)
                    {
                        AddRepairItemGroup(repairItemHashList);
                    }

                    // Enumerate wraps the diagnostic's non-generic enumerators, casts each element
                    // and disposes the enumerator when the loop ends.
                    foreach (ViewCategory category in Enumerate<ViewCategory>(diagnostic.ViewCategories.GetCategoryEnumerator()))
                    {
                        AddViewCategory(category);
                    }

                    foreach (DocumentReference reference in Enumerate<DocumentReference>(diagnostic.DocumentReferences.GetReferenceEnumerator()))
                    {
                        AddDocumentReference(reference);
                    }

                    foreach (TestResultsReference reference in Enumerate<TestResultsReference>(diagnostic.TestResultsConfiguration.TestResultsReferences.GetResultsReferenceEnumerator()))
                    {
                        AddTestResultsReference(reference);
                    }

                    foreach (Message message in Enumerate<Message>(diagnostic.PopupMessages.GetMessages()))
                    {
                        AddMessage(message);
                    }

                    foreach (InfoDesign infoDesign in Enumerate<InfoDesign>(diagnostic.InfoDesigns.GetDesignEnumerator()))
                    {
                        AddInfoDesign(infoDesign);
                    }

                    foreach (IReportConfiguration configuration in Enumerate<IReportConfiguration>(diagnostic.Reports.GetConfigurationEnumerator()))
                    {
                        AddIReportConfiguration(configuration);
                    }

                    foreach (ViewPanelLayout panel in diagnostic.Layouts)
                    {
                        AddViewPanelLayout(panel);
                    }
                }
                return;
            }
            #endregion
            #region "Project Objects"
            // ProjectData is handled as in the design viewer path, except that tests contribute
            // their details instead of the Test objects.
            if (selectedObject is ProjectData)
            {
                ProjectData data = (ProjectData)selectedObject;

                foreach (Item item in data.Items)
                {
                    AddItem(item, design);
                }

                foreach (Net net in data.Nets)
                {
                    AddNet(net);
                }

                foreach (Test test in data.Tests)
                {
                    AddTestDetails(test.TestDetails);
                }

                foreach (TestGroup testGroup in data.TestGroups)
                {
                    AddTestGroup(testGroup);
                }

                // The repair item group walk is the same as in AddDesignViewerObject and reads
                // strategies from the diagnostic's design.
                foreach (DiagnosticStrategy strategy in design.DiagnosticStrategies)
                {
                    foreach (DiagnosticProcedure procedure in Enumerate<DiagnosticProcedure>(strategy.DiagnosticProcedures.GetProcedureEnumerator()))
                    {
                        foreach (AbstractStep step in Enumerate<AbstractStep>(procedure.DiagnosticSteps.GetStepEnumerator()))
                        {
                            if (step.Execution.type == ExecutionType.MaintenanceProcedure &&
                                step.FaultGroup != null &&
                                step.FaultGroup.RepairItemGroup != null)
                            {
                                AddRepairItemGroup(step.FaultGroup.RepairItemGroup);
                            }
                        }
                    }
                }
                return;
            }
            #endregion
            #region "List of Design Items"
            // Lists of items are expanded one by one here. GetSelectedObjectType maps the same
            // lists to None.
            if (selectedObject is SortedIIDList<Item>)
            {
                foreach (Item item in (SortedIIDList<Item>)selectedObject)
                {
                    AddItem(item, design);
                }
                return;
            }
            #endregion
            #region "Design Item"
            if (selectedObject is IItemObject)
            {
                if (selectedObject is Item)
                {
                    AddItem((Item)selectedObject, design);
                    return;
                }
                if (selectedObject is ItemObject)
                {
                    AddItemObject((ItemObject)selectedObject, design);
                    return;
                }

                return;
            }

            // Aspect references are recognised but add nothing.
            if (selectedObject is AspectReference)
            {
                return;
            }

            if (selectedObject is Function)
            {
                AddFunction((Function)selectedObject);
                return;
            }

            if (selectedObject is FailureMode)
            {
                AddFailureMode((FailureMode)selectedObject);
                return;
            }
            #endregion
            #region "Design Item Aspects"
            // Aspect collections, aspects and item references are recognised and add nothing, so
            // they stop the dispatch early.
            if (
                    selectedObject is ItemAspectCollection
             || selectedObject is ItemAspect
             || selectedObject is ItemReference
                )
            {
                return;
            }
            #endregion
            #region "View Category(s)"
            // Every category in the list is added. Each category in turn adds its view details and
            // their overlay references.
            if (selectedObject is ViewCategoryList)
            {
                foreach (ViewCategory category in Enumerate<ViewCategory>(((ViewCategoryList)selectedObject).GetCategoryEnumerator()))
                {
                    AddViewCategory(category);
                }
                return;
            }

            if (selectedObject is ViewCategory)
            {
                AddViewCategory((ViewCategory)selectedObject);
                return;
            }
            #endregion
            #region "View Details"
            // View details are added with their overlay reference, if they have one.
            if (selectedObject is ViewDetails)
            {
                AddViewDetails((ViewDetails)selectedObject);
                return;
            }
            #endregion
            #region "Overlay Reference"
            if (selectedObject is OverlayReference)
            {
                AddOverlayReference((OverlayReference)selectedObject);
                return;
            }
            #endregion
            #region "Messages"
            if (selectedObject is MessagesCollection)
            {
                foreach (Message message in Enumerate<Message>(((MessagesCollection)selectedObject).GetMessages()))
                {
                    AddMessage(message);
                }
                return;
            }

            // A message set adds every message of the diagnostic whose MessageSetID equals the
            // set's ID. Example: set 3 adds only the messages tagged with set 3.
            if (selectedObject is MessageSet)
            {
                int set_ID = ((MessageSet)selectedObject).ID;

                foreach (Message message in Enumerate<Message>(diagnostic.PopupMessages.GetMessages()))
                {
                    if (message.MessageSetID == set_ID)
                    {
                        AddMessage(message);
                    }
                }
                return;
            }


            if (selectedObject is Message)
            {
                AddMessage((Message)selectedObject);
                return;
            }
            #endregion
            #region "Tests"
            // Strategies and procedures are recognised here too and contribute nothing.
            if ((selectedObject is DiagnosticStrategy) || (selectedObject is DiagnosticProcedure))
            {
                return;
            }

            // Each test's details are added, together with the test group found by the test's
            // TestGroup_ID. Details without a Test, or whose group ID is not found, add no group.
            if (selectedObject is TestDetailsCollection)
            {
                foreach (TestDetails td in (TestDetailsCollection)selectedObject)
                {
                    AddTestDetails(td);

                    //find corresponding Test Group
                    if (design != null)
                    {
                        if (td.Test != null)
                        {
                            Test test = td.Test;
                            TestGroup group = design.TestGroups.FindByID(test.TestGroup_ID);

                            if (group != null)
                            {
                                AddTestGroup(group);
                            }
                        }
                    }
                }
                return;
            }

            if (selectedObject is TestGroup)
            {
                AddTestGroup((TestGroup)selectedObject);
                return;
            }

            if (selectedObject is TestDetails)
            {
                AddTestDetails((TestDetails)selectedObject);
                return;
            }
            #endregion
            #region "Fault Groups"
            // Each fault group in the collection is added to RootFailureFaultGroups.
            if (selectedObject is FaultGroupCollection)
            {
                foreach (FaultGroup faultGroup in Enumerate<FaultGroup>(((FaultGroupCollection)selectedObject).GetFaultGroupEnumerator()))
                {
                    AddFaultGroup(faultGroup);
                }
                return;
            }

            // A repair item group also brings in all of its fault groups.
            if (selectedObject is FaultGroupRepairItemHashList)
            {
                AddRepairItemGroup((FaultGroupRepairItemHashList)selectedObject);
                return;
            }

            if (selectedObject is FaultGroup)
            {
                AddFaultGroup((FaultGroup)selectedObject);
                return;
            }

            // Fault group locations are recognised and add nothing.
            if (selectedObject is FaultGroupLocation)
            {
                return;
            }
            #endregion
            #region "Document References"
            // Document references set only a grid flag, because AddDocumentReference stores
            // nothing.
            if (selectedObject is DocumentReferenceCollection)
            {
                foreach (DocumentReference reference in Enumerate<DocumentReference>(((DocumentReferenceCollection)selectedObject).GetReferenceEnumerator()))
                {
                    AddDocumentReference(reference);
                }
                return;
            }

            if (selectedObject is DocumentReference)
            {
                AddDocumentReference((DocumentReference)selectedObject);
                return;
            }
            #endregion
            #region "Test Results"
            // A test results configuration adds every test results reference it holds.
            if (selectedObject is TestResultsConfiguration)
            {
                foreach (TestResultsReference reference in Enumerate<TestResultsReference>(((TestResultsConfiguration)selectedObject).TestResultsReferences.GetResultsReferenceEnumerator()))
                {
                    AddTestResultsReference(reference);
                }
                return;
            }

            if (selectedObject is TestResultsReference)
            {
                AddTestResultsReference((TestResultsReference)selectedObject);
                return;
            }
            #endregion
            #region "Info Design"
            // Info designs, like document references, only set their grid flag.
            if (selectedObject is InfoDesignCollection)
            {
                foreach (InfoDesign infodesign in Enumerate<InfoDesign>(((InfoDesignCollection)selectedObject).GetDesignEnumerator()))
                {
                    AddInfoDesign(infodesign);
                }
                return;
            }

            if (selectedObject is InfoDesign)
            {
                AddInfoDesign((InfoDesign)selectedObject);
                return;
            }
            #endregion
            #region "Project Reports"
            if (selectedObject is ReportConfigurationCollection)
            {
                foreach (IReportConfiguration reportConfiguration in Enumerate<IReportConfiguration>(((ReportConfigurationCollection)selectedObject).GetConfigurationEnumerator()))
                {
                    AddIReportConfiguration(reportConfiguration);
                }
                return;
            }

            if (selectedObject is IReportConfiguration)
            {
                AddIReportConfiguration((IReportConfiguration)selectedObject);
                return;
            }

            // This converter type is recognised but adds nothing, as are the DASH converter and
            // the spreadsheet options below.
            if (selectedObject is ATEasyCDNConverter) { return; }

            // Dependency matrix converters only set HasDependencyMatrixConverters, because no list
            // holds them.
            if (selectedObject is DependencyMatrixConverter)
            {
                AddDependencyMatrixConverter((DependencyMatrixConverter)selectedObject);
                return;
            }

            if (selectedObject is DASHConverter) { return; }

            if (selectedObject is RALNERELDiagnosticSpreadsheetOptions) { return; }

            // A layout list is enumerated directly and each panel layout is added.
            if (selectedObject is LayoutList)
            {
                foreach (ViewPanelLayout viewPanelLayout in (LayoutList)selectedObject)
                {
                    AddViewPanelLayout(viewPanelLayout);
                }
                return;
            }

            if (selectedObject is ViewPanelLayout)
            {
                AddViewPanelLayout((ViewPanelLayout)selectedObject);
                return;
            }
            #endregion
            #region "file only selections"
            // File and folder selections go to their own collections. They feed IsFilesOnly and
            // HasObjectsOrTypes but set no grid flag.
            if (selectedObject is FileObject)
            {
                FileObject fileObject = (FileObject)selectedObject;
                AddFileObject(fileObject);
                return;
            }

            if (selectedObject is FolderObject)
            {
                FolderObject folderObject = (FolderObject)selectedObject;
                AddFolderObject(folderObject);
            }
            #endregion
        }
        #endregion
    #region "Selected Object Collections"
        /// <summary>
        /// This adds to FileObjects without touching GridContextTypes.
        /// </summary>
        private void AddFileObject(FileObject fileObject)
        {
            FileObjects.Add(fileObject);
        }

        /// <summary>
        /// This adds to FolderObjects without touching GridContextTypes.
        /// </summary>
        private void AddFolderObject(FolderObject folderObject)
        {
            FolderObjects.Add(folderObject);
        }

        /// <summary>
        /// Adds an item and cascades through its ports, functions, failure modes and child item
        /// objects. Those in turn add more ports, functions by ID, and port parents.
        /// </summary>
        private void AddItem(Item item, ProjectData design)
        {
            bool itemAdded = Objects.InsertSorted(item);

            // Only component items set HasObjects directly. Other items can still set it
            // indirectly, through a port that has a parent object.
            if (item.DesignItemType == ItemType.Comp)
            {
                GridContextTypes.HasObjects = true;
            }

            foreach (Port port in item.Ports)
            {
                AddPort(port, design);
            }

            foreach (Function function in item.Functions)
            {
                AddFunction(function);
            }

            foreach (FailureMode mode in item.FailureModes)
            {
                AddFailureMode(mode);
            }

            // Each child item object is added with its own ports and with functions and failure
            // modes resolved by ID from the design.
            if (item.Objects.Count > 0)
            {
                foreach (ItemObject itemObject in item.Objects)
                {
                    AddItemObject(itemObject, design);
                }
            }
        }

        /// <summary>
        /// Adds the I/O object to the shared Objects list and then adds its ports.
        /// </summary>
        private void AddIoObject(IoObject ioObject, ProjectData design)
        {
            Objects.InsertSorted(ioObject);
            // I/O devices set HasIoObjects, and every other I/O object type sets HasObjects
            // instead.
            if (ioObject.DesignObjectType == IoType.IoDevice)
            {
                GridContextTypes.HasIoObjects = true;
            }
            else
            {
                GridContextTypes.HasObjects = true;
            }

            foreach (Port port in ioObject.Ports)
            {
                AddPort(port, design);
            }
        }

        /// <summary>
        /// Messages are inserted in sorted order, and every call sets HasMessages.
        /// </summary>
        private void AddMessage(Message message)
        {
            Messages.InsertSorted(message);
            GridContextTypes.HasMessages = true;
        }

        /// <summary>
        /// Adds an item object and its ports. Its functions and failure modes are stored only as
        /// IDs, so they are looked up in the design.
        /// </summary>
        private void AddItemObject(ItemObject itemObject, ProjectData design)
        {
            bool objectAdded = Objects.InsertSorted(itemObject);

            // Only Part objects set HasObjects here.
            if (itemObject.ObjectType == ObjectType.Part)
            {
                GridContextTypes.HasObjects = true;
            }

            foreach (Port port in itemObject.Ports)
            {
                AddPort(port, design);
            }

            // Without a design the ID lookups are skipped, and only the object and its ports are
            // added.
            if (design != null)
            {
                foreach (int ID in itemObject.FunctionIDs)
                {
                    // IDs that FindByID cannot resolve are skipped. Example: function IDs 5 and 9,
                    // where only 5 exists, add one function.
                    Function function = design.Functions.FindByID(ID);
                    if (function != null)
                    {
                        AddFunction(function);
                    }
                }

                foreach (int ID in itemObject.FailureModeIDs)
                {
                    FailureMode failureMode = design.FailureModes.FindByID(ID);

                    if (failureMode != null)
                    {
                        AddFailureMode(failureMode);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an annotation object to Objects and always sets HasObjects.
        /// </summary>
        private void AddAnnoObject(AnnoObject annoObject)
        {
            Objects.InsertSorted(annoObject);
            GridContextTypes.HasObjects = true;
        }

        private void AddFunction(Function function)
        {
            Functions.InsertSorted(function);
            GridContextTypes.HasFunctions = true;
        }

        private void AddFailureMode(FailureMode failureMode)
        {
            FailureModes.InsertSorted(failureMode);
            GridContextTypes.HasFailureModes = true;
        }

        /// <summary>
        /// HasPorts is set for every call, whatever AddSorted returns.
        /// </summary>
        private void AddPort(Port port, ProjectData design)
        {
            bool portAdded = Ports.AddSorted(port);

            GridContextTypes.HasPorts = true;

            // Each of the port's function IDs is resolved in the design, and unresolved IDs are
            // ignored.
            if (design != null)
            {
                foreach (int ID in port.FunctionIDs)
                {
                    Function function = design.Functions.FindByID(ID);

                    if (function != null)
                    {
                        AddFunction(function);
                    }
                }
            }

            // A port's parent object is inserted into Objects and HasObjects is set. Selecting
            // only a port therefore also lists the object that owns it.
            if (port.ParentObject != null)
            {
                Objects.InsertSorted(port.ParentObject);
                GridContextTypes.HasObjects = true;
            }
        }

        /// <summary>
        /// Nets are added with AddUnique, and every call sets HasNets.
        /// </summary>
        private void AddNet(Net net)
        {
            Nets.AddUnique(net);
            GridContextTypes.HasNets = true;
        }

        /// <summary>
        /// Public, so callers can add a group outside Fill. Calling it after Fill does not trigger
        /// the test pass that Fill runs.
        /// </summary>
        public void AddTestGroup(TestGroup testGroup)
        {
            TestGroups.InsertSorted(testGroup);
            GridContextTypes.HasTestGroups = true;
        }

        /// <summary>
        /// Public, and used both for selected details and for the tests of selected groups in the
        /// workbench path.
        /// </summary>
        public void AddTestDetails(TestDetails details)
        {
            TestDetails.InsertSorted(details);
            GridContextTypes.HasTestDetails = true;
        }

        /// <summary>
        /// Public, and the only route into Tests in this class.
        /// </summary>
        public void AddTest(Test test)
        {
            Tests.AddSorted(test);
            GridContextTypes.HasTests = true;
        }

        /// <summary>
        /// Public. It adds with AddSorted and always sets the maintenance procedure flag.
        /// </summary>
        public void AddMaintenanceProcedure(MaintenanceProcedure procedure)
        {
            MaintenanceProcedures.AddSorted(procedure);
            GridContextTypes.HasMaintenanceProcedures = true;
        }

        /// <summary>
        /// The category flag is set only when InsertSorted returns true.
        /// </summary>
        public void AddViewCategory(ViewCategory category)
        {
            bool itemAdded = ViewCategories.InsertSorted(category);

            if (itemAdded)
            {
                GridContextTypes.HasViewCategories = true;
            }

            // The category's view details are added whether or not the category itself was
            // inserted.
            foreach (ViewDetails details in Enumerate<ViewDetails>(category.GetDetailsEnumerator()))
            {
                AddViewDetails(details);
            }
        }

        /// <summary>
        /// HasViewDetails is set on every call. The details' overlay reference, if present, is
        /// added as well.
        /// </summary>
        public void AddViewDetails(ViewDetails details)
        {
            bool detailsAdded = ViewDetails.InsertSorted(details);
            GridContextTypes.HasViewDetails = true;

            if (details.OverlayReference != null)
            {
                AddOverlayReference(details.OverlayReference);
            }
        }

        /// <summary>
        /// Overlay references come from direct selection or from view details, and every call sets
        /// the flag.
        /// </summary>
        public void AddOverlayReference(OverlayReference reference)
        {
            OverlayReferences.InsertSorted(reference);
            GridContextTypes.HasOverlayReferences = true;
        }

        /// <summary>
        /// The flag is set only when InsertSorted returns true.
        /// </summary>
        public void AddRepairItemGroup(FaultGroupRepairItemHashList repairItemGroup)
        {
            bool added = RepairItemFaultGroups.InsertSorted(repairItemGroup);

            if (added)
            {
                GridContextTypes.HasRepairItemFaultGroups = true;
            }

            // Every fault group of the repair item group is added whatever the insert result was,
            // so RootFailureFaultGroups grows even for a repeated group.
            foreach (FaultGroup faultGroup in Enumerate<FaultGroup>(repairItemGroup.FaultGroups.GetFaultGroupEnumerator()))
            {
                AddFaultGroup(faultGroup);
            }
        }

        /// <summary>
        /// Fault groups are added with AddUnique, and every call sets HasRootFailureFaultGroups.
        /// </summary>
        public void AddFaultGroup(FaultGroup faultGroup)
        {
            RootFailureFaultGroups.AddUnique(faultGroup);
            GridContextTypes.HasRootFailureFaultGroups = true;
        }

        /// <summary>
        /// Only the flag is recorded, and the reference object itself is not kept anywhere in this
        /// class.
        /// </summary>
        private void AddDocumentReference(DocumentReference reference)
        {
            GridContextTypes.HasDocumentReferences = true;
        }

        /// <summary>
        /// Test results references are inserted sorted, and every call sets the flag.
        /// </summary>
        private void AddTestResultsReference(TestResultsReference reference)
        {
            TestResultsReferences.InsertSorted(reference);
            GridContextTypes.HasTestResultReferences = true;
        }

        /// <summary>
        /// Only the flag is recorded; the info design object itself is not stored.
        /// </summary>
        private void AddInfoDesign(InfoDesign infoDesign)
        {
            GridContextTypes.HasInfoDesigns = true;
        }

        /// <summary>
        /// Report configurations are inserted sorted and set HasReportConfigurations.
        /// </summary>
        private void AddIReportConfiguration(IReportConfiguration configuration)
        {
            ReportConfigurations.InsertSorted(configuration);
            GridContextTypes.HasReportConfigurations = true;
        }

        /// <summary>
        /// Only the flag is recorded, and the converter itself is not stored.
        /// </summary>
        private void AddDependencyMatrixConverter(DependencyMatrixConverter converter)
        {
            GridContextTypes.HasDependencyMatrixConverters = true;
        }

        /// <summary>
        /// Panel layouts are inserted sorted, and every call sets HasViewPanelLayouts.
        /// </summary>
        private void AddViewPanelLayout(ViewPanelLayout layout)
        {
            ViewPanelLayouts.InsertSorted(layout);
            GridContextTypes.HasViewPanelLayouts = true;
        }
        #endregion
    #region "Enumeration Helpers"
        /// <summary>
        /// Walks an enumerator and disposes it when done.
        /// </summary>
        private static IEnumerable<T> Enumerate<T>(IEnumerator enumerator)
        {
            // This is an iterator, so nothing runs until the result is enumerated. The finally
            // block runs when the loop completes and also when a foreach leaves early through
            // break or an exception, because disposing the iterator runs it.
            try
            {
                while (enumerator.MoveNext())
                {
                    // Each element is cast to T. An element of another type throws
                    // InvalidCastException, and the finally block still disposes the enumerator.
                    yield return (T)enumerator.Current;
                }
            }
            finally
            {
                (enumerator as IDisposable)?.Dispose();
            }
        }
        #endregion
        #endregion
    }
}
