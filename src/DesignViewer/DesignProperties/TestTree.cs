using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EVRALIX.Project.Tests;
using System.Drawing;
using DesignViewer.Properties;

using EVRALIX.Project;
using EVRALIX.Project.Views;
using EVRALIX.Project.Diagnostics;
using EVRALIX.DataConverters;
using EVRALIX.Reports;

namespace DesignViewer.DesignProperties
{
  /// <summary>
  /// Tree that lists tests under their test group nodes; group and test nodes are rebuilt whenever
  /// Tests is assigned.
  /// </summary>
  public class TestTree : TreeView
  {
    /// <summary>
    /// Holds one entry per distinct group ID found among the assigned tests, so it is never holds a
    /// group with zero tests.
    /// </summary>
    List<TestGroupList> testGroups = new List<TestGroupList>();

    /// <summary>
    /// Constructor.
    /// </summary>
    public TestTree()
    {
      // Set the tree node images.
      ImageList = new ImageList();
      // Each key added below is what node ImageKey values refer to; keys are matched
      // case-insensitively by the image list, so "SigTest" and "GroupTest" set on test nodes
      // resolve to "sigtest" and "grouptest" here.
      ImageList.ImageSize = new Size(19, 19);
      ImageList.Images.Add("FolderClosed", Resources.FolderClosed);
      ImageList.Images.Add("FolderOpen", Resources.FolderOpen);
      ImageList.Images.Add("Test", Resources.Test);
      ImageList.Images.Add("OpTest", Resources.OpTest);
      ImageList.Images.Add("UserInitTest", Resources.UserInitTest);
      ImageList.Images.Add("ProbeTest", Resources.ProbeTest);
      ImageList.Images.Add("sigtest", Resources.SigTest);
      ImageList.Images.Add("InspectTest", Resources.InspectTest);
      ImageList.Images.Add("HierTest", Resources.HierTest);
      ImageList.Images.Add("grouptest", Resources.GroupTest);
      ImageList.Images.Add("BITTest", Resources.BITTest);
      ImageList.Images.Add("EffTest", Resources.efftest);
      ImageList.Images.Add("mptest", Resources.mptest);
      // Group node icons are swapped between open and closed folder images as the node expands or
      // collapses.
      AfterCollapse += new TreeViewEventHandler(TestTree_AfterCollapse);
      AfterExpand += new TreeViewEventHandler(TestTree_AfterExpand);
      FullRowSelect = true;
      HotTracking = true;
      // Keeps the selection visible when focus leaves the tree, so a test chosen through
      // SelectTest stays highlighted.
      HideSelection = false;
    }

    /// <summary>
    /// Shows the open folder image on an expanded group.
    /// </summary>
    private void TestTree_AfterExpand(object sender, TreeViewEventArgs e)
    {
      // Both keys are set so the icon does not change when the group node is also the selected
      // node.
      e.Node.SelectedImageKey = "FolderOpen";
      e.Node.ImageKey = "FolderOpen";
    }

    /// <summary>
    /// Shows the closed folder image on a collapsed group.
    /// </summary>
    private void TestTree_AfterCollapse(object sender, TreeViewEventArgs e)
    {
      e.Node.SelectedImageKey = "FolderClosed";
      e.Node.ImageKey = "FolderClosed";
    }

    /// <summary>
    /// List of test groups sorted by name with a list of at least one test.
    /// </summary>
    internal List<TestGroupList> TestGroups
    {
      get
      {
        return testGroups;
      }
    }

    /// <summary>
    /// Gets or sets the font size to be used for the tree text.
    /// </summary>
    public float FontSize
    {
      get
      {
        return Font.Size;
      }
      set
      {
        // Keeps the current family and style and changes only the size.
        if (Font != null)
        {
          Font = new Font(Font.FontFamily, value, Font.Style);
        }
        else
        {
          Font = new Font(StringLookup.GetString(28388), value, FontStyle.Regular);
        }
      }
    }

