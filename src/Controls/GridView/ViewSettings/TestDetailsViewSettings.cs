/*
 * Defines the columns a grid can show for test details, and moves values between those details and
 * a WinForms DataGridView. A static constructor builds two column catalogues once. The tree
 * methods list those catalogues, plus the project's test attributes, as nodes, and acting on a
 * leaf node adds its column to SelectedColumns or removes it. ApplyGridSettings puts a hidden
 * column first and the selected columns after it. ApplyGridSelection then builds one row per test
 * detail that passes ShouldApplyValue. Edits come back through FormatRow, which writes to the
 * model, and FormatCell, which sets and refreshes the shown cell. Columns are identified
 * everywhere by comparing their names or header texts with strings resolved through
 * StringResolver, so those keys must stay in step across methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Collections;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Info;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Defaults;
using Telerik.WinControls.UI;
using MessageBox = Telerik.WinControls.RadMessageBox;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    internal partial class TestDetailsViewSettings : AbstractViewSettings
    {
        /// <summary>
        /// Column catalogue for test detail values, filled by the static constructor and shared by
        /// every instance of this class. Positions in the array matter: the constructor attaches
        /// extra behaviour to the elements at index 1 and index 4 after building it, so reordering
        /// the initializer moves that behaviour onto other columns.
        /// </summary>
        private static GridContextItem[] _testDetails;
        /// <summary>
        /// Column catalogue for guided troubleshooting settings, also static and shared. The
        /// constructor attaches ValueToString delegates to indices 0, 1, 2, 3 and 5 after building
        /// the array, so the order of its initializer must match those indices.
        /// </summary>
        private static GridContextItem[] _guidedTroubleshootingDetails;

        /// <summary>
        /// Tells the grid framework that these settings describe the test details view.
        /// </summary>
        public override GridContentsType ContentsType => GridContentsType.TestDetails;

        /// <summary>
        /// Returns the shared array itself, so a caller that changes one of its GridContextItem
        /// elements changes it for every grid that uses these settings.
        /// </summary>
        public static GridContextItem[] TestDetails
        {
            get { return _testDetails; }
        }

        /// <summary>
        /// Returns the shared guided troubleshooting array itself; changes made to its elements are
        /// seen by all users of this class.
        /// </summary>
        public static GridContextItem[] GuidedTroubleshootingDetails
        {
            get { return _guidedTroubleshootingDetails; }
        }

        /// <summary>
        /// Runs once, before the class is first used. It builds both catalogues, taking labels from
        /// StringResolver and colours, enum values and the integer arguments from ResourceArrays,
        /// and then attaches the text converters. If any of these lookups throws, the runtime
        /// reports a TypeInitializationException and every later use of the class fails.
        /// </summary>
        static TestDetailsViewSettings()
        {
            // Shared colour given to the combo and text columns of both catalogues that are built
            // with it.
            Color asterisk = ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(204));
            // Built from the same resource value for all three channels, so it is always a shade
            // of grey. Color.FromArgb throws if that value falls outside 0 to 255.
            Color lightGray = Color.FromArgb(ResourceArrays.GetInt32Element(241), ResourceArrays.GetInt32Element(241), ResourceArrays.GetInt32Element(241));

            // Seven columns in this order: a boolean column with a colour for true and one for
            // false, a text column, two combo columns that each list twelve TestType values with
            // one ValueColor per value in the same order, a combo column with no value list, and
            // two text columns that take an extra integer from ResourceArrays.
            _testDetails = new GridContextItem[]
            {
                new GridContextItem(StringResolver.GetString(96311), GridDataType.Boolean,
                    ContextItemType.Value, false, ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(29)),
                    new object[]
                    {
                        true,
                        false
                    },
                    new ValueColor[]
                    {
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(29)), true),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(50)), false)
                    },
                    typeof(bool)),
                new GridContextItem(StringResolver.GetString(96257), GridDataType.Text, ContextItemType.Value, false),
                new GridContextItem(StringResolver.GetString(94500), GridDataType.ComboBox,
                    ContextItemType.Value,
                    true, lightGray,
                    new object[]
                    {
                        (TestType)(byte)ResourceArrays.GetInt32Element(28),
                        (TestType)(byte)ResourceArrays.GetInt32Element(32),
                        (TestType)(byte)ResourceArrays.GetInt32Element(25),
                        (TestType)(byte)ResourceArrays.GetInt32Element(48),
                        (TestType)(byte)ResourceArrays.GetInt32Element(49),
                        (TestType)(byte)ResourceArrays.GetInt32Element(22),
                        (TestType)(byte)ResourceArrays.GetInt32Element(33),
                        (TestType)(byte)ResourceArrays.GetInt32Element(0),
                        (TestType)(byte)ResourceArrays.GetInt32Element(18),
                        (TestType)(byte)ResourceArrays.GetInt32Element(20),
                        (TestType)(byte)ResourceArrays.GetInt32Element(2),
                        (TestType)(byte)ResourceArrays.GetInt32Element(1)
                    },
                    new ValueColor[]
                    {
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(29)), (TestType)(byte)ResourceArrays.GetInt32Element(28)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(204)), (TestType)(byte)ResourceArrays.GetInt32Element(32)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(0)), (TestType)(byte)ResourceArrays.GetInt32Element(25)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(91)), (TestType)(byte)ResourceArrays.GetInt32Element(48)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(82)), (TestType)(byte)ResourceArrays.GetInt32Element(49)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(95)), (TestType)(byte)ResourceArrays.GetInt32Element(22)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(90)), (TestType)(byte)ResourceArrays.GetInt32Element(33)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(58)), (TestType)(byte)ResourceArrays.GetInt32Element(0)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(279)), (TestType)(byte)ResourceArrays.GetInt32Element(18)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(50)), (TestType)(byte)ResourceArrays.GetInt32Element(20)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(94)), (TestType)(byte)ResourceArrays.GetInt32Element(2)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(36)), (TestType)(byte)ResourceArrays.GetInt32Element(1))
                    },
                    typeof(TestType)),
                new GridContextItem(StringResolver.GetString(94517), GridDataType.ComboBox,
                    ContextItemType.Value,
                    true, lightGray,
                    new object[]
                    {
                        (TestType)(byte)ResourceArrays.GetInt32Element(28),
                        (TestType)(byte)ResourceArrays.GetInt32Element(32),
                        (TestType)(byte)ResourceArrays.GetInt32Element(25),
                        (TestType)(byte)ResourceArrays.GetInt32Element(48),
                        (TestType)(byte)ResourceArrays.GetInt32Element(49),
                        (TestType)(byte)ResourceArrays.GetInt32Element(22),
                        (TestType)(byte)ResourceArrays.GetInt32Element(33),
                        (TestType)(byte)ResourceArrays.GetInt32Element(0),
                        (TestType)(byte)ResourceArrays.GetInt32Element(18),
                        (TestType)(byte)ResourceArrays.GetInt32Element(20),
                        (TestType)(byte)ResourceArrays.GetInt32Element(2),
                        (TestType)(byte)ResourceArrays.GetInt32Element(1)
                    },
                    new ValueColor[]
                    {
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(29)), (TestType)(byte)ResourceArrays.GetInt32Element(28)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(204)), (TestType)(byte)ResourceArrays.GetInt32Element(32)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(0)), (TestType)(byte)ResourceArrays.GetInt32Element(25)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(91)), (TestType)(byte)ResourceArrays.GetInt32Element(48)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(82)), (TestType)(byte)ResourceArrays.GetInt32Element(49)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(95)), (TestType)(byte)ResourceArrays.GetInt32Element(22)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(90)), (TestType)(byte)ResourceArrays.GetInt32Element(33)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(58)), (TestType)(byte)ResourceArrays.GetInt32Element(0)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(279)), (TestType)(byte)ResourceArrays.GetInt32Element(18)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(50)), (TestType)(byte)ResourceArrays.GetInt32Element(20)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(94)), (TestType)(byte)ResourceArrays.GetInt32Element(2)),
                        new ValueColor(ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(36)), (TestType)(byte)ResourceArrays.GetInt32Element(1))
                    },
                    typeof(TestType)),
                new GridContextItem(StringResolver.GetString(94930), GridDataType.ComboBox, ContextItemType.Value, false, asterisk),
                new GridContextItem(StringResolver.GetString(85466), GridDataType.Text, ContextItemType.Value, false, asterisk, ResourceArrays.GetInt32Element(161)),
                new GridContextItem(StringResolver.GetString(85294), GridDataType.Text, ContextItemType.Value, false, asterisk, ResourceArrays.GetInt32Element(161))
            };

            // Index 1 is the plain text column. Marking it as a selection column and giving it
            // this converter lets a cell that holds an InfoDesign object show that design's name.
            _testDetails[1].IsSelection = true;
            // The is test is false for null, so a null value or any object other than an
            // InfoDesign shows as empty text instead of throwing.
            _testDetails[1].ValueToString = delegate (object id)
            {
                if (!(id is InfoDesign))
                    return string.Empty;

                return ((InfoDesign)id).Name;
            };

            // Index 4 is the combo column that was built without a value list. Its converter shows
            // a ViewPanelLayout by Name, the same kind of object that ApplyGridSelection loads
            // into a layout column's ComboBoxItems.
            _testDetails[4].IsSelection = true;
            _testDetails[4].ValueToString = delegate (object sv)
            {
                if (!(sv is ViewPanelLayout))
                    return string.Empty;

                return ((ViewPanelLayout)sv).Name;
            };

            // Eleven columns: five combo columns, each listing values of one enum (description
            // type, test behaviour, retest behaviour, parameter behaviour and button icon) with an
            // empty ValueColor array, then six text and colour columns that use the shared colour.
            _guidedTroubleshootingDetails = new[]
            {
                new GridContextItem(StringResolver.GetString(84059), GridDataType.ComboBox,
                    ContextItemType.Value,
                    false, asterisk,
                    new object[]
                    {
                        (GuidedTroubleshootingDescriptionType)ResourceArrays.GetInt32Element(0),
                        (GuidedTroubleshootingDescriptionType)ResourceArrays.GetInt32Element(2),
                        (GuidedTroubleshootingDescriptionType)ResourceArrays.GetInt32Element(1)
                    }, new ValueColor[0], typeof(GuidedTroubleshootingDescriptionType)),
                new GridContextItem(StringResolver.GetString(83195), GridDataType.ComboBox, ContextItemType.Value, false, asterisk,
                    new object[]
                    {
                        (TestBehavior)ResourceArrays.GetInt32Element(1),
                        (TestBehavior)ResourceArrays.GetInt32Element(0),
                        (TestBehavior)ResourceArrays.GetInt32Element(18),
                        (TestBehavior)ResourceArrays.GetInt32Element(2),
                        (TestBehavior)ResourceArrays.GetInt32Element(20)
                    }, new ValueColor[0], typeof(TestBehavior)),
                new GridContextItem(StringResolver.GetString(83907), GridDataType.ComboBox, ContextItemType.Value, false, asterisk,
                    new object[]
                    {
                        (RetestBehavior)ResourceArrays.GetInt32Element(20),
                        (RetestBehavior)ResourceArrays.GetInt32Element(0),
                        (RetestBehavior)ResourceArrays.GetInt32Element(18),
                        (RetestBehavior)ResourceArrays.GetInt32Element(2),
                        (RetestBehavior)ResourceArrays.GetInt32Element(1)
                    }, new ValueColor[0], typeof(RetestBehavior)),
                new GridContextItem(StringResolver.GetString(83928), GridDataType.ComboBox, ContextItemType.Value, false,
                    asterisk,
                    new object[]
                    {
                        (TestParameterBehavior)ResourceArrays.GetInt32Element(1),
                        (TestParameterBehavior)ResourceArrays.GetInt32Element(0)
                    }, new ValueColor[0], typeof(TestParameterBehavior)),
                new GridContextItem(StringResolver.GetString(87840), GridDataType.ComboBox, ContextItemType.Value, false, asterisk,
                    new object[]
                    {
                        (ButtonIconType)ResourceArrays.GetInt32Element(1),
                        (ButtonIconType)ResourceArrays.GetInt32Element(2),
                        (ButtonIconType)ResourceArrays.GetInt32Element(0),
                        (ButtonIconType)ResourceArrays.GetInt32Element(18)
                    }, new ValueColor[0], typeof(ButtonIconType)),
                new GridContextItem(StringResolver.GetString(86824), GridDataType.Text, ContextItemType.Value, false, asterisk),
                new GridContextItem(StringResolver.GetString(77709), GridDataType.Color, ContextItemType.Value, false, asterisk),
                new GridContextItem(StringResolver.GetString(77568), GridDataType.Text, ContextItemType.Value, false, asterisk),
                new GridContextItem(StringResolver.GetString(77646), GridDataType.Text, ContextItemType.Value, false, asterisk),
                new GridContextItem(StringResolver.GetString(77658), GridDataType.Color, ContextItemType.Value, false, asterisk),
                new GridContextItem(StringResolver.GetString(75959), GridDataType.Text, ContextItemType.Value, false, asterisk),
            };

            // Gives the description-type combo its display text. ShouldApplyValue filters through
            // gci.ValueToString, so filtering matches the same text the combo shows.
            _guidedTroubleshootingDetails[0].ValueToString =
                delegate (object sv)
                {
                    if (!(sv is GuidedTroubleshootingDescriptionType))
                        return string.Empty;

                    return GuidedTroubleshootingDescriptionTypeExtensions.GetDescription((GuidedTroubleshootingDescriptionType)sv);
                };

            // Shows a TestBehavior through its display value. Any other value, null included,
            // becomes empty text.
            _guidedTroubleshootingDetails[1].ValueToString =
                delegate (object sv)
                {
                    if (!(sv is TestBehavior))
                        return string.Empty;

                    return TestBehaviorExtensions.GetDisplayValue((TestBehavior)sv);
                };

            // Same pattern for RetestBehavior, using its own display value.
            _guidedTroubleshootingDetails[2].ValueToString =
                delegate (object sv)
                {
                    if (!(sv is RetestBehavior))
                        return string.Empty;

                    return RetestBehaviorExtensions.GetDisplayValue((RetestBehavior)sv);
                };

            // Same pattern for TestParameterBehavior. Here the display text comes from
            // TestParameterBehaviorClass rather than from an extensions class.
            _guidedTroubleshootingDetails[3].ValueToString =
                delegate (object sv)
                {
                    if (!(sv is TestParameterBehavior))
                        return string.Empty;

                    return TestParameterBehaviorClass.GetDisplayValue((TestParameterBehavior)sv);
                };

            // Index 5 is the first text column after the five combos. It uses the shared ToText
            // handler, which turns null into empty text and anything else into its ToString. The
            // ButtonIconType combo at index 4 gets no converter here.
            _guidedTroubleshootingDetails[5].ValueToString = new ToStringDelegate(ValueToStringHandlers.Instance.ToText);
        }

        /// <summary>
        /// Returns the Name of an InfoDesign and empty text for anything else, null included. This
        /// is the same rule as the delegate on index 1 of the test detail catalogue.
        /// </summary>
        private static string InfoDesignToString(object value)
        {
            if (value is InfoDesign)
                return ((InfoDesign)value).Name;
            return string.Empty;
        }

        /// <summary>
        /// Returns the Name of a ViewPanelLayout and empty text for anything else, null included,
        /// matching the delegate on index 4.
        /// </summary>
        private static string ScreenLayoutToString(object value)
        {
            if (value is ViewPanelLayout)
                return ((ViewPanelLayout)value).Name;
            return string.Empty;
        }

        /// <summary>
        /// Fills the older TreeControl picker. It adds two fixed group nodes, one per catalogue, in
        /// that order, and adds a third group for project test attributes only when a design is
        /// loaded and has at least one attribute.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic design, SelectedObjectGridContextTypeCollection selectedColumns)
        {
            // The diagnostic can be null when there is no design. projectData is then null and the
            // attribute group is left out.
            ProjectData projectData = design != null ? design.Design : null;

            Node tests = new Node(StringResolver.GetString(74957));
            tree.Nodes.Add(tests);
            ApplySelectedItemsToNode(tests, _testDetails);

            Node guided = new Node(StringResolver.GetString(75812));
            tree.Nodes.Add(guided);
            ApplySelectedItemsToNode(guided, _guidedTroubleshootingDetails);

            // Both parts of the condition must hold, so an empty TestAttributes collection also
            // leaves out the attribute group node.
            if (projectData != null && projectData.TestAttributes.Count > 0)
            {
                Node general = new Node(StringResolver.GetString(75715));
                tree.Nodes.Add(general);
                ApplyAttributesToNode(general, projectData.TestAttributes);
            }
        }

        /// <summary>
        /// Same three-group layout for the Telerik RadTreeView. It uses its own resource strings
        /// for the header texts and its own ApplyXxxToTreeNode helpers.
        /// </summary>
        public override void ApplyTreeSettings(RadTreeView tree, WorkbenchDiagnostic design, SelectedObjectGridContextTypeCollection selectedColumns)
        {
            // A null diagnostic leaves projectData null, which removes the attribute group below.
            ProjectData projectData = design != null ? design.Design : null;

            RadTreeNode tests = new RadTreeNode(StringResolver.GetString(81093));
            tree.Nodes.Add(tests);
            ApplySelectedItemsToTreeNode(tests, _testDetails);

            RadTreeNode guided = new RadTreeNode(StringResolver.GetString(74152));
            tree.Nodes.Add(guided);
            ApplySelectedItemsToTreeNode(guided, _guidedTroubleshootingDetails);

            if (projectData != null && projectData.TestAttributes.Count > 0)
            {
                RadTreeNode general = new RadTreeNode(StringResolver.GetString(81096));
                tree.Nodes.Add(general);
                ApplyAttributesToTreeNode(general, projectData.TestAttributes);
            }
        }

        /// <summary>
        /// Handles an action on a node of the older tree. A group header, recognised by its text,
        /// rebuilds its children from a catalogue or from the project's attribute templates. A leaf
        /// node whose Tag is a GridContextItem changes SelectedColumns: a checked node's column is
        /// removed and an unchecked node's column is added.
        /// </summary>
        public override void ApplyNodeSettings(Node item, WorkbenchDiagnostic design)
        {
            ProjectData projectData = design != null ? design.Design : null;
            // projectData has already been computed from design, but nothing else runs for a null
            // node.
            if (item == null)
                return;

            string text = item.Text;
            if (text == StringResolver.GetString(80950))
            {
                AddRemoveChildren(item, _testDetails);
                return;
            }
            if (text == StringResolver.GetString(81688))
            {
                AddRemoveChildren(item, _guidedTroubleshootingDetails);
                return;
            }
            // The attribute group takes its children from projectData.Attributes, keeping only
            // templates whose Entity passes HasAllFlagBits. The filtered list and the project are
            // then passed to AddAttributeChildren.
            if (text == StringResolver.GetString(80034))
            {
                List<ValueTemplate> templates = new List<ValueTemplate>();
                // The using block disposes the enumerator even if MoveNext or the flag test throws
                // partway through the list.
                using (IEnumerator<ValueTemplate> enumerator = projectData.Attributes.GetTemplateEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ValueTemplate template = enumerator.Current;
                        if (EntityTypeExtensions.HasAllFlagBits(template.Entity))
                            templates.Add(template);
                    }
                }
                AddAttributeChildren(item, templates, projectData);
                return;
            }

            // A node whose Tag is not a GridContextItem, such as a header with unmatched text,
            // ends here without changing SelectedColumns.
            GridContextItem column = item.Tag as GridContextItem;
            if (column == null)
                return;

            // The Checked state read here decides the direction of the change. A node already
            // checked has its column taken out, and an unchecked one has its column put in.
            if (item.Checked)
                SelectedColumns.Remove(column);
            else
                SelectedColumns.Add(column);
        }

        /// <summary>
        /// RadTreeView counterpart of the method above, with the same three steps: rebuild group
        /// children, filter attribute templates, or toggle a column in SelectedColumns. It matches
        /// group headers against its own resource strings.
        /// </summary>
        public override void ApplyNodeSettings(RadTreeNode item, WorkbenchDiagnostic design)
        {
            ProjectData projectData = design != null ? design.Design : null;
            if (item == null)
                return;

            string text = item.Text;
            if (text == StringResolver.GetString(79478))
            {
                AddRemoveChildren(item, _testDetails);
                return;
            }
            if (text == StringResolver.GetString(79796))
            {
                AddRemoveChildren(item, _guidedTroubleshootingDetails);
                return;
            }
            if (text == StringResolver.GetString(79665))
            {
                List<ValueTemplate> templates = new List<ValueTemplate>();
                // Templates are filtered with HasAllFlagBits on Entity exactly as in the older
                // tree version, so both pickers offer the same attributes.
                using (IEnumerator<ValueTemplate> enumerator = projectData.Attributes.GetTemplateEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ValueTemplate template = enumerator.Current;
                        if (EntityTypeExtensions.HasAllFlagBits(template.Entity))
                            templates.Add(template);
                    }
                }
                AddAttributeChildren(item, templates, projectData);
                return;
            }

            // Nodes without a GridContextItem tag are ignored, as in the older tree overload.
            GridContextItem column = item.Tag as GridContextItem;
            if (column == null)
                return;

            if (item.Checked)
                SelectedColumns.Remove(column);
            else
                SelectedColumns.Add(column);
        }

        /// <summary>
        /// Puts a hidden text column at grid index 0, then the selected columns after it. Because
        /// of this, selected column k sits at grid index k+1, which ApplyGridSelection, FormatCell
        /// and OnCellsSelected all rely on. The hidden column also gets a GridContextItem Tag,
        /// because FormatRow and UpdateButtonTextForBehavior cast the Tag of every column to
        /// GridContextItem.
        /// </summary>
        public override void ApplyGridSettings(DataGridView grid)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.HeaderText = StringResolver.GetString(69572);
            column.Visible = false;
            column.Tag = new GridContextItem(StringResolver.GetString(69572), GridDataType.Text, ContextItemType.Value, false, ColorsExtensions.ToColor((Colors)ResourceArrays.GetInt32Element(95)));
            column.Width = ResourceArrays.GetInt32Element(5);
            grid.Columns.Add(column);
            // Must run after the hidden column is added, so that the selected columns follow it in
            // grid order.
            AddSelectedColumns(grid);
        }

        /// <summary>
        /// Builds the grid rows. PreFill reports how many context items there are and which item is
        /// selected. The combo lists of the design and layout columns are then refreshed, and one
        /// row is built for each test detail that ShouldApplyValue accepts. Finally
        /// PostFillAndSelect receives the rows together with their bold flags.
        /// </summary>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 selectedObjects, WorkbenchDiagnostic wd, string filter)
        {
            int contextItemsCount;
            GridContextItem selected;
            PreFill(grid, out contextItemsCount, out selected);
            SelectedTestDetailsCollection testDetails = selectedObjects.TestDetails;
            int count = testDetails.Count;
            // An empty selection returns right after PreFill, so PostFillAndSelect is not called
            // in that case.
            if (count <= 0)
                return;
            int columnCount = SelectedColumns.Count;
            List<object[]> contents = new List<object[]>(count);
            List<bool[]> boldContents = new List<bool[]>(count);
            // Refreshes combo lists in place before any rows are built, so the editors offer only
            // what wd holds now. Clear comes first, so running this method again does not
            // duplicate entries.
            for (int i = 0; i < columnCount; i++)
            {
                GridContextItem item = SelectedColumns[i];
                string columnName = item.ColumnName;
                if (columnName == StringResolver.GetString(69378))
                {
                    item.ComboBoxItems.Clear();
                    using (IEnumerator<InfoDesign> designEnumerator = wd.InfoDesigns.GetDesignEnumerator())
                    {
                        while (designEnumerator.MoveNext())
                        {
                            InfoDesign infoDesign = designEnumerator.Current;
                            // Only designs whose InfoType, read as a byte, equals 1 are offered in
                            // the design combo. All others are skipped.
                            if ((byte)infoDesign.InfoType == 1)
                            {
                                item.ComboBoxItems.Add(infoDesign);
                            }
                        }
                    }
                }
                else if (columnName == StringResolver.GetString(67261))
                {
                    item.ComboBoxItems.Clear();
                    // Unlike the design list, every layout in wd is added without a filter.
                    using (IEnumerator<ViewPanelLayout> layoutEnumerator = wd.Layouts.GetEnumerator())
                    {
                        while (layoutEnumerator.MoveNext())
                        {
                            ViewPanelLayout layout = layoutEnumerator.Current;
                            item.ComboBoxItems.Add(layout);
                        }
                    }
                }
            }

            // Read once before the loop. The parameter behaviour column depends on its
            // ParameterBehaviorSource and ParameterAttribute.
            TestDefaults testDefaults = wd.TestDefaults;
            // Each test detail is tested against the filter and the selected context item, and
            // only the ones that pass produce a row.
            for (int j = 0; j < count; j++)
            {
                EVRALIX.Project.Tests.TestDetails details = testDetails[j];
                Test test = details.Test;
                // A detail with no Test, or a Test with no Procedure, leaves testProcedure null.
                // The test type columns then leave their slots null.
                TestProcedure testProcedure = test != null ? test.Procedure : null;
                if (ShouldApplyValue(details, filter, selected, wd))
                {
                    // Row layout: slot 0 holds the TestDetails object itself, slot 1 its name, and
                    // slot k+2 the value for selected column k. boldItems has one flag per
                    // selected column, at index k. For example, three selected columns give a row
                    // of five slots and three flags.
                    object[] row = new object[SelectedColumns.Count + 2];
                    bool[] boldItems = new bool[SelectedColumns.Count];
                    row[0] = details;
                    row[1] = details.Name;
                    for (int k = 0; k < columnCount; k++)
                    {
                        // Reads the header of grid column k+1 because of the hidden column at
                        // index 0. This assumes the grid's columns follow SelectedColumns in the
                        // same order.
                        string text = grid.Columns[k + 1].HeaderText;
                        GridContextItem columnItem = SelectedColumns[k];
                        ContextItemType itemType = columnItem.ItemType;
                        // Columns that are not value columns are handled here and then skipped. An
                        // attribute column takes the test attribute whose name equals the header.
                        // If the test is missing, the cell is empty and bold. If the attribute is
                        // missing, or the column is of another type, the slot stays null.
                        if (itemType != ContextItemType.Value)
                        {
                            if (itemType == ContextItemType.Attribute)
                            {
                                if (test != null)
                                {
                                    Attr attr = test.Attributes.FindByName(text);
                                    if (attr != null)
                                        row[k + 2] = attr.Value.AttrValue;
                                }
                                else
                                {
                                    row[k + 2] = string.Empty;
                                    boldItems[k] = true;
                                }
                            }
                            continue;
                        }

                        // A column with a null header matches none of the cases below, so its slot
                        // stays null.
                        if (text == null)
                            continue;

                        if (text == StringResolver.GetString(67216))
                        {
                            row[k + 2] = details.DefaultName;
                        }
                        else if (text == StringResolver.GetString(67518))
                        {
                            row[k + 2] = details.Button1Text;
                        }
                        else if (text == StringResolver.GetString(67473))
                        {
                            row[k + 2] = details.Button2Text;
                        }
                        else if (text == StringResolver.GetString(69378))
                        {
                            // The design is looked up by name and the object is placed in the row,
                            // so the converter on the column shows its name. An unknown name gives
                            // empty text. The cell is bold either way.
                            InfoDesign value = wd.InfoDesigns.FindByName(details.InfoDesignName);
                            if (value != null)
                                row[k + 2] = value;
                            else
                                row[k + 2] = string.Empty;
                            boldItems[k] = true;
                        }
                        else if (text == StringResolver.GetString(67578))
                        {
                            row[k + 2] = details.ButtonIcon;
                        }
                        else if (text == StringResolver.GetString(66088))
                        {
                            row[k + 2] = details.Description;
                        }
                        else if (text == StringResolver.GetString(67261))
                        {
                            // The layout is looked up by ID. An ID that wd does not know gives
                            // empty text, and the cell is bold in both cases.
                            ViewPanelLayout layout = wd.Layouts.FindById(details.ScreenLayoutID);
                            if (layout != null)
                                row[k + 2] = layout;
                            else
                                row[k + 2] = string.Empty;
                            boldItems[k] = true;
                        }
                        else if (text == StringResolver.GetString(72207))
                        {
                            row[k + 2] = details.TestBehavior;
                        }
                        else if (text == StringResolver.GetString(72294))
                        {
                            row[k + 2] = details.GuidedTroubleshootingDescriptionType;
                        }
                        else if (text == StringResolver.GetString(123102))
                        {
                            row[k + 2] = details.Button1IconFile;
                        }
                        else if (text == StringResolver.GetString(123815))
                        {
                            row[k + 2] = details.Button2IconFile;
                        }
                        else if (text == StringResolver.GetString(130330))
                        {
                            row[k + 2] = details.Button1TextColor;
                        }
                        else if (text == StringResolver.GetString(130705))
                        {
                            row[k + 2] = details.Button2TextColor;
                        }
                        else if (text == StringResolver.GetString(130361))
                        {
                            // When ParameterBehaviorSource is 0, the behaviour comes from the test
                            // attribute named by the defaults. Its text is tried with TryParse,
                            // then TryParseLegacy, and the stored ParameterBehavior is used if
                            // both fail. Such cells are not bold. Any other source shows the
                            // stored value in bold.
                            if (testDefaults.ParameterBehaviorSource == 0)
                            {
                                // With no test, or no attribute of that name, attrText stays
                                // empty, and the two parsers receive an empty string.
                                Attr attr = test != null ? test.Attributes.FindByName(testDefaults.ParameterAttribute) : null;
                                string attrText = string.Empty;
                                if (attr != null)
                                    attrText = attr.ToString();
                                TestParameterBehavior behavior;
                                if (TestParameterBehaviorClass.TryParse(attrText, out behavior))
                                    row[k + 2] = behavior;
                                else if (TestParameterBehaviorClass.TryParseLegacy(attrText, out behavior))
                                    row[k + 2] = behavior;
                                else
                                    row[k + 2] = details.ParameterBehavior;
                                boldItems[k] = false;
                            }
                            else
                            {
                                row[k + 2] = details.ParameterBehavior;
                                boldItems[k] = true;
                            }
                        }
                        else if (text == StringResolver.GetString(73038))
                        {
                            // Test type and tree test type come from the procedure and are always
                            // shown in bold. Without a procedure the slot stays null but is still
                            // marked bold.
                            if (testProcedure != null)
                                row[k + 2] = testProcedure.TestType;
                            boldItems[k] = true;
                        }
                        else if (text == StringResolver.GetString(72084))
                        {
                            if (testProcedure != null)
                                row[k + 2] = testProcedure.TreeTestType;
                            boldItems[k] = true;
                        }
                        else if (text == StringResolver.GetString(123824))
                        {
                            row[k + 2] = details.RetestBehavior;
                        }
                        else if (text == StringResolver.GetString(130955))
                        {
                            // The prompt comes from the Test, so a detail without a test leaves
                            // this slot null.
                            if (test != null)
                                row[k + 2] = test.Prompt;
                        }
                    }

                    // Both lists get one entry per accepted detail, in the same order, so index i
                    // refers to the same row in contents and in boldContents.
                    contents.Add(row);
                    boldContents.Add(boldItems);
                }
            }

            PostFillAndSelect(grid, contents, selected, contextItemsCount, boldContents);
        }

        /// <summary>
        /// Decides whether a row for item matches filter in the column gci. A blank or whitespace
        /// filter, or a null gci, passes any item, even one that is not a TestDetails. Otherwise
        /// the item must be a TestDetails with a Test. Then the normalised filter is matched with
        /// TextMatcher.Contains against the normalised text of the named column. Column names not
        /// listed below, and a null name, pass.
        /// </summary>
        public override bool ShouldApplyValue(object item, string filter, GridContextItem gci, WorkbenchDiagnostic wd)
        {
            if (string.IsNullOrWhiteSpace(filter))
                return true;
            if (gci == null)
                return true;

            // Both sides go through the same normalisation before matching, so matching follows
            // whatever TextNormalizer.Normalize does to case and spacing.
            string normalizedFilter = TextNormalizer.Normalize(filter);
            string columnName = gci.ColumnName;
            EVRALIX.Project.Tests.TestDetails testDetails = item as EVRALIX.Project.Tests.TestDetails;
            // Items of any other type fail once a filter and column are given, because no column
            // text can be taken from them.
            if (testDetails == null)
                return false;
            Test test = testDetails.Test;
            if (test == null)
                return false;
            TestProcedure testProcedure = test.Procedure;
            // Reached only by a detail with a Test. Such an item passes when the column has no
            // name.
            if (columnName == null)
                return true;

            if (columnName == StringResolver.GetString(129132))
                return TextMatcher.Contains(TextNormalizer.Normalize(testDetails.Name), normalizedFilter);

            // Enum-valued columns are turned into text with the column's own ValueToString before
            // matching. Without a procedure, the test type columns always fail.
            if (columnName == StringResolver.GetString(129464))
            {
                if (testProcedure != null)
                    return TextMatcher.Contains(TextNormalizer.Normalize(gci.ValueToString(testProcedure.TestType)), normalizedFilter);
                return false;
            }

            // XmlConvert.ToString gives "true" or "false" for a bool, so the filter is matched
            // against one of those two words after normalisation.
            if (columnName == StringResolver.GetString(129422))
            {
                bool defaultName = testDetails.DefaultName;
                return TextMatcher.Contains(TextNormalizer.Normalize(XmlConvert.ToString(defaultName)), normalizedFilter);
            }

            // Blank button texts, design names and icon files never match, even though a blank
            // value might otherwise pass a plain substring test.
            if (columnName == StringResolver.GetString(129439))
            {
                if (!string.IsNullOrWhiteSpace(testDetails.Button1Text))
                    return TextMatcher.Contains(TextNormalizer.Normalize(testDetails.Button1Text), normalizedFilter);
                return false;
            }

            if (columnName == StringResolver.GetString(129490))
            {
                if (!string.IsNullOrWhiteSpace(testDetails.Button2Text))
                    return TextMatcher.Contains(TextNormalizer.Normalize(testDetails.Button2Text), normalizedFilter);
                return false;
            }

            if (columnName == StringResolver.GetString(129332))
            {
                if (!string.IsNullOrWhiteSpace(testDetails.InfoDesignName))
                    return TextMatcher.Contains(TextNormalizer.Normalize(testDetails.InfoDesignName), normalizedFilter);
                return false;
            }

            if (columnName == StringResolver.GetString(128001))
                return TextMatcher.Contains(TextNormalizer.Normalize(gci.ValueToString(testDetails.ButtonIcon)), normalizedFilter);

            // The description for filtering comes from the test's procedure, not from the
            // TestDetails. A missing procedure or a blank description fails.
            if (columnName == StringResolver.GetString(128961))
            {
                if (testProcedure != null && !string.IsNullOrWhiteSpace(testProcedure.Description))
                    return TextMatcher.Contains(TextNormalizer.Normalize(testProcedure.Description), normalizedFilter);
                return false;
            }

            // A layout ID that wd does not know fails the filter, since there is no name to match.
            if (columnName == StringResolver.GetString(116432))
            {
                ViewPanelLayout layout = wd.Layouts.FindById(testDetails.ScreenLayoutID);
                if (layout != null)
                    return TextMatcher.Contains(TextNormalizer.Normalize(layout.Name), normalizedFilter);
                return false;
            }

            if (columnName == StringResolver.GetString(115071))
                return TextMatcher.Contains(TextNormalizer.Normalize(gci.ValueToString(testDetails.TestBehavior)), normalizedFilter);

            if (columnName == StringResolver.GetString(115616))
                return TextMatcher.Contains(TextNormalizer.Normalize(gci.ValueToString(testDetails.GuidedTroubleshootingDescriptionType)), normalizedFilter);

            if (columnName == StringResolver.GetString(122739))
            {
                if (!string.IsNullOrWhiteSpace(testDetails.Button1IconFile))
                    return TextMatcher.Contains(TextNormalizer.Normalize(testDetails.Button1IconFile), normalizedFilter);
                return false;
            }

            if (columnName == StringResolver.GetString(121245))
            {
                if (!string.IsNullOrWhiteSpace(testDetails.Button2IconFile))
                    return TextMatcher.Contains(TextNormalizer.Normalize(testDetails.Button2IconFile), normalizedFilter);
                return false;
            }

            if (columnName == StringResolver.GetString(128987))
            {
                if (testProcedure != null)
                    return TextMatcher.Contains(TextNormalizer.Normalize(gci.ValueToString(testProcedure.TreeTestType)), normalizedFilter);
                return false;
            }

            if (columnName == StringResolver.GetString(119864))
                return TextMatcher.Contains(TextNormalizer.Normalize(gci.ValueToString(testDetails.RetestBehavior)), normalizedFilter);

            if (columnName == StringResolver.GetString(119909))
                return TextMatcher.Contains(TextNormalizer.Normalize(gci.ValueToString(testDetails.ParameterBehavior)), normalizedFilter);

            // Columns that no case recognises do not restrict the result.
            return true;
        }

        /// <summary>
        /// Writes an edited value, passed in parameter, back into the TestDetails shown in the row.
        /// Typed values are stored as they are, and strings are parsed where the column holds an
        /// enum or a bool. Values of any other type are ignored. Attribute columns are handed to
        /// UpdateAttribute. Of the direct writes, only Description and Prompt mark
        /// projectData.UpdateRequired.
        /// </summary>
        public override void FormatRow(DataGridViewRow row, object value, GridContextItem gci, object parameter, WorkbenchDiagnostic wd)
        {
            ProjectData projectData = wd != null ? wd.Design : null;
            EVRALIX.Project.Tests.TestDetails testDetails = value as EVRALIX.Project.Tests.TestDetails;
            if (testDetails == null || gci == null)
                return;

            string columnName = gci.ColumnName;
            ContextItemType itemType = gci.ItemType;
            // A column that is neither a value nor an attribute column changes nothing.
            if (itemType != ContextItemType.Value)
            {
                if (itemType == ContextItemType.Attribute)
                {
                    Test test = testDetails.Test;
                    if (test != null)
                        UpdateAttribute(gci, test.Attributes, parameter, projectData);
                }
                return;
            }

            // A name edit also clears DefaultName and sets that row's default-name cell to false,
            // so the grid agrees with the model. Finding that cell casts the Tag of every column,
            // including the hidden one, to GridContextItem.
            if (columnName == StringResolver.GetString(109654))
            {
                if (!(parameter is string))
                    return;
                testDetails.Name = (string)parameter;
                testDetails.DefaultName = false;
                foreach (DataGridViewColumn column in row.DataGridView.Columns)
                {
                    if (((GridContextItem)column.Tag).ColumnName == StringResolver.GetString(109986))
                    {
                        row.Cells[column.Index].Value = false;
                        return;
                    }
                }
            }
            else if (columnName == StringResolver.GetString(109986))
            {
                // Takes a bool directly or a parseable string. Unparseable text leaves the flag as
                // it was. Whenever the flag ends up true, the hidden cell at index 0 is given the
                // detail's Name.
                if (parameter is bool)
                {
                    testDetails.DefaultName = (bool)parameter;
                }
                else if (parameter is string)
                {
                    bool parsed;
                    if (bool.TryParse((string)parameter, out parsed))
                        testDetails.DefaultName = parsed;
                }
                if (testDetails.DefaultName)
                    row.Cells[0].Value = testDetails.Name;
            }
            else if (columnName == StringResolver.GetString(110177))
            {
                // A design is stored by its name. Any value that is neither an InfoDesign nor a
                // string, null included, clears the stored name.
                if (parameter is InfoDesign)
                    testDetails.InfoDesignName = ((InfoDesign)parameter).Name;
                else if (parameter is string)
                    testDetails.InfoDesignName = (string)parameter;
                else
                    testDetails.InfoDesignName = string.Empty;
            }
            else if (columnName == StringResolver.GetString(106874))
            {
                // Description and Prompt live on the Test, so without a Test the edit is dropped.
                // When a project is present, it is marked as needing an update.
                if (parameter is string && testDetails.Test != null)
                {
                    testDetails.Test.Description = (string)parameter;
                    if (projectData != null)
                        projectData.UpdateRequired = true;
                }
            }
            else if (columnName == StringResolver.GetString(113843))
            {
                if (parameter is string && testDetails.Test != null)
                {
                    testDetails.Test.Prompt = (string)parameter;
                    if (projectData != null)
                        projectData.UpdateRequired = true;
                }
            }
            else if (columnName == StringResolver.GetString(113816))
            {
                // A layout is stored by its ID. Any other value, null included, stores -1.
                if (parameter is ViewPanelLayout)
                    testDetails.ScreenLayoutID = ((ViewPanelLayout)parameter).ID;
                else
                    testDetails.ScreenLayoutID = -1;
            }
            else if (columnName == StringResolver.GetString(111872))
            {
                // A string is turned into the enum through FromDescription, the reverse of the
                // display text the combo shows.
                if (parameter is GuidedTroubleshootingDescriptionType)
                    testDetails.GuidedTroubleshootingDescriptionType = (GuidedTroubleshootingDescriptionType)parameter;
                else if (parameter is string)
                    testDetails.GuidedTroubleshootingDescriptionType = GuidedTroubleshootingDescriptionTypeClass.FromDescription((string)parameter);
            }
            else if (columnName == StringResolver.GetString(111902))
            {
                // A behaviour change also rewrites the button texts through
                // UpdateButtonTextForBehavior. For strings, the display value is tried before the
                // raw string value, and text matching neither leaves everything unchanged.
                if (parameter is TestBehavior)
                {
                    testDetails.TestBehavior = (TestBehavior)parameter;
                    UpdateButtonTextForBehavior(testDetails, row);
                }
                else if (parameter is string)
                {
                    TestBehavior behavior;
                    if (TestBehaviorClass.TryParseByDisplayValue((string)parameter, out behavior)
                        || TestBehaviorClass.TryParseByStringValue((string)parameter, out behavior))
                    {
                        testDetails.TestBehavior = behavior;
                        UpdateButtonTextForBehavior(testDetails, row);
                    }
                }
            }
            else if (columnName == StringResolver.GetString(111968))
            {
                // Same two-step parse as for TestBehavior. Unlike that column, a successful change
                // here does not touch the button texts.
                if (parameter is RetestBehavior)
                {
                    testDetails.RetestBehavior = (RetestBehavior)parameter;
                }
                else if (parameter is string)
                {
                    RetestBehavior behavior;
                    if (RetestBehaviorClass.TryParseByDisplayValue((string)parameter, out behavior)
                        || RetestBehaviorClass.TryParseByStringValue((string)parameter, out behavior))
                        testDetails.RetestBehavior = behavior;
                }
            }
            else if (columnName == StringResolver.GetString(111984))
            {
                if (parameter is TestParameterBehavior)
                {
                    testDetails.ParameterBehavior = (TestParameterBehavior)parameter;
                }
                else if (parameter is string)
                {
                    TestParameterBehavior behavior;
                    // The three parsers run in order, and || stops at the first one that succeeds.
                    // Text that none of them accepts leaves ParameterBehavior unchanged.
                    if (TestParameterBehaviorClass.TryParse((string)parameter, out behavior)
                        || TestParameterBehaviorClass.TryParseAlternate((string)parameter, out behavior)
                        || TestParameterBehaviorClass.TryParseLegacy((string)parameter, out behavior))
                        testDetails.ParameterBehavior = behavior;
                }
            }
            else if (columnName == StringResolver.GetString(111061))
            {
                if (parameter is ButtonIconType)
                {
                    testDetails.ButtonIcon = (ButtonIconType)parameter;
                }
                else if (parameter is string)
                {
                    ButtonIconType icon;
                    // A string the parser rejects leaves ButtonIcon as it was.
                    if (ButtonIconTypeClass.TryParse((string)parameter, out icon))
                        testDetails.ButtonIcon = icon;
                }
            }
            else if (columnName == StringResolver.GetString(101460))
            {
                // The button text, colour and icon file setters accept only the exact type, either
                // string or Color, and ignore anything else without an error.
                if (parameter is string)
                    testDetails.Button1Text = (string)parameter;
            }
            else if (columnName == StringResolver.GetString(100517))
            {
                if (parameter is Color)
                    testDetails.Button1TextColor = (Color)parameter;
            }
            else if (columnName == StringResolver.GetString(100495))
            {
                if (parameter is string)
                    testDetails.Button1IconFile = (string)parameter;
            }
            else if (columnName == StringResolver.GetString(100585))
            {
                if (parameter is string)
                    testDetails.Button2Text = (string)parameter;
            }
            else if (columnName == StringResolver.GetString(100569))
            {
                if (parameter is Color)
                    testDetails.Button2TextColor = (Color)parameter;
            }
            else if (columnName == StringResolver.GetString(100430))
            {
                if (parameter is string)
                    testDetails.Button2IconFile = (string)parameter;
            }
        }

        /// <summary>
        /// Sets the button texts that match the current TestBehavior. Each text goes into the row's
        /// cell when that column is shown, and straight into the model otherwise. For example,
        /// RepairTest with only the first button column shown puts RepairAndRetest in that cell and
        /// writes empty text into Button2Text.
        /// </summary>
        private void UpdateButtonTextForBehavior(EVRALIX.Project.Tests.TestDetails testDetails, DataGridViewRow row)
        {
            DataGridViewCell button1Cell = null;
            DataGridViewCell button2Cell = null;
            // Casts each column Tag to GridContextItem to read its name, which is why the hidden
            // column also has a GridContextItem Tag.
            foreach (DataGridViewColumn item in row.DataGridView.Columns)
            {
                string columnName = ((GridContextItem)item.Tag).ColumnName;
                if (button1Cell == null && columnName == StringResolver.GetString(98553))
                {
                    button1Cell = row.Cells[item.Index];
                }
                if (button2Cell == null && columnName == StringResolver.GetString(98513))
                {
                    button2Cell = row.Cells[item.Index];
                }
                // Stops scanning once both cells have been found.
                if (button1Cell != null && button2Cell != null)
                {
                    break;
                }
            }
            // ConfigurationTest and both repair cases return after writing their own texts.
            // Normal, ValidationTest and any value not listed fall through to the pass and fail
            // texts below.
            switch (testDetails.TestBehavior)
            {
                case TestBehavior.Normal:
                    break;
                case TestBehavior.ConfigurationTest:
                    if (button1Cell != null)
                    {
                        button1Cell.Value = EVRALIX.WinFormStrings.IsNotConfiguration;
                    }
                    else
                    {
                        testDetails.Button1Text = EVRALIX.WinFormStrings.IsNotConfiguration;
                    }
                    if (button2Cell != null)
                    {
                        button2Cell.Value = EVRALIX.WinFormStrings.IsConfiguration;
                    }
                    else
                    {
                        testDetails.Button2Text = EVRALIX.WinFormStrings.IsConfiguration;
                    }
                    return;
                case TestBehavior.RepairTest:
                    if (button1Cell != null)
                    {
                        button1Cell.Value = EVRALIX.WinFormStrings.RepairAndRetest;
                    }
                    else
                    {
                        testDetails.Button1Text = EVRALIX.WinFormStrings.RepairAndRetest;
                    }
                    if (button2Cell != null)
                    {
                        // The repair cases clear the second button text instead of leaving the
                        // previous behaviour's text.
                        button2Cell.Value = string.Empty;
                    }
                    else
                    {
                        testDetails.Button2Text = string.Empty;
                    }
                    return;
                case TestBehavior.RepairOnly:
                    if (button1Cell != null)
                    {
                        button1Cell.Value = EVRALIX.WinFormStrings.RepairAndContinue;
                    }
                    else
                    {
                        testDetails.Button1Text = EVRALIX.WinFormStrings.RepairAndContinue;
                    }
                    if (button2Cell != null)
                    {
                        button2Cell.Value = string.Empty;
                    }
                    else
                    {
                        testDetails.Button2Text = string.Empty;
                    }
                    return;
                case TestBehavior.ValidationTest:
                    break;
            }
            // Default pair for behaviours that reach this point, following the same rule: write to
            // the cell when it is shown, and to the model otherwise.
            if (button1Cell != null)
            {
                button1Cell.Value = EVRALIX.WinFormStrings.PassText1;
            }
            else
            {
                testDetails.Button1Text = EVRALIX.WinFormStrings.PassText1;
            }
            if (button2Cell != null)
            {
                button2Cell.Value = EVRALIX.WinFormStrings.FailText1;
            }
            else
            {
                testDetails.Button2Text = EVRALIX.WinFormStrings.FailText1;
            }
        }

        /// <summary>
        /// Puts value into cell as the column's typed form. Strings are parsed into enums or bools,
        /// or resolved to design and layout objects. Mostly only the cell changes. Attribute
        /// columns also update the model through UpdateAttribute and then show the stored attribute
        /// value, and a name edit clears DefaultName on the model.
        /// </summary>
        public override void FormatCell(DataGridViewCell cell, object item, GridContextItem gci, object value, WorkbenchDiagnostic wd)
        {
            ProjectData projectData = wd != null ? wd.Design : null;
            EVRALIX.Project.Tests.TestDetails testDetails = item as EVRALIX.Project.Tests.TestDetails;
            if (testDetails == null || gci == null)
                return;

            string columnName = gci.ColumnName;
            ContextItemType itemType = gci.ItemType;
            if (itemType != ContextItemType.Value)
            {
                if (itemType == ContextItemType.Attribute)
                {
                    // The attribute is written first and then read back by the column name, so the
                    // cell shows what was actually stored, not the raw input.
                    Test test = testDetails.Test;
                    if (test != null)
                    {
                        UpdateAttribute(gci, test.Attributes, value, projectData);
                        Attr attr = test.Attributes.FindByName(gci.ColumnName);
                        if (attr != null)
                            cell.Value = attr.Value.AttrValue;
                    }
                }
            }
            else if (columnName == StringResolver.GetString(98707))
            {
                if (value is string)
                {
                    cell.Value = value;
                    testDetails.DefaultName = false;
                    // Finds the default-name column by its position in SelectedColumns and writes
                    // to cell i+1, because of the hidden column at index 0.
                    int columnCount = SelectedColumns.Count;
                    for (int i = 0; i < columnCount; i++)
                    {
                        if (SelectedColumns[i].ColumnName == StringResolver.GetString(98785))
                        {
                            cell.OwningRow.Cells[i + 1].Value = false;
                            break;
                        }
                    }
                }
            }
            else if (columnName == StringResolver.GetString(98785))
            {
                // Only the cell changes here. The copy of the name into cell 0 below depends on
                // the model's DefaultName as it currently stands, not on the new value.
                if (value is bool)
                {
                    cell.Value = (bool)value;
                }
                else if (value is string)
                {
                    bool parsed;
                    if (bool.TryParse((string)value, out parsed))
                        cell.Value = parsed;
                }
                if (testDetails.DefaultName)
                    cell.OwningRow.Cells[0].Value = testDetails.Name;
            }
            else if (columnName == StringResolver.GetString(98802))
            {
                if (value is InfoDesign)
                {
                    cell.Value = (InfoDesign)value;
                }
                else if (value is string)
                {
                    // A string is looked up in wd.InfoDesigns, and an unknown name shows empty
                    // text.
                    InfoDesign infoDesign = wd.InfoDesigns.FindByName((string)value);
                    if (infoDesign != null)
                        cell.Value = infoDesign;
                    else
                        cell.Value = string.Empty;
                }
            }
            else if (columnName == StringResolver.GetString(105829))
            {
                if (value is string)
                    cell.Value = (string)value;
            }
            else if (columnName == StringResolver.GetString(105833))
            {
                if (value is string)
                    cell.Value = (string)value;
            }
            else if (columnName == StringResolver.GetString(105849))
            {
                if (value is ViewPanelLayout)
                {
                    cell.Value = (ViewPanelLayout)value;
                }
                else if (value is string)
                {
                    // A string is matched by Name against the column's current ComboBoxItems,
                    // which ApplyGridSelection fills. With no match the cell keeps its old value,
                    // while a value that is neither a layout nor a string clears the cell to null.
                    string layoutName = (string)value;
                    foreach (object entry in gci.ComboBoxItems)
                    {
                        if (entry is ViewPanelLayout && ((ViewPanelLayout)entry).Name == layoutName)
                        {
                            cell.Value = entry;
                            break;
                        }
                    }
                }
                else
                {
                    cell.Value = null;
                }
            }
            else if (columnName == StringResolver.GetString(105803))
            {
                // Text is turned into the enum with FromDescription, the same conversion FormatRow
                // uses.
                if (value is GuidedTroubleshootingDescriptionType)
                    cell.Value = (GuidedTroubleshootingDescriptionType)value;
                else if (value is string)
                    cell.Value = GuidedTroubleshootingDescriptionTypeClass.FromDescription((string)value);
            }
            else if (columnName == StringResolver.GetString(104864))
            {
                if (value is TestBehavior)
                {
                    cell.Value = (TestBehavior)value;
                }
                else if (value is string)
                {
                    TestBehavior behavior;
                    // Display value first, then raw string value. Text matching neither leaves the
                    // cell unchanged.
                    if (TestBehaviorClass.TryParseByDisplayValue((string)value, out behavior)
                        || TestBehaviorClass.TryParseByStringValue((string)value, out behavior))
                        cell.Value = behavior;
                }
            }
            else if (columnName == StringResolver.GetString(104882))
            {
                if (value is RetestBehavior)
                {
                    cell.Value = (RetestBehavior)value;
                }
                else if (value is string)
                {
                    RetestBehavior behavior;
                    if (RetestBehaviorClass.TryParseByDisplayValue((string)value, out behavior)
                        || RetestBehaviorClass.TryParseByStringValue((string)value, out behavior))
                        cell.Value = behavior;
                }
            }
            else if (columnName == StringResolver.GetString(104851))
            {
                if (value is TestParameterBehavior)
                {
                    cell.Value = (TestParameterBehavior)value;
                }
                else if (value is string)
                {
                    TestParameterBehavior behavior;
                    // Uses the same three parsers in the same order as FormatRow, so the cell and
                    // the model accept the same texts.
                    if (TestParameterBehaviorClass.TryParse((string)value, out behavior)
                        || TestParameterBehaviorClass.TryParseAlternate((string)value, out behavior)
                        || TestParameterBehaviorClass.TryParseLegacy((string)value, out behavior))
                        cell.Value = behavior;
                }
            }
            else if (columnName == StringResolver.GetString(104730))
            {
                if (value is ButtonIconType)
                {
                    cell.Value = (ButtonIconType)value;
                }
                else if (value is string)
                {
                    ButtonIconType icon;
                    // Text the parser rejects leaves the cell's current icon in place.
                    if (ButtonIconTypeClass.TryParse((string)value, out icon))
                        cell.Value = icon;
                }
            }
            else if (columnName == StringResolver.GetString(104814))
            {
                if (value is string)
                    cell.Value = (string)value;
            }
            else if (columnName == StringResolver.GetString(104831))
            {
                if (value is Color)
                    cell.Value = (Color)value;
            }
            else if (columnName == StringResolver.GetString(104780))
            {
                if (value is string)
                    cell.Value = (string)value;
            }
            else if (columnName == StringResolver.GetString(104794))
            {
                if (value is string)
                    cell.Value = (string)value;
            }
            else if (columnName == StringResolver.GetString(105148))
            {
                if (value is Color)
                    cell.Value = (Color)value;
            }
            else if (columnName == StringResolver.GetString(105177))
            {
                if (value is string)
                    cell.Value = (string)value;
            }

            // After any change, the cell is passed to CellBinder.Refresh for its grid. Cells not in a
            // grid are skipped.
            if (cell.DataGridView != null)
                CellBinder.Refresh(cell.DataGridView, cell);
        }

        /// <summary>
        /// Clears the selected cells that belong to two particular columns and refreshes each
        /// cleared cell through CellBinder. All other selected cells are left alone.
        /// </summary>
        public override void OnCellsSelected(WorkbenchDiagnostic wd, DataGridViewSelectedCellCollection clipboardRows)
        {
            foreach (DataGridViewCell current in clipboardRows)
            {
                // Grid column 0 is the hidden column, which has no entry in SelectedColumns, so it
                // is skipped.
                if (current.ColumnIndex < 1)
                    continue;

                // Grid index minus one gives the position in SelectedColumns, matching the layout
                // made by ApplyGridSettings.
                GridContextItem item = SelectedColumns[current.ColumnIndex - 1];
                if (item.ColumnName != StringResolver.GetString(103380) && item.ColumnName != StringResolver.GetString(103285))
                    continue;

                current.Value = string.Empty;
                if (current.DataGridView != null)
                    CellBinder.Refresh(current.DataGridView, current);
            }
        }

        [Serializable]
        private sealed partial class ValueToStringHandlers
        {
            /// <summary>
            /// One shared instance provides the ToText method that the guided troubleshooting
            /// catalogue uses as its ValueToString delegate.
            /// </summary>
            public static readonly ValueToStringHandlers Instance = new ValueToStringHandlers();

            /// <summary>The text of a text column's value.</summary>
            public string ToText(object value) { return value == null ? string.Empty : value.ToString(); }
        }
    }
}
