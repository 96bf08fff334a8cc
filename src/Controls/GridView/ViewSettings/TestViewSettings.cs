using System.Collections.Generic;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Workbench;
using Telerik.WinControls.UI;
using drawColors = EVRALIX.Draw.Colors;
using System.Windows.Forms;
using System.Text;

namespace EVRALIX.Controls.GridView.ViewSettings {
    #region Test
    /// <summary>
    /// View settings for the Test Data grid
    /// </summary>
    internal class TestViewSettings : AbstractViewSettings {
        #region Instance variables

        /// <summary>
        /// Context menu items for data
        /// </summary>
        private static GridContextItem[] _testDetails = new GridContextItem[] {
            new GridContextItem("Procedure", GridDataType.Enumeration, ContextItemType.Generic, true, System.Drawing.Color.FromArgb(241, 241, 241),
                new object[] {
                    TestType.Message,
                    TestType.Assertion,
                    TestType.Query
                    , TestType.Task
                    , TestType.Frobbles
                    , TestType.Process
                    , TestType.Message_generator
                    , TestType.Assertion_generator
                    , TestType.Query_generator
                    , TestType.Task_generator
                    , TestType.Frobbles_generator
                    , TestType.Process_generator
                },
                new ValueColor[] {
                    new ValueColor(((drawColors)29).ToColor(), TestType.Message),
                    new ValueColor(((drawColors)204).ToColor(), TestType.Assertion),
                    new ValueColor(((drawColors)1).ToColor(), TestType.Query),
                    new ValueColor(((drawColors)91).ToColor(), TestType.Task),
                    new ValueColor(((drawColors)82).ToColor(), TestType.Frobbles),
                    new ValueColor(((drawColors)95).ToColor(), TestType.Process),
                    new ValueColor(((drawColors)90).ToColor(), TestType.Message_generator),
                    new ValueColor(((drawColors)58).ToColor(), TestType.Assertion_generator),
                    new ValueColor(((drawColors)279).ToColor(), TestType.Query_generator),
                    new ValueColor(((drawColors)50).ToColor(), TestType.Task_generator),
                    new ValueColor(((drawColors)94).ToColor(), TestType.Frobbles_generator),
                    new ValueColor(((drawColors)36).ToColor(), TestType.Process_generator)
                },
                typeof(TestType)),
            new GridContextItem("Tree Procedure", GridDataType.Enumeration, ContextItemType.Generic, true, System.Drawing.Color.FromArgb(241, 241, 241),
                new object[] {
                    TestType.Message,
                    TestType.Assertion,
                    TestType.Query
                    , TestType.Task
                    , TestType.Frobbles
                    , TestType.Process
                    , TestType.Message_generator
                    , TestType.Assertion_generator
                    , TestType.Query_generator
                    , TestType.Task_generator
                    , TestType.Frobbles_generator
                    , TestType.Process_generator
                },
                new ValueColor[] {
                    new ValueColor(((drawColors)29).ToColor(), TestType.Message),
                    new ValueColor(((drawColors)204).ToColor(), TestType.Assertion),
                    new ValueColor(((drawColors)1).ToColor(), TestType.Query),
                    new ValueColor(((drawColors)91).ToColor(), TestType.Task),
                    new ValueColor(((drawColors)82).ToColor(), TestType.Frobbles),
                    new ValueColor(((drawColors)95).ToColor(), TestType.Process),
                    new ValueColor(((drawColors)90).ToColor(), TestType.Message_generator),
                    new ValueColor(((drawColors)58).ToColor(), TestType.Assertion_generator),
                    new ValueColor(((drawColors) 279).ToColor(), TestType.Query_generator),
                    new ValueColor(((drawColors)50).ToColor(), TestType.Task_generator),
                    new ValueColor(((drawColors)94).ToColor(), TestType.Frobbles_generator),
                    new ValueColor(((drawColors)36).ToColor(), TestType.Process_generator)
                },
                typeof(TestType)),
            new GridContextItem("Name", GridDataType.Text, ContextItemType.Generic, false, ((drawColors)204).ToColor(), 161),
            new GridContextItem("Description", GridDataType.Text, ContextItemType.Generic, false, ((drawColors)204).ToColor(), 161)
        };
        /// <summary>
        /// Context menu items for outcomes
        /// </summary>
        private static GridContextItem[] _testOutcomes = new GridContextItem[] {
            new GridContextItem("Prompt", GridDataType.Text, ContextItemType.Generic, false, ((drawColors)204).ToColor(), 161),
            new GridContextItem("Outcomes", GridDataType.Text, ContextItemType.Generic, false, ((drawColors)204).ToColor(), 161),
            new GridContextItem("Pass Outcome", GridDataType.Text, ContextItemType.Generic, false, ((drawColors)204).ToColor(), 161),
            new GridContextItem("Pass Outcome Descriptions", GridDataType.Text, ContextItemType.Generic, false, ((drawColors)204).ToColor(), 161)
        };

