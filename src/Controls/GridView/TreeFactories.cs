/*
 * Fills a TreeControl with a project's root items, nets and tests, and defines small holder
 * classes for list boxes, grid settings and drop-downs. PopulateTree empties the control, adds one
 * colored group node per branch with the branch's source collection in its Tag, then fills each
 * branch. Every node's Tag holds the domain object it represents. Tests are first bucketed by
 * group id, and only the group folders become nodes under Tests.
 */
using System.Drawing;
using System.Collections.Generic;
using EVRALIX.Project.Types;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Diagnostics;
using System.Collections;
using System.Reflection;
using Telerik.WinControls.UI;

namespace EVRALIX.Controls.GridView
{
    /// <summary>
    /// Pairs any object with its display text; ToString returns the text so list controls show it
    /// instead of the object.
    /// </summary>
    class ListBoxItem
    {
        public string Text { get; set; }
        public object Item { get; set; }
        public ListBoxItem(object o, string t) { Item = o; Text = t; }
        public override string ToString() { return Text; }
    }

    /// <summary>
    /// Per-attribute grid visibility flag; new entries start visible.
    /// </summary>
    class AttributeViewSettings
    {
        public ValueTemplate Attr { get; set; }
        public bool ShowInGrid { get; set; }
        public AttributeViewSettings(ValueTemplate t)
        {
            Attr = t;
            ShowInGrid = true;
        }
    }
    static class DesignTreeFactory
    {
        /// <summary>
        /// Assigned once in the static constructor and applied to every top-level group node.
        /// </summary>
        static System.Drawing.Color GroupNodeColor;
        static DesignTreeFactory()
        {
            GroupNodeColor = System.Drawing.Color.FromArgb(68, 68, 255);
        }
        /// <summary>
        /// The tree is cleared before the null check, so a null design leaves an empty tree and
        /// repeated calls rebuild rather than append.
        /// </summary>
        public static void PopulateTree(TreeControl treeControl, EVRALIX.Project.ProjectData design)
        {
            treeControl.Nodes.Clear();

            if (design == null)
                return;

            // The call order fixes the branch order: Root Items, then Nets, then Tests.
            AddItemNodes(AddGroupNode(treeControl, "Root Items", design.Items).Nodes, design);

            AddNetNodes(AddGroupNode(treeControl, "Nets", design.Nets).Nodes, design);

            AddTestNodes(AddGroupNode(treeControl, "Tests", design.Tests).Nodes, design);
        }
        static Node AddGroupNode(TreeControl treeControl, string name, object list)
        {
            Node groupNode = new Node(name);

            treeControl.Nodes.Add(groupNode);

            // The whole collection is kept on the group node so code handling a group node can
            // reach its list.
            groupNode.Tag = list;

            groupNode.BackColor = GroupNodeColor;

            return groupNode;
        }
        static void AddItemNodes(NodeCollection nodes, EVRALIX.Project.ProjectData design)
        {
            foreach (var i in design.Items)
            {
                Node itemNode = new Node(i.Name);

                // Assembly takes precedence even when objects exist. A non-assembly item with two
                // objects gets the multi-object icon and two child Component nodes.
                if (i.IsAssembly)
                    itemNode.ImageIndex = (int)DesignViewer.TreeIcons.Assembly;
                else if (i.Objects.Count > 0)
                    itemNode.ImageIndex = (int)DesignViewer.TreeIcons.MultiObjectComponent;
                else
                    itemNode.ImageIndex = (int)DesignViewer.TreeIcons.Component;

                itemNode.Tag = i;

                if (i.Objects.Count > 0)
                {
                    foreach (var obj in i.Objects)
                    {
                        Node objectNode = new Node(obj.Name);

                        objectNode.ImageIndex = (int)DesignViewer.TreeIcons.Component;
                        objectNode.Tag = obj;

                        itemNode.Nodes.Add(objectNode);
                    }
                    itemNode.Nodes.Update();
                }
                nodes.Add(itemNode);
            }
            nodes.Update();
        }

        static void AddFunctionNodes(NodeCollection nodes)
        {
        }
        static void AddFailureModeNodes(NodeCollection nodes)
        {
        }

        static void AddNetNodes(NodeCollection nodes, EVRALIX.Project.ProjectData design)
        {
            foreach (var n in design.Nets)
            {
                // A null or empty net name is shown as "[no value]" so the node always has visible
                // text.
                Node groupNode = new Node(string.IsNullOrEmpty(n.Name) ? "[no value]" : n.Name);
                groupNode.Tag = n;
                groupNode.ImageIndex = (int)DesignViewer.TreeIcons.Nets;
                nodes.Add(groupNode);
            }
            nodes.Update();
        }

        static void AddTestNodes(NodeCollection nodes, EVRALIX.Project.ProjectData design)
        {
            Node testGroupNode = null;
            // Groups go in through AddSorted, and the folder nodes are later created in
            // EnumerateGroups order, not in design.TestGroups order.
            TestGroupTestsCollection groupTests = new TestGroupTestsCollection();
            foreach (var g in design.TestGroups)
                groupTests.AddSorted(new TestGroupTests(g));

            List<Test> unsortedTests = new List<Test>();
            foreach (var t in design.Tests)
            {
                // Tests are matched to a bucket by TestGroup_ID. Tests with no matching group are
                // collected in unsortedTests, which is not turned into nodes here.
                var testGroupTests = groupTests.FindById(t.TestGroup_ID);
                if (testGroupTests is null)
                    unsortedTests.Add(t);
                else
                    testGroupTests.Tests.Add(t);
            }

            using (IEnumerator<TestGroupTests> groupEnumerator = groupTests.EnumerateGroups())
            {
                while (groupEnumerator.MoveNext())
                {
                    var testGroups = groupEnumerator.Current;
                    testGroupNode = new Node(testGroups.TestGroup.Name);
                    testGroupNode.ImageIndex = (int)DesignViewer.TreeIcons.FolderClosedTests;
                    // The node carries the whole bucket, including its tests, although no child
                    // nodes are made for those tests.
                    testGroupNode.Tag = testGroups;

                    nodes.Add(testGroupNode);
                }
            }
        }

    }
    class DropDownItem
    {
        string value;

        System.Drawing.Image img;

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public System.Drawing.Image Image
        {
            get { return img; }
            set { img = value; }
        }

        /// <summary>
        /// An empty value still builds a swatch image.
        /// </summary>
        public DropDownItem() : this("") { }

        public DropDownItem(string value)
        {
            this.value = value;

            // The 63×63 bitmap is drawn over twice. The picker panel image is scaled in from
            // offset 1,1, then a solid fill covers the full area, leaving a flat swatch in the
            // color returned for the value.
            img = new System.Drawing.Bitmap(63, 63);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img))
            {
                using (System.Drawing.Brush br = new System.Drawing.SolidBrush(OvalFlowLink.FindObjectTextColor(value)))
                {
                    g.DrawImage(System.Drawing.Image.FromHbitmap(PropertiesPane.HslPicker.BmpPnl.GetHbitmap()), 1, 1, img.Width, img.Height);
                    g.FillRectangle(br, 0, 0, img.Width - 0, img.Height - 0);
                }
            }
        }

        /// <summary>
        /// Combo boxes display the raw value string.
        /// </summary>
        public override string ToString() { return value; }

    }
}
