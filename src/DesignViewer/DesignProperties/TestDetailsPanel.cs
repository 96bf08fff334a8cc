/*
 * Shows a list of tests as a tree grouped by test group and, for the test picked in that tree,
 * fills a details label, a description box, an attribute grid and a second tree of that test's
 * coverages. The Controller setter caches the session and design. The Tests setter then rebuilds
 * the test tree, using GetTestGroupNodes to create nested group folders on demand. Picking a node
 * runs testTree1_SelectedNodeChanged, which pushes the test to the session and to SelectedTest,
 * whose setter rebuilds the coverage tree through FindOrAddItemNode. Both trees pick their
 * pictures by index into SVG lists loaded in the constructor, and the expand handlers swap closed
 * and open folder pictures by those same indexes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Telerik.WinControls.UI;
using EVRALIX.Project.Design;
using EVRALIX.Project;
using EVRALIX.Project.Types;
using System.Linq;
using EVRALIX.Project.Tests;
using Telerik.WinControls.Primitives;
using EVRALIX.Collections;
using EVRALIX.Workbench.Session;
using DesignViewer.Properties;
using Telerik.WinControls;

namespace DesignViewer.DesignProperties
{
    public partial class TestDetailsPanel : UserControl
    {
        /// <summary>
        /// Backing field for Controller. Session and Design are copied from it only when the
        /// property is assigned, so the cached fields do not follow later changes inside the
        /// controller.
        /// </summary>
        private DesignViewerController controller;
        /// <summary>
        /// Gets or sets the controller object for the currently selected test.
        /// </summary>
        public DesignViewerController Controller
        {
            get
            {
                return controller;
            }
            set
            {
                // Reassigning the same controller returns at once, so it does not refresh the
                // cached session and design.
                if (controller == value)
                {
                    return;
                }
                controller = value;
                if (value != null)
                {
                    // The rest of the panel reads these cached fields rather than the controller.
                    // Tests should therefore be set after Controller, because the Tests setter
                    // adds nodes only when design is set.
                    this.session = controller.Session;
                    this.design = controller.Design;
                }
                else
                {
                    // With no controller the panel drops both references, and the next Tests
                    // assignment leaves the tree empty.
                    this.session = null;
                    this.design = null;
                }
            }
        }

        /// <summary>
        /// Receives the test picked in the tree when a controller supplied it; may be null.
        /// </summary>
        private WorkbenchSession session;
        /// <summary>
        /// Design whose TestGroups resolve the group folders; a null value makes the Tests setter
        /// leave the tree empty.
        /// </summary>
        private ProjectData design;

        /// <summary>
        /// Read-only view of the design cached from Controller; it changes only through the
        /// Controller setter.
        /// </summary>
        public ProjectData Design
        {
            get
            {
                return this.design;
            }
        }

        /// <summary>
        /// The panel's own copy of the last assigned tests. It is never null, because the setter
        /// clears and refills it rather than replacing it.
        /// </summary>
        private List<Test> _tests = new List<Test>();
        /// <summary>
        /// Records the test whose details were last written to the label, description and grid.
        /// </summary>
        private Test LastSelectedTest = null;
        /// <summary>
        /// Hidden from designer code generation, so the list is filled only at run time.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public List<Test> Tests
        {
            get
            {
                return _tests;
            }
            set
            {
                // The contents are copied into the panel's own list, so later changes to the
                // caller's list do not reach the tree. A null value leaves the list empty.
                this._tests.Clear();
                if (value != null)
                {
                    this._tests.AddRange(value);
                }

                // BeginUpdate and EndUpdate bracket the whole rebuild so the tree lays out once
                // instead of after each added node.
                this.TreeView_Tests.BeginUpdate();
                // Map from test group ID to its folder node, local to this rebuild, so each group
                // ID gets one folder and every test of that group lands under it.
                SortedList<int, RadTreeNode> testGroups = new SortedList<int, RadTreeNode>();
                this.TreeView_Tests.Nodes.Clear();
                if (design != null)
                {

                    int numTests = this._tests.Count;

                    for (int i = 0; i < numTests; ++i)
                    {
                        Test test = this._tests[i];
                        // Returns the child collection of the test's group folder, creating the
                        // folder and its ancestors on first use. It returns the root collection
                        // when the group cannot be resolved.
                        RadTreeNodeCollection container = GetTestGroupNodes(testGroups, test.TestGroup_ID);
                        var testNode = new RadTreeNode(test.Name);
                        testNode.Tag=test;
                        // Default picture for a test. It stays when the test has no procedure, or
                        // when its type is TemplateBased or not listed in the switch.
                        var idx = (int)TreeIcons.Test;
                        if(test.Procedure!=null)
                        {
                            switch(test.Procedure.TreeTestType)
                            {
                                case TestType.TemplateBased:
                                default:
                                    break;

                                case TestType.Operational:
                                    idx=(int)TreeIcons.OperationalTest;
                                    break;

                                case TestType.UserInitiated:
                                    idx=(int)TreeIcons.UserInitatedTest;
                                    break;

                                case TestType.Probe:
                                    idx=(int)TreeIcons.ProbeTest;
                                    break;

                                case TestType.Signature:
                                    idx=(int)TreeIcons.SignatureTest;
                                    break;

                                case TestType.BIT:
                                    idx=(int)TreeIcons.BITTest;
                                    break;

                                case TestType.Inspection:
                                    idx=(int)TreeIcons.InspectionTest;
                                    break;

                                case TestType.Effect:
                                    idx=(int)TreeIcons.EffectTest;
                                    break;

                                case TestType.Hierarchical:
                                    idx=(int)TreeIcons.HierarchicalTest;
                                    break;

                                case TestType.Group:
                                    idx=(int)TreeIcons.GroupTest;
                                    break;
                            }
                        }

                        testNode.ImageIndex=idx;
                        // The picture comes from svgImages at the same index as ImageIndex, so
                        // svgImages must stay in TreeIcons order for the bitmap and SVG pictures
                        // to agree.
                        testNode.Image = this.svgImages[testNode.ImageIndex];
                        container.Add(testNode);
                    }
                }

                // Clearing the details also sets SelectedTest to null, which empties the coverage
                // tree now that the old selection's node is gone.
                ClearTestDetails();
                this.TreeView_Tests.EndUpdate();
            }
        }

        /// <summary>
        /// Picture indexes shared by nodeImages and svgImages. The constructor loads both lists in
        /// exactly this order, so a new member needs a matching image at the same position in both.
        /// Each folder kind is a closed and open pair that the expand handler toggles between.
        /// </summary>
        public enum TreeIcons
        {
            FolderClosed,
            FolderOpen,
            Test,
            OperationalTest,
            UserInitatedTest,
            ProbeTest,
            SignatureTest,
            BITTest,
            InspectionTest,
            EffectTest,
            HierarchicalTest,
            GroupTest,
            FaultGroup,
            EmptyFolder,
            DetectionFolderClosed,
            DetectionFolderOpen,
            IsolationFolderClosed,
            IsolationFolderOpen,
            DetAndIsoFolderClosed,
            DetAndIsoFolderOpen,
            ProgFolderClosed,
            ProgFolderOpen,
            TempFolderClosed,
            TempFolderOpen,
            ExInFolderClosed,
            ExInFolderOpen,
            NDFolderClosed,
            NDFolderOpen
        }

        /// <summary>
        /// ShouldSerializeTests follows the component-model naming convention; returning true
        /// reports the property as changed from its default to serializers and the property grid.
        /// </summary>
        public bool ShouldSerializeTests()
        {
            return true;
        }

        /// <summary>
        /// Test whose coverages are shown; the setter compares it by reference.
        /// </summary>
        private Test selectedTest = null;

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Test SelectedTest
        {
            get
            {
                return this.selectedTest;
            }
            set
            {
                // Setting the same test again skips the rebuild, so a repeated selection does not
                // redraw the coverage tree.
                if (this.selectedTest == value)
                {
                    return;
                }
                // The field is updated before the rebuild, so anything reading SelectedTest during
                // the rebuild already sees the new test.
                this.selectedTest = value;
                this.testCoverageTree1.BeginUpdate();
                //Building the Coverage Tree on the second tab.

                // First, resolve the coverages associated with this test
                // Then build the tree starting with the coverage, with the
                // failure modes and functions under their items.
                this.testCoverageTree1.Nodes.Clear();
                // If there is no selected test, leave the tree empty and return.
                if (this.selectedTest == null)
                {
                    // EndUpdate is still called on this early exit so that the BeginUpdate above
                    // stays balanced.
                    this.testCoverageTree1.EndUpdate();
                    return;
                }


                // Otherwise add the correct number of tree nodes starting with the top level
                // and adding the subnodes as needed.
                var numCoverage = this.selectedTest.Coverages.Count;
                // Coverages are walked from last to first, so root nodes are appended in the
                // reverse of the Coverages order.
                for (var i = numCoverage - 1; i >= 0; --i)
                {
                    var coverage = this.selectedTest.Coverages[i];

                    // Each coverage becomes a root node tagged with the coverage and drawn as a
                    // closed folder (index 0). The coverage expand handler swaps it to index 1 and
                    // back.
                    var itemNode = new RadTreeNode(coverage.ToString());
                    itemNode.Tag = coverage;
                    itemNode.ImageIndex = (int)TreeIcons.FolderClosed;
                    itemNode.Image = this.covImages[(int)TreeIcons.FolderClosed];

                    // For the sub-nodes, start by adding the FailureModes
                    var fnoutIDs = coverage.TestFailureMode_IDs;

                    // Failure modes are looked up by ID in the test's parent design. Each one is
                    // hung under the node chain of the item that owns it.
                    var fnoutsNum = fnoutIDs.Count;
                    for (var j = 0; j < fnoutsNum; ++j)
                    {
                        // First, add the needed FailureMode
                        var fnout = this.selectedTest.ParentDesign.FailureModes[fnoutIDs[j]];
                        // The owning item must not be null, because FindOrAddItemNode reads its
                        // parent at once.
                        var container = fnout.ParentItemObject;

                        // Builds or reuses the nodes for the owning item and all its ancestors
                        // under this coverage node, so the failure modes and functions of one item
                        // share a single item node.
                        var containerNode = FindOrAddItemNode(itemNode, container);
                        var fnoutNode = new RadTreeNode(fnout.ToString());
                        fnoutNode.Tag = fnout;
                        // Index 3 is the failure-mode picture in both covrImages and covImages.
                        fnoutNode.ImageIndex = 3;
                        fnoutNode.BackColor = System.Drawing.Color.White;
                        fnoutNode.Image = this.covImages[3];
                        containerNode.Nodes.Add(fnoutNode);
                    }

                    // For the sub-nodes add the Functions
                    var functIDs = coverage.TestFunction_IDs;

                    // Functions take the same path as failure modes, after them, and may reuse
                    // item nodes the failure modes created.
                    var functsNum = functIDs.Count;
                    for (var j = 0; j < functsNum; ++j)
                    {
                        // First, add the needed Function
                        var func = this.selectedTest.ParentDesign.Functions[functIDs[j]];
                        var container = func.ParentItemObject;

                        var containerNode = FindOrAddItemNode(itemNode, container);
                        var funcNode = new RadTreeNode(func.ToString());
                        funcNode.Tag = func;
                        // Index 4 is the function picture in both coverage image lists.
                        funcNode.ImageIndex = 4;
                        funcNode.BackColor = System.Drawing.Color.White;
                        funcNode.Image = this.covImages[4];
                        containerNode.Nodes.Add(funcNode);
                    }

                    // The itemNode is the root of the tree for this test. 
                    this.testCoverageTree1.Nodes.Add(itemNode);
                    // Each root is expanded first and then collapsed again when its CoverageType
                    // is Pass, so only non-Pass coverages are left open.
                    itemNode.Expand();
                    if (coverage.CoverageType == CoverageType.Pass)
                    {
                        itemNode.Collapse();

                        continue;
                    }

                }
                this.testCoverageTree1.EndUpdate();
                // Refresh repaints the whole panel once the coverage tree is complete.
                this.Refresh();

            }
        }

        /// <summary>
        /// Same convention as ShouldSerializeTests: the selected test is always reported as changed
        /// from its default.
        /// </summary>
        public bool ShouldSerializeSelectedTest()
        {
            return true;
        }

        /// <summary>
        /// SVG pictures for the test tree, loaded in the constructor in TreeIcons order and indexed
        /// by a node's ImageIndex.
        /// </summary>
        private List<RadSvgImage> svgImages = new List<RadSvgImage>();
        /// <summary>
        /// Finds or makes a tree node in a multi-node view for an item.
        /// The node is added to the tree if it doesn't already exist.
        /// </summary>
        /// <param name="Container">The parent (upper level) node container.</param>
        /// <param name="item">The item to find or add to the tree.</param>
        /// <returns>The tree node of the item.</returns>
        private RadTreeNode FindOrAddItemNode(RadTreeNode Container, IItemObject item)
        {
            // Build from top down
            if (item.ParentItemObject != null)
            {
                // Recursing before the search places the root-most ancestor first, so the chain is
                // built from the coverage node downward. For example, a failure mode on item C
                // under B under A reaches A first: A is found or added under the coverage node,
                // then B under A, then C under B, and C is returned.
                Container = FindOrAddItemNode(Container, item.ParentItemObject);
            }

            // Look for this item in the container
            for (int loop = Container.Nodes.Count - 1; loop >= 0; --loop)
            {
                // Children are scanned from the last one back. A match needs the node's Tag to be
                // an Item equal to the requested item.
                RadTreeNode treenode = Container.Nodes[loop];

                if (treenode.Tag is Item)
                {
                    if ((Item)treenode.Tag == item)
                    {
                        return Container.Nodes[loop];
                    }
                }
            }

            // if it isn't there, add it
            var container = new RadTreeNode(item.ToString());
            container.Tag = item;
            // A missing item gets a new node with picture index 2, the item picture, appended to
            // the container resolved above. Later calls for the same item find this node.
            container.ImageIndex = 2;
            container.Image = this.covImages[2];
            Container.Nodes.Add(container);
            return container;
        }


        /// <summary>
        /// Finds or makes a tree node for a test group in a multi-node view for an item.
        /// </summary>
        /// <param name="testGroupNodes">The list of currently envisioned test group nodes.</param>
        /// <param name="groupID">The test group ID.</param>
        /// <returns>The node collection that holds the tests of the group.</returns>
        private RadTreeNodeCollection GetTestGroupNodes(SortedList<int, RadTreeNode> testGroupNodes, int groupID)
        {
            // Groups already built during this rebuild are returned from the cache, which keeps
            // one folder per group ID. For example, a test in group 5 whose parent is group 2
            // first builds folder 2 through the recursion, then folder 5 under it. A second test
            // in group 5 returns straight from here.
            if (testGroupNodes.ContainsKey(groupID))
            {
                return testGroupNodes[groupID].Nodes;
            }

            // if it doesn't exist, build in from this point
            TestGroup testGroup = null;
            if (design != null)
            {
                // Groups are read from the design cached by the Controller setter.
                testGroup = design.TestGroups[groupID];
            }

            // if it isn't there, put it in at the root
            if (testGroup == null)
            {
                // A group that resolves to null, including every group when design is null, gives
                // the root collection and is not cached, so its tests sit at the top level.
                return TreeView_Tests.Nodes;
            }

            RadTreeNodeCollection container = null;
            // Group 0 is never nested under a parent. Any other group first resolves its Parent_ID
            // folder, recursing upward until it reaches a cached group, an unresolvable one or
            // group 0.
            if (testGroup.ID != 0)
            {
                container = GetTestGroupNodes(testGroupNodes, testGroup.Parent_ID);
            }
            // The recursion always returns a collection, so container is null only for group 0,
            // which then goes at the root.
            if (container == null)
            {
                container = TreeView_Tests.Nodes;
            }

            RadTreeNode treenode = new RadTreeNode(testGroup.Name);
            treenode.Tag = testGroup;
            // Usage picks the closed variant of the folder picture; Other and unlisted usages use
            // the plain closed folder.
            switch (testGroup.Usage)
            {
                default:
                    treenode.ImageIndex = (int)TreeIcons.FolderClosed;
                    break;
                case TestGroupUsage.FaultDetectionAndIsolation:
                    treenode.ImageIndex = (int)TreeIcons.DetAndIsoFolderClosed;
                    break;
                case TestGroupUsage.FaultDetectionOnly:
                    treenode.ImageIndex = (int)TreeIcons.DetectionFolderClosed;
                    break;
                case TestGroupUsage.FaultIsolationOnly:
                    treenode.ImageIndex = (int)TreeIcons.IsolationFolderClosed;
                    break;
                case TestGroupUsage.PrognosticsOnly:
                    treenode.ImageIndex = (int)TreeIcons.ProgFolderClosed;
                    break;
                case TestGroupUsage.TemplateBasedFaultDetection:
                    treenode.ImageIndex = (int)TreeIcons.TempFolderClosed;
                    break;
                case TestGroupUsage.ExplicitInferences:
                    treenode.ImageIndex = (int)TreeIcons.ExInFolderClosed;
                    break;
                case TestGroupUsage.Other:
                    treenode.ImageIndex = (int)TreeIcons.FolderClosed;
                    break;
            }

            // The node is cached under the group's own ID before any tests are added, so later
            // tests and child groups of this group reuse it.
            testGroupNodes[testGroup.ID] = treenode;
            container.Add(treenode);
            // The SVG is taken by the same index so it matches ImageIndex; the expand handler
            // later swaps both together.
            treenode.Image = this.svgImages[treenode.ImageIndex];
            return treenode.Nodes;
        }



        /// <summary>
        /// Sorts test tree node objects in a TreeView. Tests are loaded into a test group node.
        /// </summary>
        private class TreeSorter : TreeNodeComparer
        {
            public TreeSorter(RadTreeViewElement treeView)
                : base(treeView)
            {
            }

            /// <summary>
            /// OVERRIDE this function to provide custom sorting of Tests and TestGroups
            /// </summary>
            /// <param name="x">node to compare to "y"</param>
            /// <param name="y">node to compare to "x"</param>
            /// <returns>the name comparison of two tests or two test groups, otherwise 0</returns>
            public override int Compare(RadTreeNode x, RadTreeNode y)
            {
                // Root-level nodes always compare equal, so this comparer never reorders them.
                // Below the root, two groups or two tests are ordered by a culture-sensitive name
                // comparison, so in an English culture "alpha" sorts before "Beta". Any mixed
                // pair, such as a group against a test, compares as 0.
                if (x.Level == 0)
                {
                    return 0;
                }
                // TestGroups on top.
                var theTestGroup = x.Tag as TestGroup;
                if (theTestGroup != null)
                {
                    if (theTestGroup != null)
                    {
                        var theTestNode2 = y.Tag as TestGroup;
                        if (theTestNode2 != null)
                            return String.Compare(theTestGroup.Name, theTestNode2.Name);
                    }
                }

                // and then sorting Tests by name

                if (x.Tag is Test)
                {
                    var theTest1 = x.Tag as Test;
                    var theTest2 = y.Tag as Test;
                    if (theTest1 != null && theTest2 != null)
                        return String.Compare(theTest1.Name, theTest2.Name);
                }
                return 0;
            }
        }


        public TestDetailsPanel()
        {
            // InitializeComponent must run first because it creates the trees and controls
            // configured below.
            InitializeComponent();
            // The sorter is installed before Sorting is turned on, so ascending sorts use
            // TreeSorter's name rules.
            TreeView_Tests.TreeViewElement.Sorter = new TreeSorter(TreeView_Tests.TreeViewElement);
            TreeView_Tests.Sorting = SortOrder.Ascending;
            // Used for the tree nodes.
            nodeImages = new System.Windows.Forms.ImageList();
            // nodeImages holds 28 bitmaps in TreeIcons order, with the folder kinds reusing the
            // plain closed and open folder bitmaps. It becomes the test tree's ImageList.
            nodeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            nodeImages.ImageSize = new System.Drawing.Size(16, 16);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.FolderOpen);
            nodeImages.Images.Add(Properties.Resources.Test);
            nodeImages.Images.Add(Properties.Resources.OpTest);
            nodeImages.Images.Add(Properties.Resources.UserInitTest);
            nodeImages.Images.Add(Properties.Resources.ProbeTest);
            nodeImages.Images.Add(Properties.Resources.SigTest);
            nodeImages.Images.Add(Properties.Resources.BITTest);
            nodeImages.Images.Add(Properties.Resources.InspectTest);
            nodeImages.Images.Add(Properties.Resources.efftest);
            nodeImages.Images.Add(Properties.Resources.HierTest);
            nodeImages.Images.Add(Properties.Resources.GroupTest);
            nodeImages.Images.Add(Properties.Resources.FaultGroup);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.FolderOpen);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.FolderOpen);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.FolderOpen);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.FolderOpen);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.FolderOpen);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.FolderOpen);
            nodeImages.Images.Add(Properties.Resources.FolderClosed);
            nodeImages.Images.Add(Properties.Resources.FolderOpen);
            this.TreeView_Tests.ImageList = nodeImages;

            // Each SVG is read from an embedded resource by its manifest name, and
            // GetManifestResourceStream returns null when no resource has that name. The using
            // blocks close each stream once LoadFromStream returns.
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Loads the required svg icons as Stream since they are set as Embedded Resource
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderOpen.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.Test.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.OperationalTest.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.UserInititatedTest.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.ProbeTest.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.SignatureTest.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.BITTest.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.InspectionTest.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.EffectTest.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.HierarchicalFaultTest.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.GroupTest.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FaultGroup.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            // From here the list continues in TreeIcons order from EmptyFolder (13) to
            // NDFolderOpen (27). EmptyFolder and each closed kind reuse the closed folder SVG, and
            // each open kind reuses the open one, giving 28 images to match nodeImages.
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderOpen.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderOpen.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderOpen.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderOpen.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderOpen.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderOpen.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderOpen.svg"))
            {
                this.svgImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            // Used for the coverage tree
            this.covrImages = new System.Windows.Forms.ImageList();
            // covrImages is the bitmap list for the coverage tree: closed folder 0, open folder 1,
            // item 2, failure mode 3 and function 4, the literal indexes used by SelectedTest and
            // FindOrAddItemNode.
            this.covrImages.Images.Add(Properties.Resources.FolderClosed);
            this.covrImages.Images.Add(Properties.Resources.FolderOpen);
            this.covrImages.Images.Add(Properties.Resources.Component);
            this.covrImages.Images.Add(Properties.Resources.FailureMode);
            this.covrImages.Images.Add(Properties.Resources.Function);

            // The covImages list is filled in the covrImages order and read by the same literal
            // indexes. Reordering either list changes which picture a coverage node shows.
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderClosed.svg"))
            {
                this.covImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FolderOpen.svg"))
            {
                this.covImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.Item.svg"))
            {
                this.covImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.FailureMode.svg"))
            {
                this.covImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            using (var svgStream =
                assembly.GetManifestResourceStream(
                    "DesignViewer.DesignPropertiesUI.Resources.Function.svg"))
            {
                this.covImages.Add(RadSvgImage.LoadFromStream(svgStream));
            }
            // The coverage tree gets covrImages as its ImageList and a CTreeSorter, and ascending
            // sorting is turned on only after the sorter is set.
            this.testCoverageTree1.ImageList = this.covrImages;
            this.testCoverageTree1.TreeViewElement.Sorter = new CTreeSorter(this.TreeView_Tests.TreeViewElement);
            this.testCoverageTree1.Sorting = SortOrder.Ascending;

        }
        /// <summary>
        /// Sorts test tree node objects in a TreeView. Tests are loaded to test group node.
        /// </summary>
        private class CTreeSorter : TreeNodeComparer
        {
            public CTreeSorter(RadTreeViewElement treeView)
                : base(treeView)
            {
            }

            /// <summary>
            /// OVERRIDE this function to provide custom sorting of Tests and TestGroups
            /// </summary>
            /// <param name="x">node to compare to "y"</param>
            /// <param name="y">node to compare to "x"</param>
            /// <returns>the name comparison of two items, failure modes or functions, otherwise 0</returns>
            public override int Compare(RadTreeNode x, RadTreeNode y)
            {
                // Same shape as TreeSorter: roots compare equal. Below them, two item objects, two
                // failure modes or two functions are ordered by name, while any mixed pair, such
                // as an item against a failure mode, compares as 0.
                if (x.Level == 0)
                {
                    return 0;
                }
                // Items on top.
                var theItem = x.Tag as IItemObject;
                if (theItem != null)
                {
                    if (theItem != null)
                    {
                        var theItem2 = y.Tag as IItemObject;
                        if (theItem2 != null)
                            return String.Compare(theItem.Name, theItem2.Name);
                    }
                }

                if (x.Tag is FailureMode)
                {
                    var theFailureMode1 = x.Tag as FailureMode;
                    var theFailureMode2 = y.Tag as FailureMode;
                    if (theFailureMode1 != null && theFailureMode2 != null)
                        return String.Compare(theFailureMode1.Name, theFailureMode2.Name);
                }
                if (x.Tag is Function)
                {
                    var theFunction1 = x.Tag as Function;
                    var theFunction2 = y.Tag as Function;
                    if (theFunction1 != null && theFunction2 != null)
                        return String.Compare(theFunction1.Name, theFunction2.Name);
                }
                return 0;
            }
        }

        /// <summary>
        /// SVG pictures for the coverage tree in covrImages order. The field initializer creates
        /// the list before the constructor body fills it.
        /// </summary>
        private List<RadSvgImage> covImages = new List<RadSvgImage>();

        /// <summary>
        /// Handles a pick in the test tree. A non-null node pushes its tag as a test (null for a
        /// group folder) to the session and to SelectedTest, which rebuilds the coverage tree. A
        /// test then fills the label, description and attribute grid and returns early, while a
        /// group or a null node falls through to ClearTestDetails.
        /// </summary>
        private void testTree1_SelectedNodeChanged(object sender, RadTreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                // as yields null for group folder nodes, whose tags are TestGroup.
                EVRALIX.Project.Tests.Test theTest = e.Node.Tag as EVRALIX.Project.Tests.Test;
                if (session != null)
                {
                    // The session is told only when a controller supplied one.
                    session.SelectedTest = theTest;
                }
            SelectedTest = theTest;
            if (theTest != null)
            {

                // The label shows the test name after a fixed prefix; ClearTestDetails restores
                // the bare prefix.
                Label_TestDetails.Text = "Test Details - " + theTest.Name;
                // Attributes
                attributesTable1.Rows.Clear();
                radTextBoxControl1.Text = theTest.Description;

                // The grid is emptied and then refilled with one row per attribute, holding the
                // template's name and the value's text.
                foreach (Attr attr in theTest.Attributes)
                {
                    attributesTable1.Rows.Add(attr.Template.Name, attr.Value.ToString());
                }
                LastSelectedTest = theTest;
                
                return;
            }
            }
            // Reached for a group folder or a null node. Its own reset of SelectedTest changes
            // nothing when the field was already set to null above.
            ClearTestDetails();
        }

        /// <summary>
        /// Clears the dialog fields.
        /// </summary>
        private void ClearTestDetails()
        {
            // Resets the label, description and attribute grid, then clears SelectedTest, whose
            // setter empties the coverage tree.
            this.Label_TestDetails.Text = "Test Details";
            this.radTextBoxControl1.Text = string.Empty;
            attributesTable1.Rows.Clear();
            SelectedTest = null;
        }

        private void TreeView_Tests_NodeExpandedChanged(object sender, RadTreeViewEventArgs e)
        {
            // The node's picture index is read back as a TreeIcons value and mapped to the open or
            // closed member of its pair. For example, DetectionFolderClosed (14) becomes
            // DetectionFolderOpen (15) on expand and returns to 14 on collapse. Test pictures,
            // FaultGroup and EmptyFolder fall to the default branch and keep their index.
            TreeIcons Image = (TreeIcons)e.Node.ImageIndex;
            if (e.Node.Expanded)
            {
                switch (Image)
                {
                    case TreeIcons.FolderClosed:
                    case TreeIcons.FolderOpen:
                        Image = TreeIcons.FolderOpen;
                        break;
                    case TreeIcons.DetectionFolderClosed:
                    case TreeIcons.DetectionFolderOpen:
                        Image = TreeIcons.DetectionFolderOpen;
                        break;
                    case TreeIcons.IsolationFolderClosed:
                    case TreeIcons.IsolationFolderOpen:
                        Image = TreeIcons.IsolationFolderOpen;
                        break;
                    case TreeIcons.DetAndIsoFolderClosed:
                    case TreeIcons.DetAndIsoFolderOpen:
                        Image = TreeIcons.DetAndIsoFolderOpen;
                        break;
                    case TreeIcons.ProgFolderClosed:
                    case TreeIcons.ProgFolderOpen:
                        Image = TreeIcons.ProgFolderOpen;
                        break;
                    case TreeIcons.TempFolderClosed:
                    case TreeIcons.TempFolderOpen:
                        Image = TreeIcons.TempFolderOpen;
                        break;
                    case TreeIcons.ExInFolderClosed:
                    case TreeIcons.ExInFolderOpen:
                        Image = TreeIcons.ExInFolderOpen;
                        break;
                    case TreeIcons.NDFolderClosed:
                    case TreeIcons.NDFolderOpen:
                        Image = TreeIcons.NDFolderOpen;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // On collapse the same pairs map to their closed member, whichever member the node
                // showed before.
                switch (Image)
                {
                    case TreeIcons.FolderClosed:
                    case TreeIcons.FolderOpen:
                        Image = TreeIcons.FolderClosed;
                        break;
                    case TreeIcons.DetectionFolderClosed:
                    case TreeIcons.DetectionFolderOpen:
                        Image = TreeIcons.DetectionFolderClosed;
                        break;
                    case TreeIcons.IsolationFolderClosed:
                    case TreeIcons.IsolationFolderOpen:
                        Image = TreeIcons.IsolationFolderClosed;
                        break;
                    case TreeIcons.DetAndIsoFolderClosed:
                    case TreeIcons.DetAndIsoFolderOpen:
                        Image = TreeIcons.DetAndIsoFolderClosed;
                        break;
                    case TreeIcons.ProgFolderClosed:
                    case TreeIcons.ProgFolderOpen:
                        Image = TreeIcons.ProgFolderClosed;
                        break;
                    case TreeIcons.TempFolderClosed:
                    case TreeIcons.TempFolderOpen:
                        Image = TreeIcons.TempFolderClosed;
                        break;
                    case TreeIcons.ExInFolderClosed:
                    case TreeIcons.ExInFolderOpen:
                        Image = TreeIcons.ExInFolderClosed;
                        break;
                    case TreeIcons.NDFolderClosed:
                    case TreeIcons.NDFolderOpen:
                        Image = TreeIcons.NDFolderClosed;
                        break;
                    default:
                        break;
                }

            }
            // Both the index and the SVG are written, so the ImageList and svgImages pictures stay
            // in step.
            e.Node.ImageIndex = (int)Image;

            e.Node.Image = this.svgImages[e.Node.ImageIndex];

        }

        private void TestCoverageTree1_NodeExpandedChanged(object sender, RadTreeViewEventArgs e)
        {
            // Coverage nodes toggle only between closed folder 0 and open folder 1. Item,
            // failure-mode and function nodes (2 to 4) keep their pictures. On expand index 0
            // becomes 1, and on collapse index 1 becomes 0.
            int theNewIndex = e.Node.ImageIndex;
            if (e.Node.Expanded)
            {
                int temp = e.Node.ImageIndex;
                switch (temp)
                {
                    case 0:
                        if (theNewIndex == 0)
                        {

                            e.Node.ImageIndex = 1;
                            e.Node.Image = this.covImages[1];
                        }

                        break;
                    case 1:
                        if (theNewIndex == 1)
                        {
                            return;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (e.Node.ImageIndex == 0)
                {

                    return;
                }
                else if (e.Node.ImageIndex == 1)
                {
                    e.Node.ImageIndex = 0;
                    e.Node.Image = this.covImages[0];
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the controller through its setter also drops the cached session and
                // design.
                if (this.Controller != null)
                {
                    this.Controller = null;
                }
                // components holds designer-created parts and is disposed only on the disposing
                // path.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Bitmap lists built in the constructor: nodeImages in TreeIcons order for the test tree,
        /// and covrImages in coverage order for the coverage tree.
        /// </summary>
        private System.Windows.Forms.ImageList nodeImages;
        private System.Windows.Forms.ImageList covrImages;
        private System.ComponentModel.IContainer components;
        private Telerik.WinControls.UI.RadSplitContainer splitContainer1;
        private Telerik.WinControls.UI.SplitPanel panel1;
        private Telerik.WinControls.UI.SplitPanel panel2;
        /// <summary>
        /// TreeView_Tests shows the tests under their group folders; testCoverageTree1 shows the
        /// selected test's coverages; the label, text box and attribute grid show the selected
        /// test's details.
        /// </summary>
        private Telerik.WinControls.UI.RadTreeView TreeView_Tests;
        private Telerik.WinControls.UI.RadPageView tabControl1;
        private Telerik.WinControls.UI.RadPageViewPage TabPage_TestAttributes;
        private Telerik.WinControls.UI.RadPageViewPage TabPage_TestCoverage;
        private Telerik.WinControls.UI.RadTreeView testCoverageTree1;
        private Telerik.WinControls.UI.RadSplitContainer splitContainer2;
        private Telerik.WinControls.UI.SplitPanel panel3;
        private Telerik.WinControls.UI.SplitPanel panel4;
        private Telerik.WinControls.UI.RadGridView attributesTable1;
        private Telerik.WinControls.UI.RadTextBoxControl radTextBoxControl1;
        private Telerik.WinControls.UI.RadLabel Label_TestDetails;
        private DesignViewer.Themes.EDVTheme EDVTheme;
    }
}