        #endregion
        #region Construct

        /// <summary>
        /// Gets the context type of the current view
        /// </summary>
        public override GridContentsType ContentsType { get { return GridContentsType.Tests; } }
        /// <summary>
        /// Gets the available details context items
        /// </summary>
        public static GridContextItem[] TestDetails { get { return _testDetails; } }
        /// <summary>
        /// Gets the available details outcome items
        /// </summary>
        public static GridContextItem[] TestOutcomes { get { return _testOutcomes; } }
        #endregion
        #region Methods
        #region Trees
        /// <summary>
        /// Gets the data grid related trees
        /// </summary>
        /// <param name="tree">The current tree control</param>
        /// <param name="details">The current workbench diagnostic</param>
        /// <param name="selectedContexts">The context menu items</param>
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic details, SelectedObjectGridContextTypeCollection selectedContexts) {
            ProjectData projectData = details != null ? details.Design : null;

            // Procedure
            Node node = new Node("Tests");
            // Node order is fixed: Tests, then optional Project Attributes, then Outcomes.
            tree.Nodes.Add(node);
            ApplySelectedItemsToNode(node, _testDetails);

            // Attributes
            if (projectData != null) {
                // The attribute node is only added when the design has test attributes, so the
                // tree may hold two or three top nodes.
                if (projectData.TestAttributes.Count > 0) {
                    Node projectNode = new Node("Project Attributes");
                    tree.Nodes.Add(projectNode);
                    ApplyAttributesToNode(projectNode, projectData.TestAttributes);
                }
            }

            // Outcome attributes
            Node outcomeNode = new Node("Outcomes");
            tree.Nodes.Add(outcomeNode);
            ApplySelectedItemsToNode(outcomeNode, _testOutcomes);
        }
        /// <summary>
        /// Gets the data grid related trees
        /// </summary>
        /// <param name="tree">The current tree control</param>
        /// <param name="details">The current workbench diagnostic</param>
        /// <param name="selectedContexts">The context menu items</param>
        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic details, SelectedObjectGridContextTypeCollection selectedContexts) {
            ProjectData projectData = details != null ? details.Design : null;

            // Procedure
            Telerik.WinControls.UI.RadTreeNode node = new Telerik.WinControls.UI.RadTreeNode("Tests");
            tree.Nodes.Add(node);
            ApplySelectedItemsToTreeNode(node, _testDetails);

            // Attributes
            if (projectData != null) {
                // Mirrors the Node overload so both tree controls show the same nodes in the same
                // order.
                if (projectData.TestAttributes.Count > 0) {
                    Telerik.WinControls.UI.RadTreeNode projectNode = new Telerik.WinControls.UI.RadTreeNode("Project Attributes");
                    tree.Nodes.Add(projectNode);
                    ApplyAttributesToTreeNode(projectNode, projectData.TestAttributes);
                }
            }

            // Outcome attributes
            Telerik.WinControls.UI.RadTreeNode outcomeNode = new Telerik.WinControls.UI.RadTreeNode("Outcomes");
            tree.Nodes.Add(outcomeNode);
            ApplySelectedItemsToTreeNode(outcomeNode, _testOutcomes);
        }
        #endregion
        #region ExpandTreeNode
        /// <summary>
        /// This can be called when filling the data grid, and if the selected node is not the generic data node, update the data grid columns as required
        /// </summary>
        /// <param name="node">The node that was selected on the tree</param>
        /// <param name="details">The current workbench diagnostic</param>
        public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic details) {
            ProjectData projectData = details != null ? details.Design : null;

            // A null node is ignored; projectData is read above but only used by the "Project
            // Attributes" branch, which assumes it is not null.
            if (node == null) { return; }

            string text = node.Text;

            if (text.Equals("Tests")) { AddRemoveChildren(node, _testDetails); return; }
            // The tree builds its attribute node as "Project Attributes", so this branch is
            // reached only by a node with that exact text.
            if (text.Equals("Project Attributes")) {
                List<ValueTemplate> templates = new List<ValueTemplate>();
                foreach (ValueTemplate template in projectData.Attributes) {
                    // Only templates whose Entity has all flag bits set become attribute children.
                    if (template.Entity.HasAllFlagBits()) { templates.Add(template); }
                }
                AddAttributeChildren(node, templates, projectData);
                return;
            }
            if (text.Equals("Outcomes")) {
                AddRemoveChildren(node, _testOutcomes); return;
            }

            GridContextItem attribute = node.Tag as GridContextItem;
            if (attribute == null) { return; }

            // The node's checked state is read before it flips, so an unchecked node adds its
            // column and a checked one removes it.
            if (!node.Checked) { SelectedColumns.Add(attribute); } else { SelectedColumns.Remove(attribute); }
        }
        /// <summary>
        /// This can be called when filling the data grid, and if the selected node is not the generic data node, update the data grid columns as required
        /// </summary>
        /// <param name="node">The node that was selected on the tree</param>
        /// <param name="details">The current workbench diagnostic</param>
        public override void ApplyNodeSettings(Telerik.WinControls.UI.RadTreeNode node, WorkbenchDiagnostic details) {
            ProjectData projectData = details != null ? details.Design : null;

            if (node == null) { return; }

            string text = node.Text;

            if (text.Equals("Tests")) { AddRemoveChildren(node, _testDetails); return; }
            // Same rule as the Node overload; projectData must not be null when this text is seen.
            if (text.Equals("Project Attributes")) {
                List<ValueTemplate> templates = new List<ValueTemplate>();
                foreach (ValueTemplate template in projectData.Attributes) {
                    if (template.Entity.HasAllFlagBits()) { templates.Add(template); }
                }
                AddAttributeChildren(node, templates, projectData);
                return;
            }
            if (text.Equals("Outcomes")) {
                AddRemoveChildren(node, _testOutcomes); return;
            }

            GridContextItem attribute = node.Tag as GridContextItem;
            if (attribute == null) { return; }

            // As in the Node overload, the checked state before the toggle decides whether the
            // column is added or removed.
            if (!node.Checked) { SelectedColumns.Add(attribute); } else { SelectedColumns.Remove(attribute); }
        }
        #endregion
        #region PreFill
        /// <summary>
        /// This is called by Setup, and can be called manually, to set up the grid prior to fill
        /// </summary>
        /// <param name="grid">The grid being reset ready for the first fill</param>
        public override void ApplyGridSettings(DataGridView grid) {
            // Hidden column holding the test itself
            DataGridViewTextBoxColumn textColumn = new DataGridViewTextBoxColumn();
            textColumn.HeaderText = "Test";
            // This column holds the test object in row slot 0 and stays hidden; selected columns
            // start after it.
            textColumn.Visible = false;

            GridContextItem testItem = new GridContextItem("Test", GridDataType.Text, ContextItemType.Generic, false, ((drawColors)95).ToColor());
            testItem.MaximumAutoColumnWidth = 161;
            textColumn.Tag = testItem;
            textColumn.Width = 5;

            // The hidden column is added before SetupGrid so it stays at index 0, which the fill
            // relies on.
            grid.Columns.Add(textColumn);
            SetupGrid(grid);
        }
        #endregion
        #region PostFill
        /// <summary>
        /// This is called by Setup, and can be called manually, to fill in the grid and execute any required post-fill actions
        /// </summary>
        /// <param name="grid">The grid being setup</param>
        /// <param name="selected">The objects used to fill the grid</param>
        /// <param name="details">The workbench diagnostics</param>
        /// <param name="contextLabel">The context rule of the current grid</param>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 selected, WorkbenchDiagnostic details, string contextLabel) {
            int columnCount;
            GridContextItem contextItem;
            PreFill(grid, out columnCount, out contextItem);

            StringBuilder outcome = new StringBuilder();

            // Only bother if there are some selected
            SelectedTestCollection tests = selected.Tests;
            // The capacity is only a hint; fewer rows than nuTests are added when some fail the
            // context rule.
            int nuTests = tests.Count;

            // With no tests the method returns after PreFill, so the grid keeps the columns set up
            // by PreFill and PostFillAndSelect is never called.
            if (nuTests <= 0) { return; }

            // The column count is taken once before the loop; SelectedColumns must not change
            // while rows are built or indexes shift.
            int nuColumns = SelectedColumns.Count;

            // Setup objects shared between multiple rows
            List<object[]> rowsIncoming = new List<object[]>(nuTests);
            List<bool[]> rowsHeaders = new List<bool[]>(nuTests);

            for (int row = 0; row < nuTests; row++) {
                // Get some standard values
                EVRALIX.Project.Tests.Test test = tests[row];
                TestProcedure procedure = test != null ? test.Procedure : null;

                // Skip tests that are not valid for the context
                if (!ShouldApplyValue(test, contextLabel, contextItem, details)) {
                    continue;
                }

                // Size array holding details
                object[] nuRow = new object[SelectedColumns.Count + 2];
                // Headers has one flag per selected column with no leading slots, so it is indexed
                // by column directly while nuRow is offset by two.
                bool[] headers = new bool[SelectedColumns.Count];
                nuRow[0] = test;
                // The test is dereferenced here with no null check, while the attribute branch
                // below still tests for null.
                nuRow[1] = test.Name;

                // Get the data based on the requested columns
                string columnName;
                ContextItemType type;
                for (int column = 0; column < nuColumns; column++) {
                    // Grid column 0 is the hidden "Test" column added in ApplyGridSettings, so
                    // selected column N is read from grid column N + 1 to skip it.
                    columnName = grid.Columns[column + 1].Name;

                    GridContextItem attributeName = SelectedColumns[column];
                    type = attributeName.ItemType;

                    if (type == ContextItemType.Generic) {
                        // Generic columns with no name are left null in the row rather than
                        // matched against the switch.
                        if (columnName == null) { continue; }

                        switch (columnName) {
                            // Procedure columns are flagged in headers even when the test has no
                            // procedure and the cell stays null.
                            case "Procedure":
                                if (procedure != null) { nuRow[column + 2] = procedure.TestType; }
                                headers[column] = true;
                                break;
                            case "Tree Procedure":
                                if (procedure != null) {
                                    nuRow[column + 2] = procedure.TreeTestType;
                                }
                                headers[column] = true;
                                break;
                            case "Name":
                                // The "Name" column is filled from the test's Name.
                                nuRow[column + 2] = test.Name;
                                break;
                            case "Description":
                                // The "Description" column is filled from the test's Description.
                                nuRow[column + 2] = test.Description;
                                break;
                            // Only the first pass outcome is used; if no outcome is a pass the
                            // cell stays null.
                            case "Outcomes":
                                if (procedure == null) { break; }
                                // Just get the name of the first pass outcome that we come to
                                foreach (TestOutcome pass in procedure.Outcomes) {
                                    if (pass.IsPass) {
                                        nuRow[column + 2] = pass.Name;
                                        break;
                                    }
                                }
                                break;
                            case "Pass Outcome":
                                if (procedure == null) { break; }
                                // Just get the description of the first pass outcome that we come to
                                foreach (TestOutcome pass in procedure.Outcomes) {
                                    if (pass.IsPass) {
                                        nuRow[column + 2] = pass.Description;
                                        break;
                                    }
                                }
                                break;
                            case "Pass Outcome Descriptions":
                                if (procedure == null) { break; }
                                // We want all fail outcome names separated by commas
                                outcome.Clear();
                                for (int index = 0; index < procedure.Outcomes.Count; index++) {
                                    TestOutcome failure = procedure.Outcomes[index];
                                    if (failure.IsPass == false) {
                                        // The separator goes before every name but the first, so
                                        // no trailing ", " is left; with no fail outcomes the cell
                                        // is an empty string, not null.
                                        if (outcome.Length > 0) {
                                            outcome.Append(", ");
                                        }
                                        outcome.Append(failure.Name);
                                    }
                                }
                                nuRow[column + 2] = outcome.ToString();
                                break;
                            case "Pass Outcome Descriptions 2":
                                if (procedure == null) { break; }
                                // We want all fail outcome descriptions separated by commas
                                outcome.Clear();
                                for (int index = 0; index < procedure.Outcomes.Count; index++) {
                                    TestOutcome failure = procedure.Outcomes[index];
                                    if (failure.IsPass == false) {
                                        if (outcome.Length > 0) {
                                            outcome.Append(", ");
                                        }
                                        outcome.Append(failure.Description);
                                    }
                                }
                                nuRow[column + 2] = outcome.ToString();
                                break;
                        }
                    }
                    else if (type == ContextItemType.Attribute) {
                        // An attribute missing from the test leaves the cell null rather than
                        // empty.
                        if (test != null) {
                            Attr attribute = test.Attributes.FindByName(columnName);
                            if (attribute != null) {
                                nuRow[column + 2] = attribute.Value.AttrValue;
                            }
                        }
                        else {
                            nuRow[column + 2] = string.Empty;
                            headers[column] = true;
                        }
                    }
                }

                rowsIncoming.Add(nuRow);
                rowsHeaders.Add(headers);
            }

            // Rows and header flags are handed over together and are matched by position.
            PostFillAndSelect(grid, rowsIncoming, contextItem, columnCount, rowsHeaders);
        }
        /// <summary>
        /// Checks if the requested object matches the context
        /// </summary>
        /// <param name="obj">The requested object</param>
        /// <param name="contextRule">The rule being tested against the object</param>
        /// <param name="contextItem">The context item</param>
        /// <param name="details">The current details object</param>
        /// <returns>True if the object meets all the relevent requirements, false otherwise</returns>
        public override bool ShouldApplyValue(object obj, string contextRule, GridContextItem contextItem, WorkbenchDiagnostic details) {
            // An empty or whitespace rule, or no context item, lets every object through.
            if (string.IsNullOrWhiteSpace(contextRule)) { return true; }

            GridContextItem gridContext = contextItem;
            if (gridContext == null) { return true; }

            // Matching is case-insensitive because both the rule and each compared value are
            // lowered before an exact Equals; no partial matches are made.
            string rule = contextRule.ToLower();

            EVRALIX.Project.Tests.Test test = obj as EVRALIX.Project.Tests.Test;
            TestProcedure procedure;
            string columnName = gridContext.ColumnName;

            // Objects that are not tests never pass once a rule and context item are set.
            if (test == null) { return false; }

            procedure = test.Procedure;

            if (columnName.Equals("Name")) {
                // Name is compared without a null check on test.Name.
                return test.Name.ToLower().Equals(rule);
            }
            else if (columnName.Equals("Procedure")) {
                if (procedure != null) {
                    return gridContext.ValueToString(procedure.TestType).ToLower().Equals(rule);
                }
                else { return false; }
            }
            else if (columnName.Equals("Tree Procedure")) {
                if (procedure != null) {
                    return gridContext.ValueToString(procedure.TreeTestType).ToLower().Equals(rule);
                }
                else { return false; }
            }
            else if (columnName.Equals("Description")) {
                if (procedure != null) {
                    // A procedure with an empty or whitespace description never matches, even a
                    // rule of the same text.
                    if (!string.IsNullOrWhiteSpace(procedure.Description)) {
                        return procedure.Description.ToLower().Equals(rule);
                    }
                }
                return false;
            }
            else { return true; }
        }
        #endregion
        #region DataGridView-Extra events
        /// <summary>
        /// When cell editing ends, we need to update the value held by the visible data based on the changes made
        /// </summary>
        /// <param name="row">The row that changed</param>
        /// <param name="dataItem">The object shown by the row</param>
        /// <param name="item">The context item of the changed column</param>
        /// <param name="newValue">Incoming new value of the cell</param>
        /// <param name="details">Workbench diagnostics holding design data</param>
        public override void FormatRow(DataGridViewRow row, object dataItem, GridContextItem item, object newValue, WorkbenchDiagnostic details) {
            ProjectData projectData = details != null ? details.Design : null;
            EVRALIX.Project.Tests.Test obj = dataItem as EVRALIX.Project.Tests.Test;
            // Edits on rows that do not hold a test, or with no context item, are dropped.
            if ((obj == null) || (item == null)) { return; }

            string columnName = item.ColumnName;
            ContextItemType type = item.ItemType;

            if (type == ContextItemType.Generic) {
                if (columnName.Equals("Name")) {
                    // Non-string values end the method before UpdateRequired is set, so the design
                    // is not marked changed.
                    if (newValue is string) { obj.Name = (string)newValue; }
                    else return;
                    // projectData is used here without a null check, so a name edit needs a design
                    // to be loaded.
                    projectData.UpdateRequired = true;
                }
                else if (columnName.Equals("Description")) {
                    if (newValue is string) {}
                    else return;
                    // The cast only runs once the value is known to be a string.
                    obj.Description = (string)newValue;
                    projectData.UpdateRequired = true;
                }
            }
            else if (type == ContextItemType.Attribute) {
                UpdateAttribute(item, obj.Attributes, newValue, projectData);
            }
        }
        /// <summary>
        /// Once style has been updated for a new grid cell what combinations of free-text, selection etc should
        /// be locked by default
        /// </summary>
        /// <param name="cell">The grid cell to respond to</param>
        /// <param name="value2Set">The object shown by the cell's row</param>
        /// <param name="contextItem">The information required to set the attribute in the schema</param>
        /// <param name="newValue">The value that will be placed in the cell</param>
        /// <param name="details">The desing view that may be needed to perform some operations</param>
        public override void FormatCell(DataGridViewCell cell, object value2Set, GridContextItem contextItem, object newValue, WorkbenchDiagnostic details) {
            ProjectData projectData = details != null ? details.Design : null;
            EVRALIX.Project.Tests.Test obj = value2Set as EVRALIX.Project.Tests.Test;

            if ((obj == null) || (contextItem == null)) { return; }

            string columnName = contextItem.ColumnName;
            ContextItemType type = contextItem.ItemType;

            if (type == ContextItemType.Generic) {
                if (columnName.Equals("Name")) {
                    if (newValue is string) { cell.Value = newValue; }
                }
                else if (columnName.Equals("Description")) {
                    if (newValue is string) { cell.Value = (string)newValue; }
                }
            }
            else if (type == ContextItemType.Attribute) {
                // The attribute is written to the test first and then read back, so the cell shows
                // the stored value rather than the raw input.
                UpdateAttribute(contextItem, obj.Attributes, newValue, projectData);
                Attr attribute = obj.Attributes.FindByName(contextItem.ColumnName);
                if (attribute != null) {
                    cell.Value = attribute.Value.AttrValue;
                }
            }

            // A cell not yet placed in a grid is updated without a redraw.
            if (cell.DataGridView != null) {
                cell.DataGridView.InvalidateCell(cell);
            }
        }
        /// <summary>
        /// After modification of a cells context based content we need to check if it is appropriate to apply any additonal styling
        /// </summary>
        /// <param name="details">The current workbench diagnostic</param>
        /// <param name="cellCollection">The selected grid cells to respond to</param>
        public override void OnCellsSelected(WorkbenchDiagnostic details, DataGridViewSelectedCellCollection cellCollection) {
        }
        #endregion
        #endregion
    }
    #endregion
}
