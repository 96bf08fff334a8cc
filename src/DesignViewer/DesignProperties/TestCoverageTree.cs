/*
 * Builds a tree view of what a test covers in its parent design. Assigning Test clears the tree
 * and adds one top-level node per coverage entry, each labelled with the test's ID. For fail
 * coverage, each listed failure mode and function is looked up by ID in the design and placed
 * beneath a chain of item nodes built by FindOrAddItemNode. CoverageNode wraps each element and
 * picks its icon index and colour from its type; the constructor fills the image list those
 * indices refer to.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

using EVRALIX.Collections;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using QAndA = EVRALIX.Collections.SortedIntList;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Draw;
using EVRALIX.Reports;


using DesignViewer.Properties;


namespace DesignViewer.DesignProperties
{
  public class TestCoverageTree : TreeView
  {
    private Test test;
    public Test Test
    {
      get => test;
      set
      {
        // Reassigning the same test returns early, so the tree is not rebuilt.
        if (test == value)
          return;

        // The rebuild is wrapped in BeginUpdate and EndUpdate so the control does not repaint for
        // each added node; a null test leaves the tree empty.
        this.BeginUpdate();

        this.Nodes.Clear();
        test = value;

        if (test != null)
        {
          TreeNode _ContainerNode = null;
          // Sorting stays off while nodes are added and is switched on at the end, which sorts the
          // finished tree once by node text.
          this.Sorted = false;

          foreach (Coverage _Coverage in test.Coverages)
          {
            // Every container gets the same text, the test ID, so several coverages show as
            // sibling nodes with identical labels.
            _ContainerNode = new TreeNode(test.ID.ToString());

            switch (_Coverage.CoverageType)
            {
              case CoverageType.Fail:
                QAndA _FailureIDs = _Coverage.TestFailureMode_IDs;
                int _FailureCount = _FailureIDs.Count;

                for (int _Counter = 0; _Counter < _FailureCount; _Counter++)
                {
                  // The ID indexes the design's FailureModes collection, and the node is added
                  // under its parent item's node, which is created along with any missing
                  // ancestors.
                  FailureMode _Failure = Test.ParentDesign.FailureModes[_FailureIDs[_Counter]];
                  IItemObject _ParentItem = _Failure.ParentItemObject;

                  FindOrAddItemNode(_ContainerNode, _ParentItem).Nodes.Add(new CoverageNode(_Failure));
                }

                QAndA _ItemIDs = _Coverage.TestFunction_IDs;
                int _ItemCount = _ItemIDs.Count;

                for (int _Counter = 0; _Counter < _ItemCount; _Counter++)
                {
                  Function _Item = Test.ParentDesign.Functions[_ItemIDs[_Counter]];
                  IItemObject _ParentItem = _Item.ParentItemObject;

                  FindOrAddItemNode(_ContainerNode, _ParentItem).Nodes.Add(new CoverageNode(_Item));
                }

                _ContainerNode.ExpandAll();
                break;

              // Pass coverage adds a container with no children.
              case CoverageType.Pass:
                _ContainerNode.Collapse();
                break;
            }

            this.Nodes.Add(_ContainerNode);
          }
          this.Sorted = true;
        }
        this.EndUpdate();
      }
    }

    private class CoverageNode : TreeNode
    {
      private object coverageObject;

      public object CoverageObject
      { 
        get => coverageObject; 
      }

      public CoverageNode(object CoverageObject)
        : base(CoverageObject != null ? CoverageObject.ToString() : string.Empty)
      {
        coverageObject = CoverageObject;

        if (coverageObject is FunctionalObject)
        {
          ImageIndex = 2;
          SelectedImageIndex = 2;
        }
        else if (coverageObject is FailureMode)
        {
          ImageIndex = 5;
          SelectedImageIndex = 5;
          ForeColor = Colors.Red.ToColor();
        }
        else if (coverageObject is Function)
        {
          ImageIndex = 7;
          SelectedImageIndex = 7;
          ForeColor = Colors.DarkSalmon.ToColor();
        }
      }
    }

    /// <summary>
    /// Recurses up the parent chain first, so the outermost ancestor sits directly under Container
    /// and each item lies beneath its parent. A child matches only if it wraps an Item equal to
    /// item by ==; otherwise a new node is appended.
    /// </summary>
    private CoverageNode FindOrAddItemNode(TreeNode Container, IItemObject item)
    {
      CoverageNode _Result;

      if (item.ParentItemObject != null)
        Container = FindOrAddItemNode(Container, item.ParentItemObject);

      foreach (TreeNode _Item in Container.Nodes)
      {
        // The cast relies on every child below a container being a CoverageNode, which holds
        // because this class only adds CoverageNode children there.
        _Result = (CoverageNode)_Item;

        if (_Result.CoverageObject is Item && (Item)_Result.CoverageObject == item)
          return (CoverageNode)_Item;
      }

      _Result = new CoverageNode(item);

      Container.Nodes.Add(_Result);
      return _Result;
    }

    public TestCoverageTree()
    {
      ImageList = new ImageList();

      ImageList.Images.Add(Resources.Component);
      ImageList.Images.Add(Resources.FailureMode);
      ImageList.Images.Add(Resources.FolderClosed);
      ImageList.Images.Add(Resources.Function);
      ImageList.Images.Add(Resources.FolderOpen);
    }

    [Browsable(false)]
    public float FontSize
    {
      get => Font != null ? Font.Size : Control.DefaultFont.Size;
      set
      {
        // Font size cannot be changed in place, so a new Font is built that keeps the current
        // family and style.
        if(Font != null)
          Font = new Font(Font.FontFamily, value, Font.Style);
        else
          Font = new Font("Tahoma", value, FontStyle.Regular);

      }
    }
  }
}
