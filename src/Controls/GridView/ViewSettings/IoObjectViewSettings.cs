/*
 * Builds and drives a property grid for selected design objects. A static constructor fills three
 * fixed column catalogues: details, symbol appearance and text format. The tree-setting methods
 * show those catalogues, plus optional attribute and classification groups, as checkable nodes,
 * and toggling a node adds or removes entries in the inherited SelectedColumns list.
 * ApplyGridSelection reads each chosen column's value from every selected object that passes
 * ShouldApplyValue, giving one row and one read-only mask per object. Edits flow back through
 * FormatRow, which writes parsed values into the object and flags the design for update, and
 * FormatCell, which puts the converted value into the cell; all stages dispatch on the same
 * column-name strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.symbols;
using EVRALIX.Project.Types;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Workbench;
using Telerik.WinControls.UI;

namespace EVRALIX.Controls.GridView.ViewSettings
{
    /// <summary>
    /// Selected Design Object view settings
    /// </summary>
    internal class IoObjectViewSettings : AbstractViewSettings
    {
        #region Fields

        /// <summary>
        /// Column catalogue for the Details group, built once in the static constructor and shared
        /// by every instance; the tree builders, the node handler and the public property all hand
        /// out this same array.
        /// </summary>
        private static GridContextItem[] _objectDetails;
        /// <summary>
        /// Column catalogue for the Object Appearance group: symbol colour, placement, size, flags,
        /// rotation and symbol views. It is shared in the same way as the details array.
        /// </summary>
        private static GridContextItem[] _objectAppearance;
        /// <summary>
        /// Column catalogue for the Text Format group, including the font, justification, style and
        /// alignment items that the static constructor sets up with their own delegates and choice
        /// lists.
        /// </summary>
        private static GridContextItem[] _objectTextFormat;

        #endregion
        #region Constructor

        /// <summary>
        /// Runs once before the type is first used and fills the three static catalogues. The
        /// column names given here are the exact strings that ApplyGridSelection, ShouldApplyValue,
        /// FormatRow and FormatCell switch on, so renaming a column here without renaming the
        /// matching case leaves that column without values, filtering or edits.
        /// </summary>
        static IoObjectViewSettings()
        {
            // Default colour passed to most items in all three catalogues; the boolean items and
            // the text-style item get their colours separately.
            Color colorCol = Colors.Apricot.ToColor();

            // Slot order sets the order in which these columns appear under the Details node; the
            // array length must equal the number of slots assigned below, or an unassigned slot
            // stays null.
            GridContextItem[] objDetails = new GridContextItem[6];
            // ApplyGridSelection has no case for this name; the object's name always goes into the
            // fixed row slot 1 instead of a per-column slot.
            objDetails[0] = new GridContextItem("Name", GridDataType.String, ContextItemType.Object, true);
            // Class item lists the four ObjectType values as its choices and pairs each one with
            // its own colour through ValueColor, with the enum type passed last.
            // ApplyGridSelection shows the object's ObjectType here as a read-only cell.
            objDetails[1] = new GridContextItem("Class", GridDataType.Object, ContextItemType.Object, true, colorCol,
                                  new object[4]
            {
                ObjectType.Design,
                ObjectType.IO,
                ObjectType.Block,
                ObjectType.Function,
            },
                                  new ValueColor[4]
            {
                new ValueColor(Colors.Spindle.ToColor(), ObjectType.Design),
                new ValueColor(Colors.Orchid.ToColor(), ObjectType.IO),
                new ValueColor(Colors.Skeptic.ToColor(), ObjectType.Block),
                new ValueColor(Colors.Ochre.ToColor(), ObjectType.Function),
            },
                                  typeof(ObjectType));
            // Boolean item with false and true as its two values, each paired with a colour. The
            // same value/colour pattern repeats for every boolean column in the appearance and
            // text catalogues.
            objDetails[2] = new GridContextItem("In Scope", GridDataType.Bool, ContextItemType.Object, false, Colors.AlmondCreamGreen.ToColor(),
                                  new object[2] { false, true },
                                  new ValueColor[2]
            {
                new ValueColor(Colors.AlmondCreamGreen.ToColor(), false),
                new ValueColor(Colors.Ochre.ToColor(), true),
            },
                                  typeof(bool));
            // Both failure-rate columns use the Scientific data type. ApplyGridSelection takes the
            // value from an Item directly, from an ItemObject through its ParentItem, and shows 0
            // read-only for any other object.
            objDetails[3] = new GridContextItem("Failure rate", GridDataType.Scientific, ContextItemType.Object, true, colorCol);
            objDetails[4] = new GridContextItem("F-R, expected", GridDataType.Scientific, ContextItemType.Object, true, colorCol);
            // Description is editable only on FunctionalObject instances; for other objects
            // ApplyGridSelection shows an empty read-only cell and FormatRow drops the edit.
            objDetails[5] = new GridContextItem("Description", GridDataType.String, ContextItemType.Object, false, colorCol);
            
            _objectDetails = objDetails;
            
            // Ten appearance columns, most reading through obj.Appearance and its Symbol. In
            // ApplyGridSelection a column whose required part is missing shows a null, read-only
            // cell.
            GridContextItem[] objAppearance = new GridContextItem[10];
            // Colour is shown read-only in the grid, yet FormatRow still writes a Color value back
            // to the symbol when one arrives.
            objAppearance[0] = new GridContextItem("Color", GridDataType.Color, ContextItemType.Object, false, colorCol);
            // Placement is shown as text built by ToPointString from the placement's X and Y, and
            // is parsed back with TryParsePoint on edit.
            objAppearance[1] = new GridContextItem("Symbol Placement", GridDataType.Point, ContextItemType.Object, false, colorCol);
            // This column carries both dimensions. ApplyGridSelection formats height then width
            // with ToSizeString, and FormatRow writes Height and Width from one parsed Size.
            objAppearance[2] = new GridContextItem("Symbol Height", GridDataType.Size, ContextItemType.Object, false, colorCol);
            // Shown read-only in the grid; FormatRow still accepts either a bool or a true/false
            // string for it.
            objAppearance[3] = new GridContextItem("Symbol In Background", GridDataType.Bool, ContextItemType.Object, false, Colors.AlmondCreamGreen.ToColor(),
                                                             new object[2] { false, true },
                                                             new ValueColor[2]
            {
                new ValueColor(Colors.AlmondCreamGreen.ToColor(), false),
                new ValueColor(Colors.Ochre.ToColor(), true),
            },
                                                             typeof(bool));
            // Read-only in the grid like the background flag; FormatRow accepts a bool or a
            // FromTrueFalse string.
            objAppearance[4] = new GridContextItem("Symbol Flip Horizontal", GridDataType.Bool, ContextItemType.Object, false, Colors.AlmondCreamGreen.ToColor(),
                                                           new object[2] { false, true },
                                                           new ValueColor[2]
            {
                new ValueColor(Colors.AlmondCreamGreen.ToColor(), false),
                new ValueColor(Colors.Ochre.ToColor(), true),
            },
                                                           typeof(bool));
            // Same handling as the horizontal flip column, applied to IsFlipVertical.
            objAppearance[5] = new GridContextItem("Symbol Flip Vertical", GridDataType.Bool, ContextItemType.Object, false, Colors.AlmondCreamGreen.ToColor(),
                                                               new object[2] { false, true },
                                                               new ValueColor[2]
            {
                new ValueColor(Colors.AlmondCreamGreen.ToColor(), false),
                new ValueColor(Colors.Ochre.ToColor(), true),
            },
                                                               typeof(bool));
            // Rotation is a Double column; FormatRow takes a double directly or converts a string
            // with FromString.
            objAppearance[6] = new GridContextItem("Symbol Rotation", GridDataType.Double, ContextItemType.Object, false, colorCol);
            // Shows the Name of the Symbol object held inside the object's ObjectSymbol; FormatRow
            // writes an edited string back to that Name.
            objAppearance[7] = new GridContextItem("Symbol's Symbol", GridDataType.String, ContextItemType.Object, false, colorCol);
            // Default view name lives on ObjectSymbol itself, so ApplyGridSelection needs only
            // Appearance and Symbol to show it as editable.
            objAppearance[8] = new GridContextItem("Symbol's Default View", GridDataType.String, ContextItemType.Object, true, colorCol);
            // Space-separated list of the symbol definition's view names, built on demand in
            // ApplyGridSelection and ShouldApplyValue and always shown read-only.
            objAppearance[9] = new GridContextItem("Symbol's Views", GridDataType.String, ContextItemType.Object, true, colorCol);
            _objectAppearance = objAppearance;

            // Font Name is a selection column whose choices are the names of the installed font
            // families. They are read once when the type is initialised, so the list stays fixed
            // for the rest of the process.
            GridContextItem fontItem = new GridContextItem("Font Name", GridDataType.Object, ContextItemType.Object, false, colorCol);
            fontItem.IsSelection = true;
            // Capacity is set to the family count so the list holds every name without resizing.
            fontItem.ComboBoxItems = new List<object>(FontFamily.Families.Length);
            foreach (FontFamily fontFamily in FontFamily.Families)
                fontItem.ComboBoxItems.Add(fontFamily.Name);

            // Justification offers Left, Center and Right, each paired with its own colour, and
            // uses the Justification enum type.
            GridContextItem textJustificationItem = new GridContextItem("Text Justification", GridDataType.Object, ContextItemType.Object, false, colorCol,
                                                                    new object[3]
            {
                Justification.Left,
                Justification.Center,
                Justification.Right,
            },
                                                                    new ValueColor[3]
            {
                new ValueColor(Colors.Spindle.ToColor(), Justification.Left),
                new ValueColor(Colors.Custard.ToColor(), Justification.Center),
                new ValueColor(Colors.Coral.ToColor(), Justification.Right),
            },
                                                                    typeof(Justification));
            // Cells show the enum member name; FormatRow and FormatCell convert such text back
            // through JustificationClass.TryParse.
            textJustificationItem.ValueToString = j => j.ToString();

            // Text Style offers four styles and passes null instead of value colours. Its string
            // conversion and combo list come from the delegates assigned below.
            GridContextItem textStyleItem = new GridContextItem("Text Style", GridDataType.Object, ContextItemType.Object, false, colorCol, new object[]
            {
                TextStyle.Normal,
                TextStyle.Bold,
                TextStyle.Italic,
                TextStyle.Underline
            },
                                                                null, typeof(TextStyle));
            // TextStyleToString and GetTextStyleItems are not defined in this class. Plugging them
            // in makes the Text Style column convert and list its values differently from the
            // plain enum columns.
            textStyleItem.ValueToString = TextStyleToString;
            textStyleItem.ComboBoxItemDelegate = GetTextStyleItems;

            // Vertical alignment offers Top, Middle and Bottom without value colours.
            GridContextItem textVAlignmentItem = new GridContextItem("Text Vertical Alignment", GridDataType.Object, ContextItemType.Object, false, colorCol,
                                                                            new object[] 
                                                                {
                                                                    VAlignment.Top,
                                                                    VAlignment.Middle,
                                                                    VAlignment.Bottom,
                                                                },
                                                                            null, typeof(VAlignment));
            // Displays the plain enum name; VAlignmentClass.TryParse handles the reverse direction
            // in FormatRow and FormatCell.
            textVAlignmentItem.ValueToString = v => v.ToString();

            // Nine text-format columns. Each reads obj.Appearance.TextFormat in ApplyGridSelection
            // and becomes a null, read-only cell when that part is missing.
            GridContextItem[] objText = new GridContextItem[9];
            objText[0] = new GridContextItem("Text Size", GridDataType.Int, ContextItemType.Object, false, colorCol);
            // Slots 1, 2, 6 and 7 hold the four items configured above; the other slots are built
            // inline.
            objText[1] = fontItem;
            objText[2] = textJustificationItem;
            // Shown read-only in the grid, though FormatRow accepts a bool or a true/false string
            // for it.
            objText[3] = new GridContextItem("Text Is Default Color", GridDataType.Bool, ContextItemType.Object, false, Colors.AlmondCreamGreen.ToColor(),
                                                     new object[2] { false, true },
                                                     new ValueColor[2]
            {
                new ValueColor(Colors.AlmondCreamGreen.ToColor(), false),
                new ValueColor(Colors.Ochre.ToColor(), true),
            },
                                                     typeof(bool));
            objText[4] = new GridContextItem("Text Color", GridDataType.Color, ContextItemType.Object, false, colorCol);
            // Integer rotation, unlike the Double symbol-rotation column; edits are accepted as
            // int or as a string converted with FromString.
            objText[5] = new GridContextItem("Text Rotation", GridDataType.Int, ContextItemType.Object, false, colorCol);
            objText[6] = textStyleItem;
            objText[7] = textVAlignmentItem;
            // Text placement joins the text's XAnchor and YAnchor into one point string through
            // ToPointString.
            objText[8] = new GridContextItem("Text Placement", GridDataType.Point, ContextItemType.Object, false, colorCol);
            _objectTextFormat = objText;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Reports this view to callers as a properties grid.
        /// </summary>
        public override GridContentsType ContentsType
        {
            get { return GridContentsType.Properties; }
        }

        /// <summary>
        /// Object details properties
        /// </summary>
        public static GridContextItem[] ObjectDetails
        {
            // Returns the shared static array itself, not a copy, so any change to its elements is
            // seen by every user of these settings; the same holds for the two properties below.
            get { return _objectDetails; }
        }

        /// <summary>
        /// Object appearance properties
        /// </summary>
        public static GridContextItem[] ObjectAppearanceDetails
        {
            get { return _objectAppearance; }
        }

        /// <summary>
        /// Object text format properties
        /// </summary>
        public static GridContextItem[] ObjectTextFormat
        {
            get { return _objectTextFormat; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Builds the column tree for a TreeControl. Top-level groups come in the order Details,
        /// Item Attributes, Object Appearance, Text Format, Classifications, and base-class helpers
        /// fill each group's children. The attribute group appears only when the design has item
        /// attributes, and the classification group only when the diagnostic has classifications,
        /// so a null diagnostic yields just the three fixed groups. The group captions must match
        /// the strings ApplyNodeSettings switches on.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl form, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection selectedColumns)
        {
            // Design is null when there is no diagnostic; the attribute check below relies on that
            // to skip its group.
            ProjectData design = diagnostic != null ? diagnostic.Design : null;

            Node detailsNode = new Node("Details");
            form.Nodes.Add(detailsNode);
            ApplySelectedItemsToNode(detailsNode, _objectDetails);

            // An empty attribute list adds no group at all rather than an empty node.
            if (design != null && design.ItemAttributes.Count > 0)
            {
                Node itemNode = new Node("Item Attributes");
                form.Nodes.Add(itemNode);
                ApplyAttributesToNode(itemNode, design.ItemAttributes);
            }
            // The appearance and text groups are always added because their catalogues are static
            // and never depend on the diagnostic.
            Node appearanceNode = new Node("Object Appearance");
            form.Nodes.Add(appearanceNode);
            ApplySelectedItemsToNode(appearanceNode, _objectAppearance);

            Node objectFormatNode = new Node("Text Format");
            form.Nodes.Add(objectFormatNode);
            ApplySelectedItemsToNode(objectFormatNode, _objectTextFormat);

            // The classification group reads the diagnostic directly, not the design, and is
            // skipped when the diagnostic is null or has none.
            if (diagnostic != null && diagnostic.Classifications.Count > 0)
            {
                Node classNode = new Node("Classifications");
                form.Nodes.Add(classNode);
                ApplyClassificationsToNode(classNode, diagnostic.Classifications);
            }
        }

        /// <summary>
        /// Same group layout as the TreeControl overload, built from Telerik RadTreeNode objects
        /// and the RadTreeNode variants of the fill helpers. The two overloads must stay in step so
        /// both trees show the same groups under the same captions.
        /// </summary>
        public override void ApplyTreeSettings(RadTreeView form, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection selectedColumns)
        {
            ProjectData design = diagnostic != null ? diagnostic.Design : null;

            RadTreeNode detailsNode = new RadTreeNode("Details");
            form.Nodes.Add(detailsNode);
            ApplySelectedItemsToTreeNode(detailsNode, _objectDetails);

            if (design != null && design.ItemAttributes.Count > 0)
            {
                RadTreeNode itemNode = new RadTreeNode("Item Attributes");
                form.Nodes.Add(itemNode);
                ApplyAttributesToTreeNode(itemNode, design.ItemAttributes);
            }
            RadTreeNode appearanceNode = new RadTreeNode("Object Appearance");
            form.Nodes.Add(appearanceNode);
            ApplySelectedItemsToTreeNode(appearanceNode, _objectAppearance);

            RadTreeNode objectFormatNode = new RadTreeNode("Text Format");
            form.Nodes.Add(objectFormatNode);
            ApplySelectedItemsToTreeNode(objectFormatNode, _objectTextFormat);

            if (diagnostic != null && diagnostic.Classifications.Count > 0)
            {
                RadTreeNode classNode = new RadTreeNode("Classifications");
                form.Nodes.Add(classNode);
                ApplyClassificationsToTreeNode(classNode, diagnostic.Classifications);
            }
        }

        /// <summary>
        /// Handles a node of the TreeControl tree. A group node, recognised only by its caption,
        /// has its children rebuilt from the matching catalogue, from the design's item attributes
        /// or from the diagnostic's classifications, and nothing else happens. Any other node is
        /// treated as a column leaf when its Tag holds a GridContextItem.
        /// </summary>
        public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic diagnostic)
        {
            // Read before the null check on node; only the Item Attributes branch uses it.
            ProjectData design = diagnostic != null ? diagnostic.Design : null;

            if (node == null)
                return;

            string nodename = node.Text;

            // These captions must equal those created in ApplyTreeSettings; a renamed group would
            // fall through to the leaf handling below.
            switch (nodename)
            {
                case "Details":
                    AddRemoveChildren(node, _objectDetails);
                    return;
                case "Text Format":
                    AddRemoveChildren(node, _objectTextFormat);
                    return;
                case "Object Appearance":
                    AddRemoveChildren(node, _objectAppearance);
                    return;
                case "Item Attributes":
                    // This branch expects a non-null diagnostic, because the group only exists
                    // when the design had attributes.
                    AddAttributeChildren(node, design.ItemAttributes, design);
                    return;
                case "Classifications":
                    AddClassificationChildren(node, diagnostic.Classifications);
                    return;
            }
            // Leaf nodes carry their column in Tag; a node without a GridContextItem there is
            // ignored.
            GridContextItem g = node.Tag as GridContextItem;
            if (g == null)
                return;
            // Toggle by check state: a checked node's column is removed from SelectedColumns and
            // an unchecked node's column is added. For example, an unchecked Description leaf adds
            // the Description item from the details catalogue.
            if (node.Checked)
                this.SelectedColumns.Remove(g);
            else
                this.SelectedColumns.Add(g);
        }

        /// <summary>
        /// RadTreeNode version of the handler above, with the same group captions, helpers and
        /// toggle rule; a change to one belongs in both.
        /// </summary>
        public override void ApplyNodeSettings(RadTreeNode node, WorkbenchDiagnostic diagnostic)
        {
            ProjectData design = diagnostic != null ? diagnostic.Design : null;

            if (node == null)
                return;

            string nodename = node.Text;

            switch (nodename)
            {
                case "Details":
                    AddRemoveChildren(node, _objectDetails);
                    return;
                case "Text Format":
                    AddRemoveChildren(node, _objectTextFormat);
                    return;
                case "Object Appearance":
                    AddRemoveChildren(node, _objectAppearance);
                    return;
                case "Item Attributes":
                    AddAttributeChildren(node, design.ItemAttributes, design);
                    return;
                case "Classifications":
                    AddClassificationChildren(node, diagnostic.Classifications);
                    return;
            }
            GridContextItem g = node.Tag as GridContextItem;
            if (g == null)
                return;
            if (node.Checked)
                this.SelectedColumns.Remove(g);
            else
                this.SelectedColumns.Add(g);
        }

        /// <summary>
        /// Sets up the bare grid with one visible Name column, 150 wide, tagged with its own new
        /// GridContextItem rather than the one in the details catalogue. FormatHeaderCell is
        /// applied to the whole grid before the column is added.
        /// </summary>
        public override void ApplyGridSettings(DataGridView grid)
        {
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
            col.Tag = new GridContextItem("Name", GridDataType.String, ContextItemType.Object, false, Colors.Apricot.ToColor());
            col.Visible = true;
            col.HeaderText = "Name";
            FormatHeaderCell(grid);
            col.Width = 150;
            grid.Columns.Add(col);
        }


        /// <summary>
        /// Fills the grid from the selection. PreFill supplies a count and an id column item, and
        /// each object is kept only if ShouldApplyValue accepts it against the filter text v for
        /// that item. A kept object gives a row whose slot 0 holds the object and slot 1 its name,
        /// followed by one slot per selected column, plus a read-only flag per selected column.
        /// PostFillAndSelect receives the rows, the masks, the id item and the count at the end.
        /// </summary>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 selectedObjects, WorkbenchDiagnostic diagnostic, string v)
        {
            int count;
            GridContextItem idItem;
            PreFill(grid, out count, out idItem);

            SelectedDesignObjectCollection ioObjects = selectedObjects.Objects;
            int groupCount = ioObjects.Count;
            // An empty selection returns right after PreFill without calling PostFillAndSelect.
            if (groupCount <= 0)
                return;
            // Capacity matches the selection size; the filter can leave fewer rows than that.
            List<object[]> rows = new List<object[]>(groupCount);
            List<bool[]> readonlies = new List<bool[]>(groupCount);

            // The column count is read once, while the row arrays below are sized from
            // SelectedColumns.Count, so SelectedColumns must not change during the fill.
            int cellCount = SelectedColumns.Count;
            for (int i = 0; i < groupCount; ++i)
            {
                DesignObject obj = ioObjects[i];
                // Objects rejected by the filter produce neither a row nor a mask.
                if (!ShouldApplyValue(obj, v, idItem, diagnostic))
                    continue;
                // The two leading slots offset every value. With three selected columns a row has
                // five slots, column k's value goes in slot k + 2, and its flag goes in
                // readonlys[k].
                object[] row = new object[SelectedColumns.Count + 2];
                bool[] readonlys = new bool[SelectedColumns.Count];
                row[0] = obj;
                row[1] = obj.Name;

                for (int k = 0; k < cellCount; ++k)
                {
                    // Values are chosen by the header text of grid column k + 1, one to the right
                    // of k, not by SelectedColumns[k].ColumnName. The grid's headers must
                    // therefore line up with SelectedColumns for values to land in the right
                    // slots.
                    string value = grid.Columns[k + 1].HeaderText;
                    GridContextItem col = SelectedColumns[k];
                    // The item type picks the source: a built-in object property, a named
                    // attribute, or a classification.
                    switch (col.ItemType)
                    {
                        case ContextItemType.Object:
                            if (value == null)
                                continue;
                            // Inside this switch, break and continue both move on to the next
                            // column, because break leaves the switch and reaches the continue
                            // after it. A case that assigns nothing leaves the slot null and the
                            // flag false.
                            switch (value)
                            {
                                case "ID":
                                    // Item objects show their context path and keep the default
                                    // false flag, because the early continue skips the read-only
                                    // assignment. Other objects get an empty read-only cell.
                                    if (obj is IItemObject)
                                    {
                                        row[k + 2] = ((IItemObject)obj).GetContextPath();
                                        continue;
                                    }
                                    row[k + 2] = string.Empty;
                                    readonlys[k] = true;
                                    break;
                                case "Class":
                                    // Class and In Scope are displayed read-only here, even though
                                    // FormatRow can write In Scope.
                                    row[k + 2] = obj.ObjectType;
                                    readonlys[k] = true;
                                    break;
                                case "In Scope":
                                    row[k + 2] = obj.InScope;
                                    readonlys[k] = true;
                                    break;
                                case "Failure rate":
                                    // Item is tested first, so an object that passes both tests
                                    // shows its own rate rather than its parent item's.
                                    if (obj is Item)
                                        row[k + 2] = ((Item)obj).FailureRate;
                                    else if (obj is ItemObject)
                                        row[k + 2] = ((ItemObject)obj).ParentItem.FailureRate;
                                    else
                                    {
                                        // Non-item objects get a double zero, keeping the cell
                                        // numeric for the Scientific column.
                                        row[k + 2] = 0d;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "F-R, expected":
                                    if (obj is Item)
                                        row[k + 2] = ((Item)obj).RelativeFailProb;
                                    else if (obj is ItemObject)
                                        row[k + 2] = ((ItemObject)obj).ParentItem.RelativeFailProb;
                                    else
                                    {
                                        row[k + 2] = 0d;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Description":
                                    // Only FunctionalObject supplies a Description; its value may
                                    // be null or blank and is shown as is.
                                    if (obj is FunctionalObject)
                                        row[k + 2] = ((FunctionalObject)obj).Description;
                                    else
                                    {
                                        row[k + 2] = string.Empty;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Color":
                                    if (obj.Appearance != null)
                                        row[k + 2] = obj.Appearance.Symbol.Color;
                                    else
                                        row[k + 2] = null;
                                    // Colour is read-only whether or not a value was found.
                                    readonlys[k] = true;
                                    break;
                                case "Symbol Placement":
                                    // Placement needs both Appearance and Placement; if either is
                                    // missing the cell is null and read-only.
                                    if (obj.Appearance != null && obj.Appearance.Placement != null)
                                    {
                                        ObjectPlacement placement = obj.Appearance.Placement;
                                        row[k + 2] = AbstractViewSettings.ToPointString(placement.X, placement.Y);
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Symbol Height":
                                    if (obj.Appearance != null &&  obj.Appearance.Symbol != null)
                                    {
                                        ObjectSymbol symbol = obj.Appearance.Symbol;
                                        // Height is passed first and width second; FormatCell
                                        // formats again with the same order.
                                        row[k + 2] = AbstractViewSettings.ToSizeString(symbol.Height, symbol.Width);
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Symbol In Background":
                                    // Reads Appearance only, so it shows even when the symbol is
                                    // missing; always read-only.
                                    if (obj.Appearance != null)
                                        row[k + 2] = obj.Appearance.InBackground;
                                    else
                                        row[k + 2] = null;
                                    readonlys[k] = true;
                                    break;
                                case "Symbol Flip Horizontal":
                                    if (obj.Appearance != null && obj.Appearance.Symbol != null)
                                    {
                                        ObjectSymbol symbol = obj.Appearance.Symbol;
                                        // Both flip columns need the ObjectSymbol and are always
                                        // read-only in the grid.
                                        row[k + 2] = symbol.IsFlipHorizontal;
                                    }
                                    else
                                        row[k + 2] = null;
                                    readonlys[k] = true;
                                    break;
                                case "Symbol Flip Vertical":
                                    if (obj.Appearance != null && obj.Appearance.Symbol != null)
                                    {
                                        ObjectSymbol symbol = obj.Appearance.Symbol;
                                        row[k + 2] = symbol.IsFlipVertical;
                                    }
                                    else
                                        row[k + 2] = null;
                                    readonlys[k] = true;
                                    break;
                                case "Symbol Rotation":
                                    if (obj.Appearance != null && obj.Appearance.Symbol != null)
                                    {
                                        ObjectSymbol symbol = obj.Appearance.Symbol;
                                        // A double rotation value, editable when the symbol
                                        // exists.
                                        row[k + 2] = symbol.Rotation;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Symbol's Symbol":
                                    // Needs the full chain: Appearance, its ObjectSymbol, and the
                                    // Symbol definition inside it.
                                    if (obj.Appearance != null && obj.Appearance.Symbol != null && obj.Appearance.Symbol.Symbol != null)
                                    {
                                        Symbol symbol = obj.Appearance.Symbol.Symbol;
                                        row[k + 2] = symbol.Name;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Symbol's Default View":
                                    // Needs only the ObjectSymbol, since DefaultViewName lives
                                    // there rather than on the definition.
                                    if (obj.Appearance != null && obj.Appearance.Symbol != null)
                                    {
                                        ObjectSymbol symbol = obj.Appearance.Symbol;
                                        row[k + 2] = symbol.DefaultViewName;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Symbol's Views":
                                    if (obj.Appearance != null && obj.Appearance.Symbol != null && obj.Appearance.Symbol.Symbol != null)
                                    {
                                        ObjectSymbol symbol = obj.Appearance.Symbol;
                                        // Joins view names with one space and no trailing
                                        // separator: views named Front and Back give "Front Back",
                                        // and a definition with no views gives an empty string.
                                        // 300 is only the starting capacity.
                                        var sb = new System.Text.StringBuilder(300);
                                        foreach (ShapeView view in symbol.Symbol.Views)
                                        {
                                            if (sb.Length > 0)
                                                sb.Append(' ');
                                            sb.Append(view.ViewName);
                                        }
                                        row[k + 2] = sb.ToString();
                                    }
                                    else
                                        row[k + 2] = null;
                                    // Always read-only, since the text is derived from the
                                    // definition's view list.
                                    readonlys[k] = true;
                                    break;
                                case "Text Size":
                                    if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                    {
                                        ObjectText text = obj.Appearance.TextFormat;
                                        // Every text-format column below follows the same pattern:
                                        // value and editable when TextFormat exists, otherwise
                                        // null and read-only.
                                        row[k + 2] = text.FontSize;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Font Name":
                                    if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                    {
                                        ObjectText text = obj.Appearance.TextFormat;
                                        // FontType is the string the Font Name combo edits.
                                        row[k + 2] = text.FontType;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Text Justification":
                                    if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                    {
                                        ObjectText text = obj.Appearance.TextFormat;
                                        row[k + 2] = text.Justification;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Text Is Default Color":
                                    if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                    {
                                        ObjectText text = obj.Appearance.TextFormat;
                                        // Shown read-only although FormatRow can write it.
                                        row[k + 2] = text.IsDefaultColor;
                                    }
                                    else
                                        row[k + 2] = null;
                                    readonlys[k] = true;
                                    break;
                                case "Text Color":
                                    if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                    {
                                        ObjectText text = obj.Appearance.TextFormat;
                                        row[k + 2] = text.TextColor;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Text Rotation":
                                    if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                    {
                                        ObjectText text = obj.Appearance.TextFormat;
                                        row[k + 2] = text.TextRotate;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Text Style":
                                    if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                    {
                                        ObjectText text = obj.Appearance.TextFormat;
                                        row[k + 2] = text.TextStyle;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Text Vertical Alignment":
                                    if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                    {
                                        ObjectText text = obj.Appearance.TextFormat;
                                        row[k + 2] = text.VAlignment;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                case "Text Placement":
                                    if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                    {
                                        ObjectText text = obj.Appearance.TextFormat;
                                        // Anchors are joined into one point string, the same form
                                        // FormatRow parses back with TryParsePoint.
                                        string point = AbstractViewSettings.ToPointString(text.XAnchor, text.YAnchor);
                                        row[k + 2] = point;
                                        readonlys[k] = false;
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                    break;
                                default:
                                    // Unknown header names leave the slot null and the flag false.
                                    continue;
                            }
                            continue;
                        // Attribute columns look up the attribute by the same header text. An item
                        // object lacking that attribute leaves the slot null and the flag false; a
                        // non-item object gets an empty read-only cell.
                        case ContextItemType.Attr:
                            if (obj is IItemObject)
                            {
                                Attr atr = ((IItemObject)obj).Attributes.FindByName(value);
                                if (atr == null)
                                    continue;
                                // The cell holds the attribute's AttrValue object, not a converted
                                // string.
                                row[k + 2] = atr.Value.AttrValue;
                                readonlys[k] = false;
                            }
                            else
                            {
                                row[k + 2] = string.Empty;
                                readonlys[k] = true;
                            }
                            continue;
                        // Classification columns show the ClassificationItem that the object's
                        // entry for this classification points to, resolved by ID through the
                        // diagnostic's full item list. Every failed step gives a null read-only
                        // cell.
                        case ContextItemType.Class:
                            if (col.Classification != null)
                            {
                                if (obj is FunctionalObject)
                                {
                                    var ci = ((FunctionalObject)obj).Classifications.GetByClassification(col.Classification);
                                    if (ci != null)
                                    {
                                        // The diagnostic is dereferenced here, so classification
                                        // columns require a non-null diagnostic.
                                        ClassificationItem item = diagnostic.AllClassificationItems.GetByID(ci.ClassificationItemID);
                                        if (item != null)
                                        {
                                            row[k + 2] = item;
                                            readonlys[k] = false;
                                        }
                                        else
                                        {
                                            row[k + 2] = null;
                                            readonlys[k] = true;
                                        }
                                    }
                                    else
                                    {
                                        row[k + 2] = null;
                                        readonlys[k] = true;
                                    }
                                }
                                else
                                {
                                    row[k + 2] = null;
                                    readonlys[k] = true;
                                }
                            }
                            else
                            {
                                row[k + 2] = null;
                                readonlys[k] = true;
                            }
                            continue;
                        default:
                            continue;
                    }
                }
                // Only objects that passed the filter reach this point; rows and masks are added
                // together, so they stay index-aligned.
                rows.Add(row);
                readonlies.Add(readonlys);
            }
            // Hands the collected rows to the base class, passing back the count and id item from
            // PreFill unchanged.
            PostFillAndSelect(grid, rows, idItem, count, readonlies);
        }


        /// <summary>
        /// Tests one object against the grid filter for a single column. A blank filter or missing
        /// column lets every object through; otherwise the column's value is turned into text, and
        /// both it and the filter pass through IgnoreCaseAndTrim before a substring test. For
        /// example, a filter on Class turns the ObjectType into text through the column's
        /// ValueToString and then checks that text for the filter substring.
        /// </summary>
        public override bool ShouldApplyValue(object source, string filterText, GridContextItem col, WorkbenchDiagnostic diagnostic)
        {
            if (filterText.IsNullOrBlank() || col == null)
                return true;

            // The filter is normalised once here and reused by every case.
            string s = filterText.IgnoreCaseAndTrim();
            string columnName = col.ColumnName;

            // The Object and Attr cases expect source to be a DesignObject.
            DesignObject obj = source as DesignObject;

            switch (col.ItemType)
            {
                case ContextItemType.Object:
                    // A column without a name rejects the object.
                    if (columnName == null)
                        return false;
                    switch (columnName)
                    {
                        case "Name":
                            return obj.Name.IgnoreCaseAndTrim().Contains(s);
                        case "Class":
                            // Class text comes from the column's ValueToString delegate; a blank
                            // result rejects the object.
                            string value = col.ValueToString(obj.ObjectType);
                            if (!value.IsNullOrBlank())
                                return value.IgnoreCaseAndTrim().Contains(s);
                            return false;
                        case "In Scope":
                            // Booleans and numbers compare through ToString, so the filter must be
                            // a substring of that text.
                            return obj.InScope.ToString().IgnoreCaseAndTrim().Contains(s);
                        case "Failure rate":
                            // As in ApplyGridSelection, an Item uses its own value and an
                            // ItemObject uses its parent's; any other object is rejected.
                            if (obj is Item)
                                return ((Item)obj).FailureRate.ToString().IgnoreCaseAndTrim().Contains(s);
                            if (obj is ItemObject)
                                return ((ItemObject)obj).ParentItem.FailureRate.ToString().IgnoreCaseAndTrim().Contains(s);
                            return false;
                        case "F-R, expected":
                            if (obj is Item)
                                return ((Item)obj).RelativeFailProb.ToString().IgnoreCaseAndTrim().Contains(s);
                            if (obj is ItemObject)
                                return ((ItemObject)obj).ParentItem.RelativeFailProb.ToString().IgnoreCaseAndTrim().Contains(s);
                            return false;
                        case "Description":
                            // A FunctionalObject with a blank description, and any non-functional
                            // object, is rejected.
                            if (obj is FunctionalObject)
                            {
                                string description = ((FunctionalObject)obj).Description;
                                if (!description.IsNullOrBlank())
                                    return description.IgnoreCaseAndTrim().Contains(s);
                            }
                            return false;
                        // For the three symbol-flag columns, a missing Appearance or Symbol lets
                        // the object pass. The other appearance and text columns reject the object
                        // in the same situation.
                        case "Symbol In Background":
                            if (obj.Appearance != null)
                                return obj.Appearance.InBackground.ToString().IgnoreCaseAndTrim().Contains(s);
                            return true;
                        case "Symbol Flip Horizontal":
                            if (obj.Appearance != null && obj.Appearance.Symbol != null)
                                return obj.Appearance.Symbol.IsFlipHorizontal.ToString().IgnoreCaseAndTrim().Contains(s);
                            return true;
                        case "Symbol Flip Vertical":
                            if (obj.Appearance != null && obj.Appearance.Symbol != null)
                                return obj.Appearance.Symbol.IsFlipVertical.ToString().IgnoreCaseAndTrim().Contains(s);
                            return true;
                        case "Symbol's Symbol":
                            // The name must be non-null before the substring test; a missing
                            // symbol chain rejects.
                            if (obj.Appearance != null && obj.Appearance.Symbol != null && obj.Appearance.Symbol.Symbol != null)
                            {
                                var symbol = obj.Appearance.Symbol.Symbol;
                                if (symbol.Name == null)
                                    return false;
                                return symbol.Name.IgnoreCaseAndTrim().Contains(s);
                            }
                            return false;
                        case "Symbol's Default View":
                            if (obj.Appearance != null && obj.Appearance.Symbol != null)
                            {
                                var symbol = obj.Appearance.Symbol;
                                string name = symbol.DefaultViewName;
                                if (name == null)
                                    return false;
                                return name.IgnoreCaseAndTrim().Contains(s);
                            }
                            return false;
                        // Rebuilds the same space-joined view list as ApplyGridSelection, so a
                        // filter spanning two names, such as "Front Back", can match.
                        case "Symbol's Views":
                            if (obj.Appearance != null && obj.Appearance.Symbol != null && obj.Appearance.Symbol.Symbol != null)
                            {
                                var symbol = obj.Appearance.Symbol.Symbol;
                                var sb = new System.Text.StringBuilder(300);
                                foreach (ShapeView view in symbol.Views)
                                {
                                    if (sb.Length > 0)
                                        sb.Append(' ');
                                    sb.Append(view.ViewName);
                                }
                                return sb.ToString().IgnoreCaseAndTrim().Contains(s);
                            }
                            return false;
                        case "Font Name":
                            if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                return obj.Appearance.TextFormat.FontType.IgnoreCaseAndTrim().Contains(s);
                            return false;
                        case "Text Justification":
                            if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                return obj.Appearance.TextFormat.Justification.ToString().IgnoreCaseAndTrim().Contains(s);
                            return false;
                        case "Text Is Default Color":
                            if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                return obj.Appearance.TextFormat.IsDefaultColor.ToString().IgnoreCaseAndTrim().Contains(s);
                            return false;
                        case "Text Style":
                            if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                return obj.Appearance.TextFormat.TextStyle.ToString().IgnoreCaseAndTrim().Contains(s);
                            return false;
                        case "Text Vertical Alignment":
                            if (obj.Appearance != null && obj.Appearance.TextFormat != null)
                                return obj.Appearance.TextFormat.VAlignment.ToString().IgnoreCaseAndTrim().Contains(s);
                            return false;
                    }
                    // Object columns with no case above, such as Color, Symbol Placement, Symbol
                    // Height, Symbol Rotation, Text Size, Text Color, Text Rotation and Text
                    // Placement, reject every object while a filter is active.
                    return false;
                // Attribute columns match on the text of the attribute's value; a missing
                // attribute, a blank value or a non-item object rejects.
                case ContextItemType.Attr:
                    if (obj is IItemObject)
                    {
                        Attr atr = ((IItemObject)obj).Attributes.FindByName(col.ColumnName);
                        if (atr != null)
                        {
                            string val = atr.Value.AttrValue.ToString();
                            if (!val.IsNullOrBlank())
                                return val.IgnoreCaseAndTrim().Contains(s);
                        }
                    }
                    return false;
            }
            // Classification columns, and any other item type, reject the object while a filter is
            // active.
            return false;
        }

        /// <summary>
        /// Writes an edited value v back into the design object for column col. Each case accepts
        /// the column's own type directly and, for most, also a string parsed by the matching
        /// helper. A value of any other type, or a missing Appearance, Symbol or TextFormat part,
        /// leaves the object unchanged. Every successful write sets UpdateRequired on the design
        /// when there is one.
        /// </summary>
        public override void FormatRow(DataGridViewRow r, object source, GridContextItem col, object v, WorkbenchDiagnostic diagnostic)
        {
            // Design may be null; the writes still happen and only the update flag is skipped.
            ProjectData design = diagnostic != null ? diagnostic.Design : null;

            DesignObject obj = source as DesignObject;
            if (obj == null)
                return;
            string columnName = col.ColumnName;

            switch (col.ItemType)
            {
                case ContextItemType.Object:
                    // A null column name skips all object cases.
                    if (columnName != null)
                        switch (columnName)
                        {
                            // In Scope takes a bool, or a string that FromTrueFalse accepts; a
                            // string it rejects is ignored.
                            case "In Scope":
                                if (v is bool)
                                {
                                    obj.InScope = (bool)v;
                                    
                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                bool val;
                                if (v is string && ((string)v).FromTrueFalse(out val))
                                {
                                    obj.InScope = val;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                }
                                break;
                            case "Description":
                                // Only FunctionalObject has a Description, and only string values
                                // are stored.
                                if (obj is FunctionalObject && v is string)
                                {
                                    ((FunctionalObject)obj).Description = (string)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                }
                                break;
                            case "Color":
                                // Colour is written only when a Color value arrives and the symbol
                                // exists.
                                if (obj.Appearance == null || obj.Appearance.Symbol == null || !(v is Color))
                                    break;
                                obj.Appearance.Symbol.Color = (Color)v;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Symbol Placement":
                                // Placement edits arrive as text: TryParsePoint turns the string
                                // into a Point and both coordinates are written. Text that does
                                // not parse changes nothing.
                                if (obj.Appearance == null || obj.Appearance.Placement == null)
                                    break;
                                Point value;
                                if (!(v is string) || !AbstractViewSettings.TryParsePoint((string)v, out value)) break;
                                obj.Appearance.Placement.X = value.X;
                                obj.Appearance.Placement.Y = value.Y;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Symbol Height":
                                // The symbol variable declared in this case is reused by the later
                                // flip and rotation cases, because all cases share the switch's
                                // scope.
                                if (obj.Appearance == null || obj.Appearance.Symbol == null) break;
                                ObjectSymbol symbol = obj.Appearance.Symbol;
                                Size size;
                                if (!(v is string) || !AbstractViewSettings.TryParseSize((string)v, out size)) break;
                                // Both dimensions come from the one parsed Size, so a single edit
                                // resizes the symbol in both directions.
                                symbol.Height = size.Height;
                                symbol.Width = size.Width;


                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Symbol In Background":
                                // Unlike the flip cases, the background flag needs only
                                // Appearance, not the symbol.
                                if (obj.Appearance == null) break;
                                if (v is bool)
                                {
                                    obj.Appearance.InBackground = (bool)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                bool inbackground;
                                if (!(v is string) || !((string)v).FromTrueFalse(out inbackground))
                                    break;
                                obj.Appearance.InBackground = inbackground;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Symbol Flip Horizontal":
                                if (obj.Appearance == null || obj.Appearance.Symbol == null) break;
                                symbol = obj.Appearance.Symbol;
                                if (v is bool)
                                {
                                    symbol.IsFlipHorizontal = (bool)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                bool isFlippedHorizontally;
                                if (!(v is string) || !((string)v).FromTrueFalse(out isFlippedHorizontally))
                                    break;
                                symbol.IsFlipHorizontal = isFlippedHorizontally;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Symbol Flip Vertical":
                                if (obj.Appearance == null || obj.Appearance.Symbol == null) break;
                                symbol = obj.Appearance.Symbol;
                                if (v is bool)
                                {
                                    symbol.IsFlipVertical = (bool)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                bool isFlippedVertically;
                                if (!(v is string) || !((string)v).FromTrueFalse(out isFlippedVertically))
                                    break;
                                symbol.IsFlipVertical = isFlippedVertically;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Symbol Rotation":
                                if (obj.Appearance == null || obj.Appearance.Symbol == null) break;
                                symbol = obj.Appearance.Symbol;
                                // Rotation accepts a double, or a string that FromString converts
                                // to a double; an int is neither and is ignored.
                                if (v is double)
                                {
                                    symbol.Rotation = (double)v;
                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                double rotation;
                                if (!(v is string) || !((string)v).FromString(out rotation))
                                    break;
                                symbol.Rotation = rotation;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Symbol's Symbol":
                                // Writes to the Symbol object reached through the object's
                                // ObjectSymbol.
                                if (obj.Appearance == null || obj.Appearance.Symbol == null || obj.Appearance.Symbol.Symbol == null) break;
                                var mySymbol = obj.Appearance.Symbol.Symbol;
                                if (!(v is string)) break;
                                mySymbol.Name = ((string)v);

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Text Size":
                                if (obj.Appearance == null || obj.Appearance.TextFormat == null)
                                    break;
                                var fontSizeFormat = obj.Appearance.TextFormat;
                                // Text size accepts an int, or a string that FromString converts
                                // to an int; other numeric types, such as double, are ignored.
                                if (v is int)
                                {
                                    fontSizeFormat.FontSize = (int)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                int fontSize;
                                if (!(v is string) || !((string)v).FromString(out fontSize))
                                    break;
                                fontSizeFormat.FontSize = fontSize;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Font Name":
                                if (obj.Appearance == null || obj.Appearance.TextFormat == null)
                                    break;
                                var fontNameFormat = obj.Appearance.TextFormat;
                                if (!(v is string)) break;
                                // Any string is stored as the font type without being checked
                                // against the installed-font list.
                                fontNameFormat.FontType = (string)v;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Text Justification":
                                if (obj.Appearance == null || obj.Appearance.TextFormat == null)
                                    break;
                                var justificationFormat = obj.Appearance.TextFormat;
                                // The enum value is accepted first, then a string parsed through
                                // JustificationClass.TryParse.
                                if (v is Justification)
                                {
                                    justificationFormat.Justification = (Justification)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                Justification justification;
                                if (!(v is string) || !JustificationClass.TryParse((string)v, out justification))
                                    break;
                                justificationFormat.Justification = justification;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Text Is Default Color":
                                if (obj.Appearance == null || obj.Appearance.TextFormat == null)
                                    break;
                                var defaultColorFormat = obj.Appearance.TextFormat;
                                // Same bool-or-string rule as the other flag columns.
                                if (v is bool)
                                {
                                    defaultColorFormat.IsDefaultColor = (bool)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                bool defaultColor;
                                if (!(v is string) || !((string)v).FromTrueFalse(out defaultColor))
                                    break;
                                defaultColorFormat.IsDefaultColor = defaultColor;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Text Color":
                                if (obj.Appearance == null || obj.Appearance.TextFormat == null)
                                    break;
                                var colorFormat = obj.Appearance.TextFormat;
                                // Text colour accepts only a Color value; strings are not parsed.
                                if (!(v is Color)) break;
                                colorFormat.TextColor = ((Color)v);

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Text Rotation":
                                if (obj.Appearance == null || obj.Appearance.TextFormat == null)
                                    break;
                                var rotationFormat = obj.Appearance.TextFormat;
                                if (v is int)
                                {
                                    rotationFormat.TextRotate = (int)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                int rotate;
                                // Text rotation follows the int-or-string rule of Text Size.
                                if (!(v is string) || !((string)v).FromString(out rotate))
                                    break;
                                rotationFormat.TextRotate = rotate;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Text Style":
                                if (obj.Appearance == null || obj.Appearance.TextFormat == null)
                                    break;
                                var styleFormat = obj.Appearance.TextFormat;
                                if (v is TextStyle)
                                {
                                    styleFormat.TextStyle = (TextStyle)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                TextStyle textStyle;
                                // Strings go through TextStyleClass.TryParseTextStyle, whereas
                                // FormatCell matches style names by substring.
                                if (!(v is string) || !TextStyleClass.TryParseTextStyle((string)v, out textStyle))
                                    break;
                                styleFormat.TextStyle = textStyle;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Text Vertical Alignment":
                                if (obj.Appearance == null || obj.Appearance.TextFormat == null)
                                    break;
                                var alignmentFormat = obj.Appearance.TextFormat;
                                if (v is VAlignment)
                                {
                                    alignmentFormat.VAlignment = (VAlignment)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                VAlignment vAlign;
                                // Strings are parsed through VAlignmentClass.TryParse; other value
                                // types are ignored.
                                if (!(v is string) || !VAlignmentClass.TryParse((string)v, out vAlign))
                                    break;
                                alignmentFormat.VAlignment = vAlign;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Text Placement":
                                if (obj.Appearance == null || obj.Appearance.TextFormat == null)
                                    break;
                                var placementFormat = obj.Appearance.TextFormat;
                                Point point;
                                if (!(v is string) || !AbstractViewSettings.TryParsePoint((string)v, out point))
                                    break;
                                // Both anchors come from the single parsed Point.
                                placementFormat.XAnchor = point.X;
                                placementFormat.YAnchor = point.Y;

                                if (design != null)
                                    design.UpdateRequired = true;
                                // Returning here has the same effect as break, since nothing
                                // follows the switch for object columns.
                                return;
                        }
                    break;
                // Attribute columns hand the value to UpdateAttribute, together with the object's
                // attribute list and the design; non-item objects are skipped.
                case ContextItemType.Attr:
                    IItemObject itemObject = obj as IItemObject;
                    if (itemObject != null)
                        UpdateAttribute(col, itemObject.Attributes, v, design);
                    break;
            }
        }

        /// <summary>
        /// Sets the displayed value of cell e after an edit, using the same conversions as
        /// FormatRow but storing the result in the cell instead of in the object. Attribute columns
        /// are the exception: they are written to the object through UpdateAttribute and then read
        /// back. A value of an unexpected type leaves the cell as it was. The cell is invalidated
        /// at the end so the grid repaints it.
        /// </summary>
        public override void FormatCell(DataGridViewCell e, object source, GridContextItem col, object v, WorkbenchDiagnostic diagnostic)
        {
            ProjectData design = diagnostic != null ? diagnostic.Design : null;

            DesignObject obj = source as DesignObject;
            if (obj == null)
                return;
            // Unlike FormatRow, these cases do not check the object's Appearance parts, since only
            // the cell is written.
            string columnName = col.ColumnName;

            switch (col.ItemType)
            {
                case ContextItemType.Object:
                    if (columnName != null)
                        switch (columnName)
                        {
                            case "In Scope":
                                // In Scope accepts a bool or a FromTrueFalse string; either way
                                // the cell receives a bool.
                                if (v is bool)
                                    e.Value = (bool)v;
                                else if (v is string && ((string)v).FromTrueFalse(out bool val))
                                    e.Value = val;
                                break;
                            case "Description":
                                // Description is cast straight to string, so v must be a string or
                                // null here.
                                e.Value = (string)v;
                                break;
                            case "Color":
                                // Besides setting the cell, a Color value also sets UpdateRequired
                                // on the design.
                                if (!(v is Color)) break;
                                e.Value = (Color)v;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Symbol Placement":
                                // Point text is parsed and then formatted again with
                                // ToPointString, so the cell shows the formatted form of what was
                                // typed.
                                if (!(v is string) || !AbstractViewSettings.TryParsePoint((string)v, out Point placement)) break;
                                e.Value = AbstractViewSettings.ToPointString(placement.X, placement.Y);
                                break;
                            case "Symbol Height":
                                // Size text goes through TryParseSize and back out through
                                // ToSizeString with height first, the same order
                                // ApplyGridSelection uses.
                                if (!(v is string) || !AbstractViewSettings.TryParseSize((string)v, out Size size)) break;
                                e.Value = AbstractViewSettings.ToSizeString(size.Height, size.Width);
                                break;
                            case "Symbol In Background":
                                // The three flag columns share one rule: a bool is stored as is,
                                // and a string is stored as the bool that FromTrueFalse yields.
                                if (v is bool)
                                {
                                    e.Value = (bool)v;
                                    break;
                                }
                                if (!(v is string) || !((string)v).FromTrueFalse(out bool inbackground))
                                    break;
                                e.Value = inbackground;
                                break;
                            case "Symbol Flip Horizontal":
                                if (v is bool)
                                {
                                    e.Value = (bool)v;
                                    break;
                                }
                                if (!(v is string) || !((string)v).FromTrueFalse(out bool isFlippedHorizontally))
                                    break;
                                e.Value = isFlippedHorizontally;
                                break;
                            case "Symbol Flip Vertical":
                                if (v is bool)
                                {
                                    e.Value = (bool)v;
                                    break;
                                }
                                if (!(v is string) || !((string)v).FromTrueFalse(out bool isFlippedVertically))
                                    break;
                                e.Value = isFlippedVertically;
                                break;
                            case "Symbol Rotation":
                                // A double is stored directly; a string is stored only if
                                // FromString converts it.
                                if (v is double)
                                {
                                    e.Value = (double)v;
                                    break;
                                }
                                if (!(v is string) || !((string)v).FromString(out double rotation))
                                    break;
                                e.Value = rotation;
                                break;
                            case "Symbol's Symbol":
                                if (!(v is string)) break;
                                e.Value = (string)v;
                                break;
                            case "Text Size":
                                if (v is int)
                                {
                                    e.Value = (int)v;
                                    break;
                                }
                                // Integer columns store an int directly, or the int that
                                // FromString yields from a string.
                                if (!(v is string) || !((string)v).FromString(out int fontSize))
                                    break;
                                e.Value = fontSize;
                                break;
                            case "Font Name":
                                if (!(v is string)) break;
                                e.Value = (string)v;
                                break;
                            case "Text Justification":
                                if (v is Justification)
                                {
                                    e.Value = (Justification)v;
                                    break;
                                }
                                // The enum is stored directly, or parsed from a string with
                                // JustificationClass.TryParse.
                                if (!(v is string) || !JustificationClass.TryParse((string)v, out Justification textJustification))
                                    break;
                                e.Value = textJustification;
                                break;
                            case "Text Is Default Color":
                                if (v is bool)
                                {
                                    e.Value = (bool)v;
                                    break;
                                }
                                if (!(v is string) || !((string)v).FromTrueFalse(out bool defaultColor))
                                    break;
                                e.Value = defaultColor;
                                break;
                            case "Text Color":
                                // Only a Color value reaches the cell.
                                if (!(v is Color)) break;
                                e.Value = (Color)v;
                                break;
                            case "Text Rotation":
                                if (v is int)
                                {
                                    e.Value = (int)v;
                                    break;
                                }
                                if (!(v is string) || !((string)v).FromString(out int rotate))
                                    break;
                                e.Value = rotate;
                                break;
                            // Text Style hands the cell update to UpdateTextStyleCell. A string is
                            // searched for the style names in the order Bold, Italic, Underline,
                            // and the first match wins: "Bold Italic" gives Bold. A string
                            // containing none of them, such as Normal, leaves the cell untouched.
                            case "Text Style":
                                if (v is TextStyle)
                                {
                                    TextStyle txtStyle = (TextStyle)v;
                                    UpdateTextStyleCell(e, txtStyle);
                                }
                                else if (v is string)
                                {
                                    string txt = (string)v;
                                    if (txt.Contains(TextStyle.Bold.ToString()))
                                        UpdateTextStyleCell(e, TextStyle.Bold);
                                    else if (txt.Contains(TextStyle.Italic.ToString()))
                                        UpdateTextStyleCell(e, TextStyle.Italic);
                                    else if (txt.Contains(TextStyle.Underline.ToString()))
                                        UpdateTextStyleCell(e, TextStyle.Underline);
                                }
                                break;
                            case "Text Vertical Alignment":
                                // Unlike the other display-only cases, vertical alignment also
                                // sets UpdateRequired on the design.
                                if (v is VAlignment)
                                {
                                    e.Value = (VAlignment)v;

                                    if (design != null)
                                        design.UpdateRequired = true;
                                    break;
                                }
                                if (!(v is string) || !VAlignmentClass.TryParse((string)v, out VAlignment vAlign))
                                    break;
                                e.Value = vAlign;

                                if (design != null)
                                    design.UpdateRequired = true;
                                break;
                            case "Text Placement":
                                if (!(v is string) || !AbstractViewSettings.TryParsePoint((string)v, out Point point)) break;
                                e.Value = AbstractViewSettings.ToPointString(point.X, point.Y);
                                break;
                        }
                    break;
                // Attribute edits are stored first, then the attribute is looked up again by
                // column name so the cell shows the stored value. If the attribute is still
                // missing, the cell value is left unchanged.
                case ContextItemType.Attr:
                    IItemObject itemObject = obj as IItemObject;
                    if (itemObject != null)
                    {
                        UpdateAttribute(col, itemObject.Attributes, v, design);

                        var att = itemObject.Attributes.FindByName(col.ColumnName);
                        if (att != null)
                            e.Value = att.Value.AttrValue;
                    }
                    break;
            }

            // A cell not attached to a grid is not invalidated.
            if (e.DataGridView != null)
                e.DataGridView.InvalidateCell(e);
        }

        #endregion
    }
}