    List<Test> tests;
    /// <summary>
    /// List of the tests in the view.
    /// </summary>
    public List<Test> Tests
    {
      get { return tests; }
      set
      {
        // The setter rebuilds all nodes and the group list from scratch; assigning null leaves an
        // empty tree.
        tests = value;
        SuspendLayout();
        Nodes.Clear();
        testGroups.Clear();
        // Tests whose group ID is not found in the project are left out of the tree.
        if (tests != null)
        {
          // Go through the tests and add them to the test group list.
          for (int i = tests.Count - 1; i >= 0; i--)
          {
            // Get the test.
            Test test = tests[i];

            // Make sure it belongs to a test group.
            TestGroup relatedTestGroup =
              ProjectData.project.TestGroups.GetByID(test.TestGroup_ID);

            // Add the test to the list or create a new test group and 
            // add it to that list.
            if (relatedTestGroup != null)
            {
              // There is a test group.
              FindOrAddTestGroupByID(relatedTestGroup).Tests.Add(test);
            }
          }

          // Sort the test group list by name.
          TestGroups.Sort();

          // Sort each group.
          int index = testGroups.Count;
          int testsCount;
          int testIndex;
          TestGroup group;
          GroupTreeNode groupNode;
          List<Test> grpTests;
          TestTreeNode testNode;

          // Groups are added to the tree in sorted order, each with its tests sorted by name, so
          // every group node has at least one child.
          for (int groupIndex = 0; groupIndex < index; groupIndex++)
          {
            group = testGroups[groupIndex].Group;
            groupNode = new GroupTreeNode(group);
            grpTests = testGroups[groupIndex].Tests;

            grpTests.Sort(CompareTestsByName);
            testsCount = grpTests.Count;
            for (testIndex = 0; testIndex < testsCount; testIndex++)
            {
              testNode = new TestTreeNode(grpTests[testIndex]);
              groupNode.Nodes.Add(testNode);
            }

            // Add the group node.
            Nodes.Add(groupNode);
          }
        }
        ResumeLayout();
        Refresh();
      }
    }

    /// <summary>
    /// Finds the test group with the corresponding ID or adds the group to the
    /// test group list if it doesn't exist.
    /// </summary>
    TestGroupList FindOrAddTestGroupByID(EVRALIX.Project.Tests.TestGroup group)
    {
      // Searching from the end finds a group just added in the fewest steps when consecutive tests
      // share a group.
      int iGroup = 0;
      TestGroupList testGroup = null;
      int index;

      // Get the group ID.
      iGroup = group.ID;

      // Start at the end of the list and find the 
      // group or create it if it does not exist.
      for (index = testGroups.Count - 1; index >= 0; index--)
      {
        // Groups are matched by ID, not by reference, so two TestGroup objects with the same ID
        // share one entry.
        if (testGroups[index].Group.ID == iGroup)
        {
          testGroup = testGroups[index];
          break;
        }
      }
      if (testGroup == null)
      {
        // The group was not found so it needs to be created.
        testGroup = new TestGroupList(group);
        testGroups.Add(testGroup);
      }
      return testGroup;
    }

    /// <summary>
    /// Returns where testA goes in relation to testB.  That is, if A should
    /// be before B in the chain, it returns a negative number.  If it is equal to, it
    /// returns 0.  If A should go after B, it returns a positive number.  This is used
    /// by the list's Sort method to sort the list.
    /// </summary>
    int CompareTestsByName(Test t1, Test t2)
    {
      // Uses culture-sensitive comparison; null names sort before non-null names.
      return string.Compare(t1.Name, t2.Name);
    }

