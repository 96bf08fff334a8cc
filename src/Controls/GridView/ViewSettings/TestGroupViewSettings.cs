using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Workbench;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System.Runtime.InteropServices;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    class TestGroupViewSettings : AbstractViewSettings
    {
        private static GridContextItem[] _testGroupDetails;

        #region TestGroupDetails from Namespaces
        static TestGroupViewSettings()
        {
            Color grey = Colors.Black.ToColor();
            _testGroupDetails = new GridContextItem[]
            {
                new GridContextItem("Context", GridDataType.Test, ContextItemType.Test, true),
                new GridContextItem("PossibleValues", GridDataType.Test, ContextItemType.Test, true, grey,
                    new object[]
                    {
                        TestGroupUsage.None,
                        TestGroupUsage.Input,
                        TestGroupUsage.Output,
                        TestGroupUsage.LocalOutput,
                        TestGroupUsage.Calculated,
                        TestGroupUsage.GlobalOutput,
                        TestGroupUsage.Diagnostic,
                    },
                    new ValueColor[]
                    {
                        new ValueColor(Colors.Linen.ToColor(), TestGroupUsage.None),
                        new ValueColor(Colors.AntiqueWhite.ToColor(), TestGroupUsage.Input),
                        new ValueColor(Colors.Lavender.ToColor(), TestGroupUsage.Output),
                        new ValueColor(Colors.SkyBlue.ToColor(), TestGroupUsage.LocalOutput),
                        new ValueColor(Colors.Orange.ToColor(), TestGroupUsage.Calculated),
                        new ValueColor(Colors.PeachPuff.ToColor(), TestGroupUsage.GlobalOutput),
                        new ValueColor(grey, TestGroupUsage.Diagnostic),
                   },
                    typeof(ObjectType)),
                new GridContextItem("Description", GridDataType.Test, ContextItemType.Test, true),
            };
            AbstractViewSettings.SetValueToString(_testGroupDetails, "PossibleValues", TestGroupUsageToDisplayString, SetTestGroupUsageCells);
        }
        private static string TestGroupUsageToDisplayString(object value)
        {
            if (value is TestGroupUsage type) { return type.GetDisplayValue(); }
            return "Undefined Test Group Usage";
        }
        private static void SetTestGroupUsageCells(DataGridViewCell cell, string value)
        {
            if (TestGroupUsageClass.TryFindGroupByName(value, out var parsed)){ cell.Value = parsed; }
        }
        #endregion TestGroupDetails from Namespaces

        public override GridContentsType ContentsType => GridContentsType.TestGroups;
        public static GridContextItem[] TestGroupDetails => _testGroupDetails;
        public TestGroupViewSettings()
        {
        }
        #region Tree View Fill In
        #region Old Tree View
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic workbenchDiagnostic, SelectedObjectGridContextTypeCollection allowedGridTypes)
        {
            Node testNode = new Node("Test Groups");
            #region fill in all the top level test node/propertie s
            tree.Nodes.Add(testNode);
            ApplySelectedItemsToNode(testNode, _testGroupDetails);
            #endregion fill in all the top level test node/propertie s

        }
        #endregion Old Tree View

        #region RadTreeeView
        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic workbenchDiagnostic, SelectedObjectGridContextTypeCollection allowedGridTypes)
        {
            RadTreeNode testNode = new RadTreeNode("Test Groups");
            #region fill in all the top level test node/propertie s
            tree.Nodes.Add(testNode);
            ApplySelectedItemsToTreeNode(testNode, _testGroupDetails);
            #endregion fill in all the top level test node/propertie s
        }
        #endregion RadTreeeView
        #endregion Tree View Fill In
        #region Tree View Visibility
        public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic Diagnostic)
        {
            ProjectData Data = Diagnostic?.Design;
            if (node == null) { return; }
            switch (node.Text)
            {
                case "Test Groups": AddRemoveChildren(node, TestGroupDetails); return;
                case "Value Templates": AddAttributeChildren(node, Data.Attributes.Where(a => a.Entity.HasPartialFlags()).ToList(), Data); return;
            }
            var property = node?.Tag as GridContextItem;
            if (property == null) { return; }
            if (node.Checked)
            {
                SelectedColumns.Remove(property);
            }
            else
            {
                SelectedColumns.Add(property);
            }
        }
        public override void ApplyNodeSettings(RadTreeNode node, WorkbenchDiagnostic Diagnostic)
        {
            ProjectData Data = Diagnostic?.Design;
            if (node == null) { return; }
            switch (node.Text)
            {
                case "Test Groups": AddRemoveChildren(node, TestGroupDetails); return;
                case "Value Templates": AddAttributeChildren(node, Data.Attributes.Where(a => a.Entity.HasPartialFlags()).ToList(), Data); return;
            }
            GridContextItem grid = node?.Tag as GridContextItem;
            if (grid == null) { return; }
            if (node.Checked)
            {
                SelectedColumns.Remove(grid);
            }
            else
            {
                SelectedColumns.Add(grid);
            }
        }
        #endregion Tree View Visibility
        #region Grid Filling in
        public override void ApplyGridSettings(DataGridView grid)
        {
            DataGridViewTextBoxColumn testNameColumn = new DataGridViewTextBoxColumn { HeaderText = "Test Name" };
            testNameColumn.Tag = new GridContextItem("Test Name", GridDataType.Test, ContextItemType.Test, false, Colors.Lavender.ToColor());
            testNameColumn.SetColumnReadOnly(true);
            grid.Columns.Add(testNameColumn);
            AddSelectedColumns(grid);
        }
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 selected, WorkbenchDiagnostic Diagnostic, string filterText)
        {
            SelectedTestGroupCollection group = selected.TestGroups;
            int count = group.Count;
            List<object[]> rows = new List<object[]>(count);

            #region Prepare the items in the grid
            PreFill(grid, out var selectedIndex, out var oauth);
            int colCount = SelectedColumns.Count;
            int col = 0;
            for (int index = 0; index < count; ++index)
            {
                TestGroup testGroup = group[index];
                if (!ShouldApplyValue(testGroup, filterText, oauth, Diagnostic)) { continue; }
                object[] row = new object[colCount + 2];
                row[0] = testGroup;
                row[1] = testGroup.Name;
                for (col = 0; col < colCount; ++col)
                {
                    string tag = grid.Columns[col + 1].Name;
                    _ = SelectedColumns[col].ColumnName;

                    switch (tag)
                    {
                        case "Context": row[col + 2] = testGroup.Context; break;
                        case "PossibleValues": row[col + 2] = testGroup.Usage; break;
                        case "Description": row[col + 2] = testGroup.Description; break;
                    }
                }
                rows.Add(row);
            }
            #region actually add the items and pen out second time
            PostFillAndSelect(grid, rows, oauth, selectedIndex, null);
            #endregion actually add the items and pen out second time
            #endregion Prepare the items in the grid
        }
        public override bool ShouldApplyValue(object o, string filterText, GridContextItem oauth, WorkbenchDiagnostic Diagnostic)
        {
            if (string.IsNullOrEmpty(filterText)) { return true; }
            GridContextItem sear = oauth;
            if (sear == null) { return true; }
            string re = filterText.ToLower();


            string columnToSearch = sear.ColumnName;
            TestGroup local = o as TestGroup;

            switch (columnToSearch)
            {
                case "Name": return local.Name.ToLower().Contains(re);
                case "Context": //checked to see if it was null first 
                    if (string.IsNullOrEmpty(local.Context))
                    {
                        return false; 
                    }
                    return local.Context.ToLower().Contains(re);
                case "PossibleValues": return sear.ValueToString(local.Usage).ToLower().Contains(re);
                case "Description": //checked to see if it was null firs

                    if (string.IsNullOrEmpty(local.Description))
                    {
                        return false;
                    }
                    return local.Description.ToLower().Contains(re);
                default: return true;
            }

        }
        public override void FormatRow(DataGridViewRow row, object o, GridContextItem sear, object value, WorkbenchDiagnostic Diagnostic)
        {
            ProjectData Data;
            if (Diagnostic == null)
            {
                Data = null;
            }
            else
            {
                Data = Diagnostic.Design;
            }

            var test = o as TestGroup;
            if (test == null) { return; }
            string data = sear.ColumnName;
            if (data == "Name")
            {
                if (value is string)
                {
                    test.Name = (string)value;
                    if (Data != null) { Data.UpdateRequired = true; }
                }
            }
            else if (data == "Context")
            {
                if (value is string)
                {
                    test.Context = (string)value;
                    if (Data != null) { Data.UpdateRequired = true; }
                }
            }
            else if (data == "PossibleValues")
            {
                if (value is TestGroupUsage)
                {
                    test.Usage = (TestGroupUsage)value;
                    if (Data != null) { Data.UpdateRequired = true; }
                    return;
                }
                if (!(value is string)) { return; }
                if (!TestGroupUsageClass.TryFindGroupByName((string)value, out var actual)) { return; }
                test.Usage = actual;
                if (Data != null) { Data.UpdateRequired = true; }
            }
            else if (data == "Description")
            {
                if (value is string)
                {
                    test.Description = (string)value;
                    if (Data != null) { Data.UpdateRequired = true; }
                }
            }

        }
        public override void FormatCell(DataGridViewCell cell, object o, GridContextItem sear, object value, WorkbenchDiagnostic Diagnostic)
        {
            var test = o as TestGroup;
            if (test == null) { return; }
            string data = sear.ColumnName;
            if (data == "Name")
            {
                if (value is string) { cell.Value = (string)value; }
            }
            else if (data == "Context")
            {
                if (value is string) { cell.Value = (string)value; }
            }
            else if (data == "PossibleValues")
            {
                if (value is TestGroupUsage) { cell.Value = (TestGroupUsage)value; }
                else if (value is string && TestGroupUsageClass.TryFindGroupByName((string)value, out var actual)) { cell.Value = actual; }

            }
            else if (data == "Description")
            {
                if (value is string) { cell.Value = (string)value; }
            }
            if (cell.OwningRow != null)
            {
                cell.OwningRow.SetHasChanges(cell);
            }
        }

        #endregion Grid Filling In
    }
}
