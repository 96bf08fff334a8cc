/*
 * Pairs a test-group tree node with the TestGroup held in its Tag. It also keeps two int-keyed
 * sorted lists, one for tests and one for their tree nodes, both empty at construction.
 */
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;
using System.Collections.Generic;
using Telerik.WinControls.UI;
using EVRALIX.Common;

namespace DesignViewer.Lists
{
  internal class TestGroupTests
  {
    #region Internal Properties

    internal RadTreeNode TestGroupNode { get; private set; }

    internal SortedList<int, Test> Tests = new SortedList<int, Test>();

    internal SortedList<int, RadTreeNode> TestNodes = new SortedList<int, RadTreeNode>();

    internal TestGroup TestGroup { get; private set; }

    #endregion

    #region Internal Methods

    internal TestGroupTests(RadTreeNode groupNode)
    {
      this.TestGroupNode = groupNode;
      // Because the Tag is cast with 'as', a node whose Tag is not a TestGroup leaves TestGroup
      // null instead of throwing.
      this.TestGroup = groupNode.Tag as TestGroup;
    }

    #endregion
  }
}