    /// <summary>
    /// Selects the test group and test corresponding to the test.
    /// </summary>
    public void SelectTest(Test test)
    {
      // Flag lets the outer loop stop once the inner loop has found the test.
      bool bBreake = false;
      int gIndex;
      int tIndex;
      TreeNodeCollection nodes = Nodes;
      TreeNodeCollection tNodesCol = null;
      int iNodesCount;
      for (gIndex = nodes.Count - 1; gIndex >= 0; gIndex--)
      {
        // Go through the tests of the children of the group tree node.
        if (nodes[gIndex] is GroupTreeNode)
        {
          // Go through the test tree nodes.
          tNodesCol = nodes[gIndex].Nodes;
          iNodesCount = tNodesCol.Count;
          for (tIndex = iNodesCount - 1; tIndex >= 0; tIndex--)
          {
            TestTreeNode testNode;
            if (tNodesCol[tIndex] is TestTreeNode)
            {
              testNode = (TestTreeNode)tNodesCol[tIndex];
              // Tests are matched by reference, so an equal but different Test object is not
              // found; if it is not in the tree, the selection is left unchanged.
              if (testNode.Test == test)
              {
                // Have to expand the node first.
                nodes[gIndex].ExpandAll();

                // Select the node.
                SelectedNode = testNode;

                bBreake = true;
                break;
              }
            }
          }
        }

        if (bBreake)
        {
          break;
        }
      }
    }

    /// <summary>
    /// Private class for a test group and list of tests.
    /// </summary>
    internal class TestGroupList : IComparable<TestGroupList>
    {
      internal TestGroup Group;
      internal List<Test> Tests;

      internal TestGroupList(TestGroup Group)
      {
        this.Group = Group;
        this.Tests = new List<Test>();
      }

      /// <summary>
      /// Compares this TestGroupList with another for sorting purposes.
      /// </summary>
      public int CompareTo(TestGroupList other)
      {
        // Culture-sensitive comparison of group names; groups with equal names keep no guaranteed
        // relative order because List.Sort is not stable.
        return String.Compare(Group.Name, other.Group.Name);
      }

    } // Private class TestGroupList

    /// <summary>
    /// Private class for a tree node for test groups.
    /// </summary>
    internal class GroupTreeNode : TreeNode
    {
      public TestGroup TestGroup { get; set; }

      public GroupTreeNode(TestGroup TestGroup) : base(TestGroup.Name)
      {
        this.TestGroup = TestGroup;
        // Starts collapsed, matching the closed folder image that AfterCollapse would set.
        SelectedImageKey = "FolderClosed";
        ImageKey = "FolderClosed";
      }
    } // Private Class GroupTreeNode

    /// <summary>
    /// Private class for a tree node for a test.
    /// </summary>
    internal class TestTreeNode : TreeNode
    {
      public Test Test { get; set; }

      public TestTreeNode(Test Test)
      {
        this.Text = Test.Name;
        this.Test = Test;
        // A test with no procedure gets the generic test icon.
        if(this.Test.Procedure != null)
        {
          TestType testType = this.Test.Procedure.TestType;
          switch (testType)
          {
            case TestType.Unspecified:
              this.ImageKey = "Test";
              break;
            case TestType.Operational:
              this.ImageKey = "OpTest";
              break;
            case TestType.UserInitiated:
              this.ImageKey = "UserInitTest";
              break;
            case TestType.Probe:
              this.ImageKey = "ProbeTest";
              break;
            case TestType.Signature:
              this.ImageKey = "SigTest";
              break;
            case TestType.Inspection:
              this.ImageKey = "InspectTest";
              break;
            case TestType.Hierarchical:
              this.ImageKey = "HierTest";
              break;
            case TestType.Group:
              // Group, DiagnosticProc and MultipleOutcome all share the "mptest" icon;
              // TemplateBased uses the "GroupTest" image.
              this.ImageKey = "mptest";
              break;
            case TestType.Effect:
              this.ImageKey = "EffTest";
              break;
            case TestType.BIT:
              this.ImageKey = "BITTest";
              break;
            case TestType.TemplateBased:
              this.ImageKey = "GroupTest";
              break;
            case TestType.DiagnosticProc:
              this.ImageKey = "mptest";
              break;
            case TestType.MultipleOutcome:
              this.ImageKey = "mptest";
              break;
            // Any other test type leaves ImageKey unset, so the node shows the tree's default
            // image.
            default:
              break;
          }
        }
        else
        {
          ImageKey = "Test";
        }
        // Selected image matches the normal image so the icon does not change on selection.
        SelectedImageKey = ImageKey;
      }
    } // Private class TestTreeNode
  }
}
