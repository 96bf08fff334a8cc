/*
 * Builds the column definitions, option trees, grid rows, filtering and edit handling for a grid
 * that lists selected design objects. A static constructor fills four shared arrays of
 * GridContextItem, one per option group: object details, appearance, text format and IO flag
 * interpretation. ApplyTreeSettings creates the top-level groups, OnTreeBuilding adds or removes
 * the flag group as the selection changes, and ApplyNodeSettings toggles columns in
 * SelectedColumns. ApplyGridSelection fills one row per object that passes ShouldApplyValue.
 * FormatRow and FormatCell write edits back to the objects and cells, and OnCellsSelected clears
 * classifications. Both tree overloads, for TreeControl and for RadTreeView, follow the same
 * steps, so a change to one must be made to the other.
 */
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.symbols;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Workbench;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EVRALIX.Controls.GridView.ViewSettings
{
	/// <summary>
	/// Grid settings for design objects. All column metadata lives in static arrays that every
	/// instance shares, while the selected columns come from the base class through
	/// SelectedColumns.
	/// </summary>
	internal class ObjectViewSettings : AbstractViewSettings
	{
		/// <summary>
		/// Reports Objects so the grid can tell this settings class apart from those of other
		/// content kinds.
		/// </summary>
		public override GridContentsType ContentsType
		{
			get
			{
				return GridContentsType.Objects;
			}
		}

		/// <summary>
		/// Column items for the "Object Details" tree group. ApplyTreeSettings and
		/// ApplyNodeSettings read this array through ObjectDetails.
		/// </summary>
		private static GridContextItem[] _objectDetails;

		public static GridContextItem[] ObjectDetails
		{
			get
			{
				return _objectDetails;
			}
		}

		/// <summary>
		/// Column items for the "Appearance" group. ApplyNodeSettings reads them through
		/// ObjectAppearanceDetails.
		/// </summary>
		private static GridContextItem[] _objectAppearance;

		public static GridContextItem[] ObjectAppearanceDetails
		{
			get
			{
				return _objectAppearance;
			}
		}

		/// <summary>
		/// Column items for the "Text Format" group. They include the font list, which is captured
		/// once when the type is first used.
		/// </summary>
		private static GridContextItem[] _objectTextFormat;

		public static GridContextItem[] ObjectTextFormat
		{
			get
			{
				return _objectTextFormat;
			}
		}

		/// <summary>
		/// Holds a single column item for the "Flag Interpretation" group. That group is shown only
		/// while the selection holds IO objects.
		/// </summary>
		private static GridContextItem[] _ioFlagInterpretation;

		public static GridContextItem[] IoFlagInterpretation
		{
			get
			{
				return _ioFlagInterpretation;
			}
		}

		/// <summary>
		/// Runs once, before the first use of the type, and fills all four shared arrays. Any
		/// change here affects every grid that uses ObjectViewSettings, because the arrays are
		/// static rather than per instance.
		/// </summary>
		static ObjectViewSettings()
		{
			// One maroon colour is used as the category colour for most items. The Boolean items
			// pass green in its place.
			Color category = Colors.Maroon.ToColor();

			// The five RepairItemVisibility options each get a ValueColor, so every option in the
			// combo box has its own colour: Off is gray, All is green, On is orange, LowestLevel
			// is maroon and ParentOnly is red.
			GridContextItem repairItem = new GridContextItem("Repair Item\r\nHierarchy", GridDataType.ComboBox, ContextItemType.Content, false, category, new object[]
					{
						RepairItemVisibility.Off,
						RepairItemVisibility.All,
						RepairItemVisibility.On,
						RepairItemVisibility.LowestLevel,
						RepairItemVisibility.ParentOnly
					},
					new ValueColor[] {
						new ValueColor(Colors.Gray.ToColor(), RepairItemVisibility.Off),
						new ValueColor(Colors.Green.ToColor(), RepairItemVisibility.All),
						new ValueColor(Colors.Orange.ToColor(), RepairItemVisibility.On),
						new ValueColor(Colors.Maroon.ToColor(), RepairItemVisibility.LowestLevel),
						new ValueColor(Colors.Red.ToColor(), RepairItemVisibility.ParentOnly)
					}, typeof(RepairItemVisibility));
			// Shows the display value from RepairItemVisibilityExtensions rather than the enum
			// name. Any value that is not a RepairItemVisibility, null included, shows as an empty
			// string.
			repairItem.ValueToString = (value) => value is RepairItemVisibility ? RepairItemVisibilityExtensions.GetDisplayValue((RepairItemVisibility)value) : string.Empty;

			//object
			_objectDetails = new GridContextItem[] {
				new GridContextItem("Other\r\nAttributes", GridDataType.Text, ContextItemType.Content, true),
				new GridContextItem("Object", GridDataType.ComboBox, ContextItemType.Content, true, category, new object[]
					{
						ObjectType.Block,
						ObjectType.BlockPath,
						ObjectType.Element,
						ObjectType.ElementPath
					},
					new ValueColor[] {
						new ValueColor(Colors.Blue.ToColor(), ObjectType.Block), 
						new ValueColor(Colors.Purple.ToColor(), ObjectType.BlockPath), 
						new ValueColor(Colors.Teal.ToColor(), ObjectType.Element), 
						new ValueColor(Colors.Red.ToColor(), ObjectType.ElementPath) }, typeof(ObjectType)),
				new GridContextItem("Object\r\nDisplayed", GridDataType.Boolean, ContextItemType.Content, false, Colors.Green.ToColor(), new object[]
						{
							true, 
							false
						},
						new ValueColor[] {
							new ValueColor(Colors.Green.ToColor(), true),
							new ValueColor(Colors.Red.ToColor(), false)
						}, typeof(bool)),
				new GridContextItem("Failure\r\nRate", GridDataType.Scientific, ContextItemType.Content, true, category),
				new GridContextItem("Relative\r\nProbability", GridDataType.Scientific, ContextItemType.Content, true, category),
				new GridContextItem("Item\r\nDescription", GridDataType.Text, ContextItemType.Content, false, category),
				repairItem
			};

            //appearance
            _objectAppearance = new GridContextItem[] {
				new GridContextItem("Color", GridDataType.Color, ContextItemType.Content, false, category),
				new GridContextItem("Location", GridDataType.Point, ContextItemType.Content, false, category),
				new GridContextItem("Rectangle", GridDataType.Size, ContextItemType.Content, false, category),
				new GridContextItem("In\r\nBackground", GridDataType.Boolean, ContextItemType.Content, false, Colors.Green.ToColor(), new object[]
						{
							true, 
							false
						},
						new ValueColor[] {
							new ValueColor(Colors.Green.ToColor(), true),
							new ValueColor(Colors.Red.ToColor(), false)
						}, typeof(bool)),
				new GridContextItem("Flip\r\nHorizontal", GridDataType.Boolean, ContextItemType.Content, false, Colors.Green.ToColor(), new object[]
						{
							true,
							false
						},
						new ValueColor[] {
							new ValueColor(Colors.Green.ToColor(), true),
							new ValueColor(Colors.Red.ToColor(), false)
						}, typeof(bool)),
				new GridContextItem("Flip\r\nVertical", GridDataType.Boolean, ContextItemType.Content, false, Colors.Green.ToColor(), new object[]
						{
							true,
							false
						},
						new ValueColor[] {
							new ValueColor(Colors.Green.ToColor(), true),
							new ValueColor(Colors.Red.ToColor(), false)
						}, typeof(bool)),
				new GridContextItem("Rotation", GridDataType.Double, ContextItemType.Content, false, category),
				new GridContextItem("Symbol", GridDataType.Text, ContextItemType.Content, false, category),
				new GridContextItem("Default\r\nView", GridDataType.Text, ContextItemType.Content, true, category),
				new GridContextItem("Available\r\nView(s)", GridDataType.Text, ContextItemType.Content, true, category)
			};

            //text format
            GridContextItem gType = new GridContextItem("Font\r\nType", GridDataType.ComboBox, ContextItemType.Content, false, category);
            // The font combo box is marked as a selection and has no fixed option array. Its list
            // is filled from the installed families just below.
            gType.IsSelection = true;
            // Sized to the family count so the list does not grow while it is filled. Because this
            // runs inside the static constructor, fonts installed after the type is first used are
            // not offered.
            gType.ComboBoxItems = new List<object>(FontFamily.Families.Length);
            foreach (FontFamily f in FontFamily.Families)
			{
                // Only the family name is stored. FormatRow later writes the chosen string
                // straight into TextFormat.FontType.
                gType.ComboBoxItems.Add(f.Name);
            }

			// The three Justification values each have their own colour: Left is blue, Center is
			// navy and Right is olive.
			GridContextItem gJustification = new GridContextItem("Justification", GridDataType.ComboBox, ContextItemType.Content, false, category, new object[]
					{
						Justification.Left,
						Justification.Center,
						Justification.Right
					},
					new ValueColor[] {
						new ValueColor(Colors.Blue.ToColor(), Justification.Left),
						new ValueColor(Colors.Navy.ToColor(), Justification.Center),
						new ValueColor(Colors.Olive.ToColor(), Justification.Right)
					}, typeof(Justification));
			// Uses the enum name for display, so Justification.Center shows as "Center". Any value
			// of another type shows as an empty string.
			gJustification.ValueToString = (value) => value is Justification ? ((Justification)value).ToString() : string.Empty;

			// The TextStyle combo is given null in place of a ValueColor array, so its options
			// carry no per-value colours.
			GridContextItem gStyle = new GridContextItem("Style", GridDataType.ComboBox, ContextItemType.Content, false, category, new object[]
					{
						TextStyle.Regular,
						TextStyle.Bold,
						TextStyle.Italic,
						TextStyle.BoldItalic
					}, null, typeof(TextStyle));
			// Display text and the list of combo items both come from helpers rather than fixed
			// lambdas. FormatCell applies style changes through UpdateTextStyleCell for the same
			// reason.
			gStyle.ValueToString = TextStyleToString;
			gStyle.ComboBoxItemDelegate = GetTextStyleItems;

			GridContextItem gAlignment = new GridContextItem("Vertical\r\nAlignment", GridDataType.ComboBox, ContextItemType.Content, false, category, new object[]
					{
						VAlignment.Top,
						VAlignment.Center,
						VAlignment.Bottom
					}, null, typeof(VAlignment));
			// Like justification, the vertical alignment shows its enum name, and any value of
			// another type shows as an empty string.
			gAlignment.ValueToString = (value) => value is VAlignment ? ((VAlignment)value).ToString() : string.Empty;

			// The order here is the order of the items in the "Text Format" group. It contains
			// font size, font type, justification, default colour, text colour, rotation, style,
			// alignment and anchor.
			_objectTextFormat = new GridContextItem[] {
				new GridContextItem("Font\r\nSize", GridDataType.Int, ContextItemType.Content, false, category),		
				gType,
				gJustification,
				new GridContextItem("Default\r\nColor", GridDataType.Boolean, ContextItemType.Content, false, Colors.Green.ToColor(), new object[]
						{
							true, 
							false
						},
						new ValueColor[] {
							new ValueColor(Colors.Green.ToColor(), true),
							new ValueColor(Colors.Red.ToColor(), false)
						}, typeof(bool)),
				new GridContextItem("Text\r\nColor", GridDataType.Color, ContextItemType.Content, false, category),
				new GridContextItem("Textblock\r\nRotation", GridDataType.Int, ContextItemType.Content, false, category),
				gStyle,
				gAlignment,
				new GridContextItem("Anchor", GridDataType.Point, ContextItemType.Content, false, category)
			};

			//IO flags
			_ioFlagInterpretation = new GridContextItem[]{
				new GridContextItem("Flag\r\nInterpretation", GridDataType.ComboBox, ContextItemType.Content, true, category, new object[]
						{
							FlagType.No,
							FlagType.Yes,
							FlagType.Conditional,
							FlagType.Unknown
						},
						new ValueColor[] {
							new ValueColor(Colors.Red.ToColor(), FlagType.No),
							new ValueColor(Colors.Green.ToColor(), FlagType.Yes),
							new ValueColor(Colors.Orange.ToColor(), FlagType.Conditional),
							new ValueColor(Color.Tan, FlagType.Unknown)
						}, typeof(FlagType))
			};
        }

		/// <summary>
		/// Keeps the "Flag Interpretation" group in step with the current selection. The group is
		/// removed when no selected object is an IO object and is added once when one is. The base
		/// call runs first, and a null collection leaves the tree exactly as the base left it.
		/// </summary>
		public override void OnTreeBuilding(TreeControl tree, WorkbenchDiagnostic diag, SelectedObjectGridContextTypeCollection items)
		{
			base.OnTreeBuilding(tree, diag, items);

			if(items == null)
			{
				return;
			}

			// With no IO objects present, any flag group left over from an earlier selection must
			// go. Otherwise flag columns would stay offered for objects that cannot hold a flag.
			if(!items.HasIoObjects)
			{
				// The loop runs backwards because a node is removed inside it. Removing at index i
				// only shifts the nodes after i, which have already been visited. A forward loop
				// would skip the node that follows each removal.
				for(int i = tree.Nodes.Count - 1; i >= 0; i--)
				{
					Node node = tree.Nodes[i];

					// Groups are matched by their visible text. This string must stay the same as
					// the one used in ApplyTreeSettings and in ApplyNodeSettings.
					if(node.Content == "Flag Interpretation")
					{
						// The node is unchecked before AddRemoveChildren is called with the flag
						// items, so that call sees the group in its unchecked state.
						if(node.IsChecked)
						{
							node.IsChecked = false;
						}

						AddRemoveChildren(node, IoFlagInterpretation);
						// Removal comes after the children are handled, so AddRemoveChildren still
						// works on a node that is part of the tree.
						tree.Nodes.Remove(node);
					}
				}

				return;
			}

			// Scans for an existing flag group so that repeated tree builds with IO objects add it
			// only once.
			bool found = false;

			foreach(Node node in tree.Nodes)
			{
				if(node.Content == "Flag Interpretation")
				{
					found = true;
					break;
				}
			}

			if(found)
			{
				return;
			}

			// A new flag group is appended at the end of the top-level nodes. When Classifications
			// is present, this places the flag group after it, unlike the order used by
			// ApplyTreeSettings.
			Node foundIoFlagNode = new Node("Flag Interpretation");
			tree.Nodes.Add(foundIoFlagNode);
			ApplySelectedItemsToNode(foundIoFlagNode, _ioFlagInterpretation);
		}

		/// <summary>
		/// Does the same as the TreeControl overload, but for a Telerik RadTreeView. It matches on
		/// node.Text and node.Checked in place of Content and IsChecked.
		/// </summary>
		public override void OnTreeBuilding(Telerik.WinControls.UI.RadTreeView tree, WorkbenchDiagnostic diag, SelectedObjectGridContextTypeCollection items)
		{
			base.OnTreeBuilding(tree, diag, items);

			if(items == null)
			{
				return;
			}

			if(!items.HasIoObjects)
			{
				// The loop runs backwards for the same reason as in the other overload: removing a
				// node at i must not shift nodes that have not been visited yet.
				for(int i = tree.Nodes.Count - 1; i >= 0; i--)
				{
					Telerik.WinControls.UI.RadTreeNode node = tree.Nodes[i];

					if(node.Text == "Flag Interpretation")
					{
						if(node.Checked)
						{
							node.Checked = false;
						}

						AddRemoveChildren(node, IoFlagInterpretation);
						tree.Nodes.Remove(node);
					}
				}

				return;
			}

			bool found = false;

			foreach(Telerik.WinControls.UI.RadTreeNode node in tree.Nodes)
			{
				if(node.Text == "Flag Interpretation")
				{
					found = true;
					break;
				}
			}

			if(found)
			{
				return;
			}

			// Adds the flag group once and fills its children with ApplySelectedItemsToTreeNode,
			// the RadTreeView form of the helper.
			Telerik.WinControls.UI.RadTreeNode foundIoFlagNode = new Telerik.WinControls.UI.RadTreeNode("Flag Interpretation");
			tree.Nodes.Add(foundIoFlagNode);
			ApplySelectedItemsToTreeNode(foundIoFlagNode, _ioFlagInterpretation);
		}

        /// <summary>
        /// Builds the top-level option groups in a fixed order: Object Details, Other Attributes,
        /// Appearance, Text Format, Flag Interpretation and Classifications. The second, fifth and
        /// sixth groups appear only when their data exists. The group texts are the keys that
        /// ApplyNodeSettings switches on.
        /// </summary>
        public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic diag, SelectedObjectGridContextTypeCollection items)
        {
            // A null diagnostic gives a null project. The attribute and classification groups are
            // then skipped rather than read.
            ProjectData project = (diag != null) ? diag.Design : null;

            Node nodeDesignObjectDetails = new Node("Object Details");
            tree.Nodes.Add(nodeDesignObjectDetails);
            ApplySelectedItemsToNode(nodeDesignObjectDetails, _objectDetails);

            // The attribute group is built from the project's item attributes, not from a static
            // array. It is left out when the project defines none.
            if(project != null && project.ItemAttributes.Count > 0)
            {
                Node nodeAttributes = new Node("Other Attributes");
                tree.Nodes.Add(nodeAttributes);
                ApplyAttributesToNode(nodeAttributes, project.ItemAttributes);
            }

			Node nodeAppearance = new Node("Appearance");
			tree.Nodes.Add(nodeAppearance);
			ApplySelectedItemsToNode(nodeAppearance, _objectAppearance);

			Node nodeTextFormat = new Node("Text Format");
			tree.Nodes.Add(nodeTextFormat);
			ApplySelectedItemsToNode(nodeTextFormat, _objectTextFormat);

            // Uses the same test as OnTreeBuilding, so a freshly built tree and a rebuilt one
            // agree on whether flags are offered.
            if(items != null && items.HasIoObjects)
            {
                Node nodeFlags = new Node("Flag Interpretation");
                tree.Nodes.Add(nodeFlags);
                ApplySelectedItemsToNode(nodeFlags, _ioFlagInterpretation);
            }
            
            // Classification groups come from the diagnostic. Each one later becomes a column of
            // ContextItemType.Classification.
            if(diag != null && diag.Classifications.Count > 0)
            {
				Node nodeClassifications = new Node("Classifications");
				tree.Nodes.Add(nodeClassifications);
				ApplyClassificationsToNode(nodeClassifications, diag.Classifications);
            }
        }

		/// <summary>
		/// Builds the same groups as the TreeControl overload, in the same order, using the
		/// RadTreeNode helper methods.
		/// </summary>
		public override void ApplyTreeSettings(Telerik.WinControls.UI.RadTreeView tree, WorkbenchDiagnostic diag, SelectedObjectGridContextTypeCollection items)
        {
            ProjectData project = (diag != null) ? diag.Design : null;

            Telerik.WinControls.UI.RadTreeNode nodeDesignObjectDetails = new Telerik.WinControls.UI.RadTreeNode("Object Details");
            tree.Nodes.Add(nodeDesignObjectDetails);
            ApplySelectedItemsToTreeNode(nodeDesignObjectDetails, _objectDetails);

            if(project != null && project.ItemAttributes.Count > 0)
            {
                Telerik.WinControls.UI.RadTreeNode nodeAttributes = new Telerik.WinControls.UI.RadTreeNode("Other Attributes");
                tree.Nodes.Add(nodeAttributes);
                ApplyAttributesToTreeNode(nodeAttributes, project.ItemAttributes);
            }

			Telerik.WinControls.UI.RadTreeNode nodeAppearance = new Telerik.WinControls.UI.RadTreeNode("Appearance");
			tree.Nodes.Add(nodeAppearance);
			ApplySelectedItemsToTreeNode(nodeAppearance, _objectAppearance);

			Telerik.WinControls.UI.RadTreeNode nodeTextFormat = new Telerik.WinControls.UI.RadTreeNode("Text Format");
			tree.Nodes.Add(nodeTextFormat);
			ApplySelectedItemsToTreeNode(nodeTextFormat, _objectTextFormat);

            if(items != null && items.HasIoObjects)
            {
                Telerik.WinControls.UI.RadTreeNode nodeFlags = new Telerik.WinControls.UI.RadTreeNode("Flag Interpretation");
                tree.Nodes.Add(nodeFlags);
                ApplySelectedItemsToTreeNode(nodeFlags, _ioFlagInterpretation);
            }
            
            if(diag != null && diag.Classifications.Count > 0)
            {
				Telerik.WinControls.UI.RadTreeNode nodeClassifications = new Telerik.WinControls.UI.RadTreeNode("Classifications");
				tree.Nodes.Add(nodeClassifications);
				ApplyClassificationsToTreeNode(nodeClassifications, diag.Classifications);
            }
        }

		/// <summary>
		/// Handles a tree node being acted on. A group node has its children filled from the
		/// matching item array. A leaf node carrying a GridContextItem in Tag adds that item to
		/// SelectedColumns or removes it. A null parent does nothing.
		/// </summary>
		public override void ApplyNodeSettings(Node parent, WorkbenchDiagnostic diag)
        {
            ProjectData pd = (diag != null) ? diag.Design : null;

			if(parent == null)
			{
				return;
			}

            // The case labels must match the group texts created in ApplyTreeSettings exactly. Any
            // other text, including a leaf's label, falls to the default branch.
            switch(parent.Content)
            {
                case "Object Details":
                    AddRemoveChildren(parent, ObjectDetails);
                break;
                case "Other Attributes":
                    // Attribute children come from the project at the time of the call, so
                    // attributes added since the tree was built also appear.
                    AddAttributeChildren(parent, pd.ItemAttributes, pd);
                break;
                case "Appearance":
                    AddRemoveChildren(parent, ObjectAppearanceDetails);
                break;
                case "Text Format":
                    AddRemoveChildren(parent, ObjectTextFormat);
                break;
                case "Flag Interpretation":
                    AddRemoveChildren(parent, IoFlagInterpretation);
                break;
                case "Classifications":
                    // diag is read without a null check here. A Classifications group exists only
                    // when ApplyTreeSettings saw a diagnostic with classifications.
                    AddClassificationChildren(parent, diag.Classifications);
                break;
                default:
                    // Only leaf nodes carry a GridContextItem in Tag. Group nodes reach this
                    // branch only if their text matches none of the cases above.
                    GridContextItem gi = parent.Tag as GridContextItem;

                    if(gi != null)
                    {
                        // Membership is flipped against the node's current state: a node that
                        // reads as checked has its item removed, and an unchecked one has its item
                        // added. The caller must therefore invoke this before the check state
                        // changes.
                        if(parent.IsChecked)
                        {
                            SelectedColumns.Remove(gi);
                        }
                        else
                        {
                            SelectedColumns.Add(gi);
                        }
                    }
                break;
            }
        }

		/// <summary>
		/// Same as the TreeControl overload, switching on parent.Text and reading parent.Checked.
		/// </summary>
		public override void ApplyNodeSettings(Telerik.WinControls.UI.RadTreeNode parent, WorkbenchDiagnostic diag)
        {
            ProjectData pd = (diag != null) ? diag.Design : null;

			if(parent == null)
			{
				return;
			}

            switch(parent.Text)
            {
                case "Object Details":
                    AddRemoveChildren(parent, ObjectDetails);
                break;
                case "Other Attributes":
                    AddAttributeChildren(parent, pd.ItemAttributes, pd);
                break;
                case "Appearance":
                    AddRemoveChildren(parent, ObjectAppearanceDetails);
                break;
                case "Text Format":
                    AddRemoveChildren(parent, ObjectTextFormat);
                break;
                case "Flag Interpretation":
                    AddRemoveChildren(parent, IoFlagInterpretation);
                break;
                case "Classifications":
                    AddClassificationChildren(parent, diag.Classifications);
                break;
                default:
                    GridContextItem gi = parent.Tag as GridContextItem;

                    if(gi != null)
                    {
                        // The same toggle rule applies: checked means the item leaves
                        // SelectedColumns, and unchecked means it joins.
                        if(parent.Checked)
                        {
                            SelectedColumns.Remove(gi);
                        }
                        else
                        {
                            SelectedColumns.Add(gi);
                        }
                    }
                break;
            }
        }

        /// <summary>
        /// Sets up the fixed first column, which holds each object's name. The selected content
        /// columns come after it, so SelectedColumns[i] lines up with grid column i + 1.
        /// </summary>
        public override void ApplyGridSettings(DataGridView grid)
        {
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();

			column.HeaderText = "Object Name";
			// The column's Tag carries its own GridContextItem, so code that reads column metadata
			// treats the name column like any other.
			column.Tag = new GridContextItem("Object Name", GridDataType.Text, ContextItemType.Content, false, Colors.Maroon.ToColor());
			grid.Columns.Add(column);
			column.Visible = true;
			column.Width = 150;

			// Resizing runs after the column is added, so the fixed name column is included in the
			// layout.
			ResizeColumns(grid);
        }

        /// <summary>
        /// Builds one value row and one flag row for each design object that passes the filter,
        /// then hands both lists to PostFillAndSelect. An empty selection returns after PreFill
        /// without adding rows.
        /// </summary>
        public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 objects, WorkbenchDiagnostic diag, string filter)
        {
            int count;
            GridContextItem nameCol;
            // PreFill supplies a count and the column used for filtering (nameCol). Both are
            // handed back to PostFillAndSelect at the end.
            PreFill(grid, out count, out nameCol);

            SelectedDesignObjectCollection objs = objects.Objects;
            int objCount = objs.Count;

            if(objCount <= 0)
            {
                return;
            }

            // Both lists are presized to the object count, which is their upper bound, since
            // filtered-out objects add no row.
            List<object[]> values = new List<object[]>(objCount);
            List<bool[]> valid = new List<bool[]>(objCount);
            
            // Read once before the loop. Every row then has the same width, fixed by the column
            // set at the moment of the call.
            int gridLen = SelectedColumns.Count;

            for(int i = 0; i < objCount; i++)
            {
                DesignObject item = objs[i];

                // Objects that fail the filter are skipped before any values are gathered, so no
                // work is spent on hidden rows.
                if(ShouldApplyValue(item, filter, nameCol, diag))
                {
					// Layout: slot 0 holds the object itself, slot 1 its name, and slot it + 2 the
					// value for SelectedColumns[it]. With three selected columns the value array
					// has length 5 and the flag array has length 3.
					object[] objRowValues = new object[SelectedColumns.Count + 2];
					bool[] objRequestedValues = new bool[SelectedColumns.Count];

					// Keeping the object in slot 0 lets later edit and selection code get back to
					// the DesignObject behind a row.
					objRowValues[0] = item;//raw object holder for selecting
					objRowValues[1] = item.Name;
						
					for(int it = 0; it < gridLen; it++)
					{
						// The header at it + 1 is read because grid column 0 is the name column.
						// The header text, not the GridContextItem, chooses the case for content
						// columns.
						string name = grid.Columns[it + 1].HeaderText;
						GridContextItem contextItem = SelectedColumns[it];

						// The item type picks the source: built-in properties, a named attribute,
						// or a classification.
						switch(contextItem.ItemType)
						{
							case ContextItemType.Content:
								switch(name)
								{
									case "Context":
										if(item is IItemObject)
										{
											// Only objects that implement IItemObject have a
											// context path. Others get an empty string with the
											// flag set.
											objRowValues[it + 2] = IItemObjectExtensions.GetContextPath((IItemObject)item);
										}
										else
										{
											objRowValues[it + 2] = string.Empty;
											objRequestedValues[it] = true;
										}
										break;
									case "Object Type":
										objRowValues[it + 2] = item.ObjectType;
										objRequestedValues[it] = true;
										break;
									case "In Scope":
										objRowValues[it + 2] = item.InScope;
										objRequestedValues[it] = true;
										break;
									case "Failure Rate":
										if(item is Item)
										{
											// The value goes in as a string formatted with the
											// current culture rather than as a number, and the
											// flag stays false.
											objRowValues[it + 2] = string.Format("{0}", ((Item)item).FailureRate);
										}
										else if(item is ItemObject)
										{
											// An ItemObject shows the failure rate of its
											// ParentItem, so all objects under one item show the
											// same value.
											objRowValues[it + 2] = string.Format("{0}", ((ItemObject)item).ParentItem.FailureRate);
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Relative Probability":
										if(item is Item)
										{
											objRowValues[it + 2] = string.Format("{0}", ((Item)item).RelativeFailProb);
										}
										else if(item is ItemObject)
										{
											objRowValues[it + 2] = string.Format("{0}", ((ItemObject)item).ParentItem.RelativeFailProb);
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Description":
										if(item is FunctionalObject)
										{
											objRowValues[it + 2] = ((FunctionalObject)item).Description;
										}
										else
										{
											objRowValues[it + 2] = string.Empty;
											objRequestedValues[it] = true;
										}
										break;
									case "Repair Item Hierarchy":
										if(item is Item)
										{
											// Stored as the enum. The column's ValueToString, set
											// in the static constructor, turns it into its display
											// text.
											objRowValues[it + 2] = ((Item)item).RepairItemVisibility;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Color":
										if(item.Appearance != null && item.Appearance.Symbol != null)
										{
											objRowValues[it + 2] = item.Appearance.Symbol.Color;
										}
										else
										{
											objRowValues[it + 2] = null;
										}
										// The flag is set whether or not a colour was found,
										// unlike Location and Rotation, which set it only when the
										// data is missing.
										objRequestedValues[it] = true;
										break;
									case "Location":
										if(item.Appearance != null && item.Appearance.Placement != null)
										{
											ObjectPlacement placement = item.Appearance.Placement;
											// Placement X and Y are turned into a single point
											// string. FormatRow parses that string back with
											// TryParsePoint.
											objRowValues[it + 2] = ToPointString(placement.X, placement.Y);
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Object Size":
										if(item.Appearance != null && item.Appearance.Symbol != null)
										{
											ObjectSymbol symbol = item.Appearance.Symbol;
											// Height is passed before width. FormatRow writes
											// size.Height and size.Width back from TryParseSize,
											// so both directions must keep this order.
											objRowValues[it + 2] = ToSizeString(symbol.Height, symbol.Width);
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "In Background":
										if(item.Appearance != null)
										{
											objRowValues[it + 2] = item.Appearance.InBackground;
										}
										else
										{
											objRowValues[it + 2] = null;
										}
										objRequestedValues[it] = true;
										break;
									case "Horizontal Flip":
										if(item.Appearance != null && item.Appearance.Symbol != null)
										{
											objRowValues[it + 2] = item.Appearance.Symbol.IsFlipHorizontal;
										}
										else
										{
											objRowValues[it + 2] = null;
										}
										objRequestedValues[it] = true;
										break;
									case "Vertical Flip":
										if(item.Appearance != null && item.Appearance.Symbol != null)
										{
											objRowValues[it + 2] = item.Appearance.Symbol.IsFlipVertical;
										}
										else
										{
											objRowValues[it + 2] = null;
										}
										objRequestedValues[it] = true;
										break;
									case "Rotation":
										if(item.Appearance != null && item.Appearance.Symbol != null)
										{
											objRowValues[it + 2] = item.Appearance.Symbol.Rotation;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Symbol Name":
										if(item.Appearance != null && item.Appearance.Symbol != null && item.Appearance.Symbol.Symbol != null)
										{
											objRowValues[it + 2] = item.Appearance.Symbol.Symbol.Name;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "View Name":
										if(item.Appearance != null && item.Appearance.Symbol != null)
										{
											objRowValues[it + 2] = item.Appearance.Symbol.DefaultViewName;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Available View(s)":
										if(item.Appearance != null && item.Appearance.Symbol != null && item.Appearance.Symbol.Symbol != null)
										{
											// View names are joined with ", " into one string. A
											// symbol with the views A and B shows "A, B", and one
											// with no views shows an empty string.
											StringBuilder sb = new StringBuilder(128);

											foreach(ShapeView view in item.Appearance.Symbol.Symbol.Views)
											{
												if(sb.Length > 0)
												{
													sb.Append(", ");
												}

												sb.Append(view.ViewName);
											}

											objRowValues[it + 2] = sb.ToString();
										}
										else
										{
											objRowValues[it + 2] = null;
										}
										objRequestedValues[it] = true;
										break;
									case "Font Size":
										if(item.Appearance != null && item.Appearance.TextFormat != null)
										{
											objRowValues[it + 2] = item.Appearance.TextFormat.FontSize;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Font Type":
										if(item.Appearance != null && item.Appearance.TextFormat != null)
										{
											objRowValues[it + 2] = item.Appearance.TextFormat.FontType;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Justification":
										if(item.Appearance != null && item.Appearance.TextFormat != null)
										{
											objRowValues[it + 2] = item.Appearance.TextFormat.Justification;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Default Text Color":
										if(item.Appearance != null && item.Appearance.TextFormat != null)
										{
											objRowValues[it + 2] = item.Appearance.TextFormat.IsDefaultColor;
										}
										else
										{
											objRowValues[it + 2] = null;
										}
										objRequestedValues[it] = true;
										break;
									case "Text Color":
										if(item.Appearance != null && item.Appearance.TextFormat != null)
										{
											objRowValues[it + 2] = item.Appearance.TextFormat.TextColor;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Text Rotate":
										if(item.Appearance != null && item.Appearance.TextFormat != null)
										{
											objRowValues[it + 2] = item.Appearance.TextFormat.TextRotate;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Text Style":
										if(item.Appearance != null && item.Appearance.TextFormat != null)
										{
											objRowValues[it + 2] = item.Appearance.TextFormat.TextStyle;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Vertical Alignment":
										if(item.Appearance != null && item.Appearance.TextFormat != null)
										{
											objRowValues[it + 2] = item.Appearance.TextFormat.VAlignment;
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Anchor":
										if(item.Appearance != null && item.Appearance.TextFormat != null)
										{
											ObjectText text = item.Appearance.TextFormat;
											objRowValues[it + 2] = ToPointString(text.XAnchor, text.YAnchor);
											objRequestedValues[it] = false;
										}
										else
										{
											objRowValues[it + 2] = null;
											objRequestedValues[it] = true;
										}
										break;
									case "Flag Interpretation":
										if(item is IoObject)
										{
											objRowValues[it + 2] = ((IoObject)item).FlagType;
										}
										else
										{
											objRowValues[it + 2] = null;
										}
										objRequestedValues[it] = true;
										break;
								}
							break;
							// An attribute column is looked up by its header text. When an
							// IItemObject lacks the attribute, its slot stays null and its flag
							// stays false.
							case ContextItemType.Attribute:
								if(item is IItemObject)
								{
									Attr itemAttribute = ((IItemObject)item).Attributes.ResultOf(name);

									if(itemAttribute != null)
									{
										objRowValues[it + 2] = itemAttribute.Value.AttrValue;
                                        objRequestedValues[it] = false;
									}
								}
								else
								{
									// Objects that cannot hold attributes show an empty string and
									// set the flag.
									objRowValues[it + 2] = string.Empty;
									objRequestedValues[it] = true;
								}
							break;
							case ContextItemType.Classification:
							{
								// Classification columns carry their Classification on the context
								// item, so the header text is not used here.
								Classification theClassification = contextItem.Classification;

								if(theClassification != null)
								{
									if(item is FunctionalObject)
									{
										// Looks up this object's instance of the column's
										// classification. The item it names is then resolved
										// through the diagnostic.
										ClassificationInstance instance = ((FunctionalObject)item).Classifications.ResultOf(theClassification);

										if(instance != null)
										{
											// diag is read without a null check, so this path
											// needs a diagnostic whenever classification columns
											// are selected.
											ClassificationItem clItem = diag.AllClassificationItems[instance.ClassificationItemID];

											if(clItem != null)
											{
												// The ClassificationItem object itself is stored,
												// not its name, so the cell holds the same type that
												// FormatRow accepts for edits.
												objRowValues[it + 2] = clItem;
                                                objRequestedValues[it] = false;
                                            }
											else
											{
												objRowValues[it + 2] = null;
												objRequestedValues[it] = false;
											}
										}
										else
										{
											// A FunctionalObject with no instance of this
											// classification shows an empty string rather than
											// null, and its flag stays false.
											objRowValues[it + 2] = string.Empty;
											objRequestedValues[it] = false;
										}
									}
									else
									{
										objRowValues[it + 2] = null;
										objRequestedValues[it] = true;
									}
								}
								else
								{
									objRowValues[it + 2] = null;
									objRequestedValues[it] = true;
								}
							}
							break;
						}
					}

                    values.Add(objRowValues);
                    valid.Add(objRequestedValues);
                }
            }

            // The collected rows and flags are handed over together. Index k in values matches
            // index k in valid.
            PostFillAndSelect(grid, values, nameCol, count, valid);
        }

		/// <summary>
		/// Decides whether an object's row is shown for a filter text. The match is a
		/// case-insensitive substring test against the value in nameCol. A blank filter, or no
		/// filter column, lets every object through.
		/// </summary>
		public override bool ShouldApplyValue(object obj, string filter, GridContextItem nameCol, WorkbenchDiagnostic diag)
		{
			if(string.IsNullOrWhiteSpace(filter) || nameCol == null)
			{
				return true;
			}

			// Both sides are lowered before Contains. For example, the filter "TRUE" becomes
			// "true" and matches InScope, since true.ToString() gives "True", which lowers to
			// "true".
			string fil = filter.ToLower();
			// The switch below uses the column's own ColumnName, not a grid header, so it works
			// before any row exists.
			string col = nameCol.ColumnName;
			
			// A non-DesignObject gives null here. The Object Name case and others read o without a
			// check.
			DesignObject o = obj as DesignObject;

            switch(nameCol.ItemType)
            {
                case ContextItemType.Content:
					switch(col)
					{
						case "Context":
							if(o is IItemObject)
							{
								// Only IItemObject objects can match on context. All others are
								// filtered out.
								return IItemObjectExtensions.GetContextPath((IItemObject)o).ToLower().Contains(fil);
							}
							return false;
						case "Object Name":
							return o.Name.ToLower().Contains(fil);
						case "Object Type":
						{
							// The column's ValueToString supplies the text, so the filter matches
							// what the cell shows rather than the enum name. An empty result hides
							// the row.
							string typeText = nameCol.ValueToString(o.ObjectType);

							if(!string.IsNullOrWhiteSpace(typeText))
							{
								return typeText.ToLower().Contains(fil);
							}
							return false;
						}
						case "In Scope":
							return o.InScope.ToString().ToLower().Contains(fil);
						case "Failure Rate":
							if(o is Item)
							{
								return ((Item)o).FailureRate.ToString().ToLower().Contains(fil);
							}
							if(o is ItemObject)
							{
								// Matches the grid, where an ItemObject shows its parent item's
								// rate.
								return ((ItemObject)o).ParentItem.FailureRate.ToString().ToLower().Contains(fil);
							}
							return false;
						case "Relative Probability":
							if(o is Item)
							{
								return ((Item)o).RelativeFailProb.ToString().ToLower().Contains(fil);
							}
							if(o is ItemObject)
							{
								return ((ItemObject)o).ParentItem.RelativeFailProb.ToString().ToLower().Contains(fil);
							}
							return false;
						case "Description":
							if(o is FunctionalObject)
							{
								string description = ((FunctionalObject)o).Description;

								if(!string.IsNullOrWhiteSpace(description))
								{
									return description.ToLower().Contains(fil);
								}
							}
							return false;
						case "Repair Item Hierarchy":
							if(o is Item)
							{
								// Filters on the display value from
								// RepairItemVisibilityExtensions, the same text the combo shows.
								return RepairItemVisibilityExtensions.GetDisplayValue(((Item)o).RepairItemVisibility).ToLower().Contains(fil);
							}
							return false;
						case "In Background":
							if(o.Appearance != null)
							{
								return o.Appearance.InBackground.ToString().ToLower().Contains(fil);
							}
							// Objects with no appearance are kept rather than hidden, unlike
							// Symbol Name and Font Type, which return false when their data is
							// missing.
							return true;
						case "Horizontal Flip":
							if(o.Appearance != null && o.Appearance.Symbol != null)
							{
								return o.Appearance.Symbol.IsFlipHorizontal.ToString().ToLower().Contains(fil);
							}
							return true;
						case "Vertical Flip":
							if(o.Appearance != null && o.Appearance.Symbol != null)
							{
								return o.Appearance.Symbol.IsFlipVertical.ToString().ToLower().Contains(fil);
							}
							return true;
						case "Symbol Name":
							if(o.Appearance != null && o.Appearance.Symbol != null && o.Appearance.Symbol.Symbol != null)
							{
								// The type is written with its full namespace, so the name cannot
								// be confused with any other Symbol in the imported namespaces.
								EVRALIX.Project.Design.Symbol symbol = o.Appearance.Symbol.Symbol;

								if(symbol.Name == null)
								{
									return false;
								}
								return symbol.Name.ToLower().Contains(fil);
							}
							return false;
						case "View Name":
							if(o.Appearance != null && o.Appearance.Symbol != null)
							{
								string viewName = o.Appearance.Symbol.DefaultViewName;

								if(viewName == null)
								{
									return false;
								}
								return viewName.ToLower().Contains(fil);
							}
							return false;
						case "Available View(s)":
							if(o.Appearance != null && o.Appearance.Symbol != null && o.Appearance.Symbol.Symbol != null)
							{
								// Views are joined with "\n" here rather than the ", " used when
								// filling the grid, so the filter is tested against a
								// newline-separated list.
								StringBuilder sb = new StringBuilder(128);

								foreach(ShapeView view in o.Appearance.Symbol.Symbol.Views)
								{
									if(sb.Length > 0)
									{
										sb.Append("\n");
									}

									sb.Append(view.ViewName);
								}

								return sb.ToString().ToLower().Contains(fil);
							}
							return false;
						case "Font Type":
							if(o.Appearance != null && o.Appearance.TextFormat != null)
							{
								return o.Appearance.TextFormat.FontType.ToLower().Contains(fil);
							}
							return false;
						case "Justification":
							if(o.Appearance != null && o.Appearance.TextFormat != null)
							{
								return o.Appearance.TextFormat.Justification.ToString().ToLower().Contains(fil);
							}
							return false;
						case "Default Text Color":
							if(o.Appearance != null && o.Appearance.TextFormat != null)
							{
								return o.Appearance.TextFormat.IsDefaultColor.ToString().ToLower().Contains(fil);
							}
							return false;
						case "Text Style":
							if(o.Appearance != null && o.Appearance.TextFormat != null)
							{
								return o.Appearance.TextFormat.TextStyle.ToString().ToLower().Contains(fil);
							}
							return false;
						case "Vertical Alignment":
							if(o.Appearance != null && o.Appearance.TextFormat != null)
							{
								return o.Appearance.TextFormat.VAlignment.ToString().ToLower().Contains(fil);
							}
							return false;
						case "Flag Interpretation":
							if(o is IoObject)
							{
								return ((IoObject)o).FlagType.ToString().ToLower().Contains(fil);
							}
							return false;
					}
                    // A content column with no case above leaves the switch and reaches the final
                    // return true, so an unknown column never hides rows.
                    break;
                // Attribute filtering keeps any row whose attribute is missing or blank. It hides
                // a row only when a non-blank value lacks the filter text.
                case ContextItemType.Attribute:
                    if(o is IItemObject)
                    {
                        Attr attribute = ((IItemObject)o).Attributes.ResultOf(nameCol.ColumnName);

                        if(attribute != null)
                        {
							string attrib = Convert.ToString(attribute.Value.AttrValue);

							if(!string.IsNullOrWhiteSpace(attrib))
							{
								return attrib.ToLower().Contains(fil);
							}
                        }
                    }

                    // Reached for non-item objects, missing attributes and blank values alike.
                    return true;
                case ContextItemType.Classification:
                    Classification theClassification = nameCol.Classification;
                    IItemObject rio = o as IItemObject; 

                    // Classification filtering compares against the resolved item's name. As with
                    // attributes, rows without an instance or a resolved item are kept.
                    if(theClassification != null && rio != null)
                    {
                        ClassificationInstance instance = rio.Classifications.ResultOf(theClassification);

                        if(instance != null)
                        {
                            ClassificationItem clItem = diag.AllClassificationItems[instance.ClassificationItemID];

                            if(clItem != null)
                            {
                                return clItem.Name.ToLower().Contains(fil);
                            }
                        }
                    }

                    // A row is kept unless a classification item was found and its name lacks the
                    // filter.
                    return true;
            }

            // Reached when the item type matches none of the cases above.
            return true;
		}

        /// <summary>
        /// Writes an edited value back into the DesignObject behind a row. Most columns accept
        /// either a value of the column's own type or a string that parses to it. Anything else, or
        /// a missing Appearance, Symbol or TextFormat, leaves the object unchanged.
        /// project.UpdateRequired is set only when a value was actually stored.
        /// </summary>
        public override void FormatRow(DataGridViewRow row, object value, GridContextItem columnContextItem, object newValue, WorkbenchDiagnostic diag)
        {
            ProjectData project = (diag != null) ? diag.Design : null;
			bool output;

            // value is the row's object from slot 0 of the row array. Anything that is not a
            // DesignObject is ignored.
            DesignObject theObject = value as DesignObject;

            if(theObject == null)
            {
                return;
            }
			
			string name;
			IItemObject io;

            // Edits are routed by ColumnName, the same keys used in ApplyGridSelection and
            // ShouldApplyValue.
            switch(columnContextItem.ItemType)
            {
                case ContextItemType.Content:
					name = columnContextItem.ColumnName;

					switch(name)
					{
						case "In Scope":
							// A typed bool comes from a checkbox cell. A string such as "False"
							// comes from typed text and goes through bool.TryParse, which rejects
							// values like "yes".
							if(newValue is bool)
							{
								theObject.InScope = (bool)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && bool.TryParse((string)newValue, out output))
							{
								theObject.InScope = output;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Description":
							if(theObject is FunctionalObject && newValue is string)
							{
								((FunctionalObject)theObject).Description = (string)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Repair Item Hierarchy":
						{
							// Only an Item holds RepairItemVisibility. For other objects the edit
							// is dropped without marking the project.
							Item repairItem = theObject as Item;

							if(repairItem == null)
							{
								break;
							}

							RepairItemVisibility rep;

							if(newValue is RepairItemVisibility)
							{
								repairItem.RepairItemVisibility = (RepairItemVisibility)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && RepairItemVisibilityClass.TryParseDisplayValue((string)newValue, out rep))
							{
								repairItem.RepairItemVisibility = rep;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
						case "Color":
							if(theObject.Appearance != null && theObject.Appearance.Symbol != null && newValue is Color)
							{
								theObject.Appearance.Symbol.Color = (Color)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Location":
						{
							Point point;

							// The string must parse with TryParsePoint. For example, text that
							// parses to (10, 20) sets Placement.X to 10 and Placement.Y to 20,
							// while text that does not parse changes nothing.
							if(theObject.Appearance != null && theObject.Appearance.Placement != null && newValue is string && TryParsePoint((string)newValue, out point))
							{
								theObject.Appearance.Placement.X = point.X;
								theObject.Appearance.Placement.Y = point.Y;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
						case "Object Size":
						{
							Size size;

							// Height and width are written back from the parsed Size, matching the
							// order used by ToSizeString when the grid is filled.
							if(theObject.Appearance != null && theObject.Appearance.Symbol != null && newValue is string && TryParseSize((string)newValue, out size))
							{
								theObject.Appearance.Symbol.Height = size.Height;
								theObject.Appearance.Symbol.Width = size.Width;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
						case "In Background":
							if(theObject.Appearance == null)
							{
								break;
							}

							if(newValue is bool)
							{
								theObject.Appearance.InBackground = (bool)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && bool.TryParse((string)newValue, out output))
							{
								theObject.Appearance.InBackground = output;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Horizontal Flip":
							if(theObject.Appearance == null || theObject.Appearance.Symbol == null)
							{
								break;
							}

							if(newValue is bool)
							{
								theObject.Appearance.Symbol.IsFlipHorizontal = (bool)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && bool.TryParse((string)newValue, out output))
							{
								theObject.Appearance.Symbol.IsFlipHorizontal = output;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Vertical Flip":
							if(theObject.Appearance == null || theObject.Appearance.Symbol == null)
							{
								break;
							}

							if(newValue is bool)
							{
								theObject.Appearance.Symbol.IsFlipVertical = (bool)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && bool.TryParse((string)newValue, out output))
							{
								theObject.Appearance.Symbol.IsFlipVertical = output;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Rotation":
						{
							if(theObject.Appearance == null || theObject.Appearance.Symbol == null)
							{
								break;
							}

							// Rotation accepts a double or any string that double.TryParse takes
							// under the current culture.
							double rot;

							if(newValue is double)
							{
								theObject.Appearance.Symbol.Rotation = (double)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && double.TryParse((string)newValue, out rot))
							{
								theObject.Appearance.Symbol.Rotation = rot;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
						case "Symbol Name":
							if(theObject.Appearance != null && theObject.Appearance.Symbol != null && theObject.Appearance.Symbol.Symbol != null && newValue is string)
							{
								theObject.Appearance.Symbol.Symbol.Name = (string)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Font Size":
						{
							if(theObject.Appearance == null || theObject.Appearance.TextFormat == null)
							{
								break;
							}

							int fontSize;

							if(newValue is int)
							{
								theObject.Appearance.TextFormat.FontSize = (int)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && int.TryParse((string)newValue, out fontSize))
							{
								theObject.Appearance.TextFormat.FontSize = fontSize;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
						case "Font Type":
							if(theObject.Appearance != null && theObject.Appearance.TextFormat != null && newValue is string)
							{
								theObject.Appearance.TextFormat.FontType = (string)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Justification":
						{
							if(theObject.Appearance == null || theObject.Appearance.TextFormat == null)
							{
								break;
							}

							Justification just;

							if(newValue is Justification)
							{
								theObject.Appearance.TextFormat.Justification = (Justification)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && JustificationClass.TryParse((string)newValue, out just))
							{
								theObject.Appearance.TextFormat.Justification = just;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
						case "Default Text Color":
							if(theObject.Appearance == null || theObject.Appearance.TextFormat == null)
							{
								break;
							}

							if(newValue is bool)
							{
								theObject.Appearance.TextFormat.IsDefaultColor = (bool)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && bool.TryParse((string)newValue, out output))
							{
								theObject.Appearance.TextFormat.IsDefaultColor = output;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Text Color":
							if(theObject.Appearance != null && theObject.Appearance.TextFormat != null && newValue is Color)
							{
								theObject.Appearance.TextFormat.TextColor = (Color)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Text Rotate":
						{
							if(theObject.Appearance == null || theObject.Appearance.TextFormat == null)
							{
								break;
							}

							int rotate;

							if(newValue is int)
							{
								theObject.Appearance.TextFormat.TextRotate = (int)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && int.TryParse((string)newValue, out rotate))
							{
								theObject.Appearance.TextFormat.TextRotate = rotate;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
						case "Text Style":
						{
							if(theObject.Appearance == null || theObject.Appearance.TextFormat == null)
							{
								break;
							}

							TextStyle style;

							if(newValue is TextStyle)
							{
								theObject.Appearance.TextFormat.TextStyle = (TextStyle)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && TextStyleClass.TryParseTextStyle((string)newValue, out style))
							{
								theObject.Appearance.TextFormat.TextStyle = style;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
						case "Vertical Alignment":
						{
							if(theObject.Appearance == null || theObject.Appearance.TextFormat == null)
							{
								break;
							}

							VAlignment alignment;

							if(newValue is VAlignment)
							{
								theObject.Appearance.TextFormat.VAlignment = (VAlignment)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && VAlignmentClass.TryParse((string)newValue, out alignment))
							{
								theObject.Appearance.TextFormat.VAlignment = alignment;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
						case "Anchor":
						{
							Point point;

							// Moving the anchor sets UpdateRequired like the other edits.
							if(theObject.Appearance != null && theObject.Appearance.TextFormat != null && newValue is string && TryParsePoint((string)newValue, out point))
							{
								theObject.Appearance.TextFormat.XAnchor = point.X;
								theObject.Appearance.TextFormat.YAnchor = point.Y;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
					}
                break;
                case ContextItemType.Attribute:
                    io = theObject as IItemObject;

                    if(io != null)
                    {
                        // Attribute edits are passed to UpdateAttribute with the project, unlike
                        // the content cases, which set UpdateRequired themselves.
                        UpdateAttribute(columnContextItem, io.Attributes, newValue, project);
                    }                   
                break;
                case ContextItemType.Classification:
					Classification c = columnContextItem.Classification;
                    io = theObject as IItemObject;

					// Only a ClassificationItem value is accepted. A string naming an item is
					// resolved by FormatCell, not here.
					if(c != null && io != null && newValue is ClassificationItem)
					{
						ClassificationItem item = (ClassificationItem)newValue;

						// UpdateItemClassification returns whether anything was stored. The
						// project is marked only when that is true and a project exists.
						if(UpdateItemClassification(io, c, item) && project != null)
						{
							project.UpdateRequired = true;
						}
					}
                break;
            }
        }
		
		/// <summary>
		/// Updates the displayed value of one cell after an edit, and converts strings to the
		/// column's type where it can. For attribute and classification columns it also writes to
		/// the object and reads the result back. The cell is then invalidated so the grid repaints
		/// it.
		/// </summary>
		public override void FormatCell(DataGridViewCell cell, object value, GridContextItem columnContextItem, object newValue, WorkbenchDiagnostic diag)
        {
            ProjectData project = (diag != null) ? diag.Design : null;
			bool output;

            DesignObject theObject = value as DesignObject;

            if(theObject == null)
            {
                return;
            }
			
			string name;
			IItemObject io;
			
			// Content columns change only cell.Value, except Color and Vertical Alignment, which
			// also set UpdateRequired.
			switch(columnContextItem.ItemType)
            {
                case ContextItemType.Content:
					name = columnContextItem.ColumnName;

					switch(name)
					{
						// These five Boolean columns share one path: a bool is stored as is, and a
						// string is stored only when bool.TryParse accepts it.
						case "In Scope":
						case "In Background":
						case "Horizontal Flip":
						case "Vertical Flip":
						case "Default Text Color":
							if(newValue is bool)
							{
								cell.Value = (bool)newValue;
							}
							else if(newValue is string && bool.TryParse((string)newValue, out output))
							{
								cell.Value = output;
							}
							break;
						case "Description":
							// Description is stored with a direct cast, with no type check first.
							cell.Value = (string)newValue;
							break;
						case "Repair Item Hierarchy":
						{
							RepairItemVisibility rep;

							if(newValue is RepairItemVisibility)
							{
								cell.Value = (RepairItemVisibility)newValue;
							}
							else if(newValue is string && RepairItemVisibilityClass.TryParseDisplayValue((string)newValue, out rep))
							{
								cell.Value = rep;
							}
						}
							break;
						case "Color":
							if(newValue is Color)
							{
								cell.Value = (Color)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							break;
						case "Location":
						// Location and Anchor both rewrite the cell with the parsed point. Text
						// that does not parse leaves the old text in place.
						case "Anchor":
						{
							Point point;

							if(newValue is string && TryParsePoint((string)newValue, out point))
							{
								cell.Value = ToPointString(point.X, point.Y);
							}
						}
							break;
						case "Object Size":
						{
							Size size;

							if(newValue is string && TryParseSize((string)newValue, out size))
							{
								// The normalised size string is built from the parsed values, with
								// height first as in ApplyGridSelection.
								cell.Value = ToSizeString(size.Height, size.Width);
							}
						}
							break;
						case "Rotation":
						{
							double rot;

							if(newValue is double)
							{
								cell.Value = (double)newValue;
							}
							else if(newValue is string && double.TryParse((string)newValue, out rot))
							{
								cell.Value = rot;
							}
						}
							break;
						case "Symbol Name":
						case "Font Type":
							if(newValue is string)
							{
								cell.Value = (string)newValue;
							}
							break;
						case "Font Size":
						case "Text Rotate":
						{
							int number;

							if(newValue is int)
							{
								cell.Value = (int)newValue;
							}
							else if(newValue is string && int.TryParse((string)newValue, out number))
							{
								cell.Value = number;
							}
						}
							break;
						case "Justification":
						{
							Justification just;

							if(newValue is Justification)
							{
								cell.Value = (Justification)newValue;
							}
							else if(newValue is string && JustificationClass.TryParse((string)newValue, out just))
							{
								cell.Value = just;
							}
						}
							break;
						case "Text Color":
							if(newValue is Color)
							{
								cell.Value = (Color)newValue;
							}
							break;
						case "Text Style":
							// Text style cells are updated through UpdateTextStyleCell rather than
							// by setting cell.Value directly.
							if(newValue is TextStyle)
							{
								UpdateTextStyleCell(cell, (TextStyle)newValue);
							}
							else if(newValue is string)
							{
								// A string is matched by the words it contains. "BoldItalic"
								// matches both words and becomes BoldItalic. "Regular" matches
								// neither, so the cell is left as it was.
								string val = (string)newValue;

								// Bold italic text contains both "Bold" and "Italic", so it is
								// tested first.
								if(val.Contains("Bold") && val.Contains("Italic"))
								{
									UpdateTextStyleCell(cell, TextStyle.BoldItalic);
								}
								else if(val.Contains("Bold"))
								{
									UpdateTextStyleCell(cell, TextStyle.Bold);
								}
								else if(val.Contains("Italic"))
								{
									UpdateTextStyleCell(cell, TextStyle.Italic);
								}
							}
							break;
						case "Vertical Alignment":
						{
							VAlignment alignment;

							if(newValue is VAlignment)
							{
								cell.Value = (VAlignment)newValue;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
							else if(newValue is string && VAlignmentClass.TryParse((string)newValue, out alignment))
							{
								cell.Value = alignment;

								if(project != null)
								{
									project.UpdateRequired = true;
								}
							}
						}
							break;
					}
				break;
                case ContextItemType.Attribute:
                    io = theObject as IItemObject;

                    if(io != null)
                    {
                        // The attribute is updated first and then read back, so the cell shows
                        // whatever value UpdateAttribute stored rather than the raw input.
                        UpdateAttribute(columnContextItem, io.Attributes, newValue, project);

                        // When the attribute is absent after the update, the cell keeps its
                        // previous value.
                        Attr theAttribute = io.Attributes.ResultOf(columnContextItem.ColumnName);

                        if(theAttribute != null)
                        {
                            cell.Value = theAttribute.Value.AttrValue;
                        }
                    }                                
                break;
                case ContextItemType.Classification:
                    Classification theClassification = columnContextItem.Classification;
                    io = theObject as IItemObject;

                    if(theClassification != null && io != null)
                    {
                        // A ClassificationItem is applied and shown as is. The cell is updated
                        // even when UpdateItemClassification reports no change.
                        if(newValue is ClassificationItem)
						{
							ClassificationItem item = newValue as ClassificationItem;
							
							if(UpdateItemClassification(io, theClassification, item) && project != null)
							{
								project.UpdateRequired = true;
							}
							
							cell.Value = newValue;
						}
                        else if(newValue is string)
                        {
                            // A string is treated as an item name and looked up among the
                            // diagnostic's classification items. An unknown name, or a null
                            // diagnostic, changes nothing.
                            string textValue = (string)newValue;

                            if(diag != null)
                            {
                                // For a found item, the cell keeps the typed string rather than
                                // the ClassificationItem object.
                                ClassificationItem item = diag.AllClassificationItems.FindItemByName(textValue);
                                
                                if(item != null)
                                {
                                    if(UpdateItemClassification(io, theClassification, item) && project != null)
                                    {
                                        project.UpdateRequired = true;
                                    }
                                
                                    cell.Value = newValue;
                                }
                            }
                        }
                    }
                break;
            }

			// A cell that is not yet attached to a grid has no DataGridView, so repainting is
			// skipped.
			if (cell.DataGridView != null)
			{
			    cell.DataGridView.InvalidateCell(cell);
			}
		}
		
        /// <summary>
        /// Clears the classification behind each selected classification cell. Cells in the name
        /// column and in non-classification columns are skipped.
        /// </summary>
        public override void OnCellsSelected(WorkbenchDiagnostic diag, DataGridViewSelectedCellCollection selected)
		{
            foreach(DataGridViewCell cell in selected)
            {
                // Column 0 is the name column added by ApplyGridSettings. It has no entry in
                // SelectedColumns.
                if(cell.ColumnIndex < 1)
                {
                    continue;
                }

                // Grid column k maps to SelectedColumns[k - 1]. For example, a cell in column 3
                // reads SelectedColumns[2].
                GridContextItem item = SelectedColumns[cell.ColumnIndex - 1];

                // Only classification columns carry a Classification, so attribute and content
                // cells are left alone.
                if(item.Classification == null)
                {
                    continue;
                }

                // The object is read from the row's Tag. A row whose Tag is not a FunctionalObject
                // has only its cell cleared.
                FunctionalObject obj = cell.OwningRow.Tag as FunctionalObject;

                Classification data = item.Classification;

                if(obj != null)
                {
                    // The whole classification is removed from the object, not just its item. The
                    // project is then marked when a design is present.
                    obj.Classifications.Remove(data);

                    if(diag != null)
                    {
                        if(diag.Design != null)
                        {
                            diag.Design.UpdateRequired = true;
                        }
                    }
                }

                // The cell is cleared and repainted whether or not an object was found.
                cell.Value = string.Empty;

                if(cell.DataGridView != null)
                {
                    cell.DataGridView.InvalidateCell(cell);
                }
            }
        }
    }
}
