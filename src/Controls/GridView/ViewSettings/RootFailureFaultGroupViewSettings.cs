using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Controls.GridView;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Types;
using EVRALIX.Utility;
using EVRALIX.Workbench;
using Telerik.WinControls.UI;
using StringUtil = EVRALIX.Project.Maintenance.StringUtil;

namespace EVRALIX.Controls.GridView.ViewSettings
{
	/// <summary>
	/// Contains the data grid layout and settings for viewing and editing Root 
	/// Failure Fault Groups in a <see cref="EVRALIXGridView"/>.
	/// </summary>
	internal class RootFailureFaultGroupViewSettings : AbstractViewSettings {
		private static GridContextItem[] _faultGroupsDetails;
		private static GridContextItem[] _faultGroupRelationships;

		/// <summary>
		/// Gets the grid content type the settings are for.
		/// </summary>
		public override GridContentsType ContentsType
		{
			get
			{
				return GridContentsType.RootFailureFaultGroups;
			}
		}
		/// <summary>
		/// Gets the available columns for Fault Group details.
		/// </summary>
		public static GridContextItem[] FaultGroupsDetails
		{
			get
			{
				return _faultGroupsDetails;
			}
		}
		/// <summary>
		/// Gets the available columns for fault group relationships.
		/// </summary>
		public static GridContextItem[] FaultGroupRelationships
		{
			get
			{
				return _faultGroupRelationships;
			}
		}
		/// <summary>
		/// Initializes the available items.
		/// </summary>
		static RootFailureFaultGroupViewSettings()
		{
			#region Fault Details

			GridContextItem logTypeContextItem = 
				new GridContextItem("Log Type",
									GridDataType.String,
									ContextItemType.Label,
									false);
			// The auto-size width for Log Type is capped at 75, because its cell text is always
			// the fixed string "Fault Group".
			logTypeContextItem.MaximumAutoColumnWidth = 75;

			// The order here is the order the columns are offered in the column tree. Bool columns
			// list true before false. Each ValueColor pairs a cell colour with one value, so true
			// shows ocean blue and false shows red.
			_faultGroupsDetails = new GridContextItem[]
									{
										new GridContextItem(ColumnHeader.DefaultName,
															GridDataType.Bool,
															ContextItemType.Label,
															false,
															Colors.OceanBlue.ToColor(),
															new object[] { true, false },
															new ValueColor[]
																{
																	new ValueColor(Colors.OceanBlue.ToColor(), true),
																	new ValueColor(Colors.Red.ToColor(), false)
																},
															typeof(bool)),
										logTypeContextItem,
										new GridContextItem("Use Repair Item Settings",
															GridDataType.Bool,
															ContextItemType.Label,
															false,
															Colors.OceanBlue.ToColor(),
															new object[] { true, false },
															new ValueColor[]
																{
																	new ValueColor(Colors.OceanBlue.ToColor(), true),
																	new ValueColor(Colors.Red.ToColor(), false)
																},
															typeof(bool)),
										new GridContextItem("Description",
															GridDataType.String,
															ContextItemType.Label,
															false),
										new GridContextItem(ColumnHeader.ButtonText,
															GridDataType.String,
															ContextItemType.Label,
															false),
										new GridContextItem(ColumnHeader.FaultGroupBehavior,
															GridDataType.ComboBox,
															ContextItemType.Label,
															false,
															Colors.OceanBlue.ToColor(),
															new object[]
																{
																	FaultGroupBehavior.RepairItems,
																	FaultGroupBehavior.RepairFunctions
																},
															new ValueColor[]
																{
																	new ValueColor(Colors.Maroon.ToColor(), FaultGroupBehavior.RepairItems),
																	new ValueColor(Colors.NavyBlue.ToColor(), FaultGroupBehavior.RepairFunctions)
																},
															typeof(FaultGroupBehavior)),
										new GridContextItem(ColumnHeader.MaintenanceType,
															GridDataType.ComboBox,
															ContextItemType.Label,
															false,
															Colors.OceanBlue.ToColor(),
															new object[]
																{
																	MainType.Corrective,
																	MainType.Preventive,
																	MainType.Modification,
																	MainType.HousingFit
																},
															null,
															typeof(MainType)),
										new GridContextItem(ColumnHeader.LayoutName,
															GridDataType.ComboBox,
															ContextItemType.Label,
															false,
															Colors.OceanBlue.ToColor())
									};

			#endregion

			// Combo box columns show display strings but keep enum values in their cells. These
			// hooks convert each way: one turns a stored value into its display text, and the
			// other parses edited text back into the enum before it reaches the cell.
			SetValueToString(_faultGroupsDetails, ColumnHeader.FaultGroupBehavior, FaultGroupBehaviorToDisplayString, SetFaultGroupBehaviorCells);
			SetValueToString(_faultGroupsDetails, ColumnHeader.MaintenanceType, MainTypeToDisplayString, SetMainTypeCells);

			#region Relationships

			// The first three relationship columns are built from lists of linked objects and pass
			// true as their fourth argument, unlike Repair Item Group.
			_faultGroupRelationships = new GridContextItem[]
									{
										new GridContextItem("Repair Items",
										                    GridDataType.String,
										                    ContextItemType.Label,
										                    true),
										new GridContextItem("Repair Functions",
										                    GridDataType.String,
										                    ContextItemType.Label,
										                    true),
										new GridContextItem("Repair Failure Modes",
										                    GridDataType.String,
										                    ContextItemType.Label,
										                    true),
										new GridContextItem("Repair Item Group",
										                    GridDataType.String,
										                    ContextItemType.Label,
										                    false)
									};

			#endregion
		}
		/// <summary>
		/// Converts a <see cref="FaultGroupBehavior"/> value to a string.
		/// </summary>
		private static string FaultGroupBehaviorToDisplayString(object value)
		{
			if (value is FaultGroupBehavior)
			{
				return ((FaultGroupBehavior)value).GetBehaviorDisplayValue();
			}
			// Any value that is not a FaultGroupBehavior, including null, shows as "<NONE>" rather
			// than throwing.
			return "<NONE>";
		}
		/// <summary>
		/// Parses a string for a <see cref="FaultGroupBehavior"/> value and puts it in the cell.
		/// </summary>
		private static void SetFaultGroupBehaviorCells(DataGridViewCell cell, string value)
		{
			FaultGroupBehavior behavior;
			// Text that does not parse leaves the cell unchanged, so the earlier value survives a
			// bad edit.
			if (FaultGroupBehaviorClass.TryParseBehaviorDisplayValue(value, out behavior))
			{
				cell.Value = behavior;
			}
		}
		/// <summary>
		/// Converts a <see cref="MainType"/> value to a string.
		/// </summary>
		private static string MainTypeToDisplayString(object value)
		{
			if (value is MainType)
			{
				return ((MainType)value).GetDisplayValue();
			}
			// Any value that is not a MainType, including null, shows as "<NONE>".
			return "<NONE>";
		}
		/// <summary>
		/// Parses a string for a <see cref="MainType"/> value and puts it in the cell.
		/// </summary>
		private static void SetMainTypeCells(DataGridViewCell cell, string value)
		{
			MainType mainType;
			// Text that does not match a display value leaves the cell unchanged.
			if (MainTypeClass.TryGetByDisplayValue(value, out mainType))
			{
				cell.Value = mainType;
			}
		}
		/// <summary>
		/// Does the work required to format a <see cref="EVRALIXGridView"/> for the Fault Group.
		/// </summary>
		/// <param name="grid">The <see cref="EVRALIXGridView"/> to format.</param>
		public override void ApplyGridSettings(DataGridView grid)
		{
			// A hidden Select column is added first, so the grid's own columns sit one position
			// after the selected ones.
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
			column.HeaderText = "Select";
			column.Visible = false;
			GridContextItem selectItem = new GridContextItem("Select", 
															GridDataType.String, 
															ContextItemType.Label,
															false,
															Colors.OceanBlue.ToColor());
			selectItem.MaximumAutoColumnWidth = 75;
			column.Tag = selectItem;
			column.Width = 50;
			grid.Columns.Add(column);
			// SetupColumns runs after the Select column is added, so the selected columns follow
			// it.
			SetupColumns(grid);
		}
		/// <summary>
		/// Does the work required to populate a <see cref="TreeControl"/> with 
		/// available columns.
		/// </summary>
		/// <param name="view">The <see cref="TreeControl"/> to populate.</param>
		/// <param name="diagnostic">The <see cref="WorkbenchDiagnostic"/> being edited or viewed.</param>
		/// <param name="selectedFaultGroups">
		/// The <see cref="SelectedObjectGridContextTypeCollection"/> of selected Fault Groups.
		/// </param>
		public override void ApplyTreeSettings(TreeControl view,
														 WorkbenchDiagnostic diagnostic,
														 SelectedObjectGridContextTypeCollection selectedFaultGroups)
		{
			ProjectData design = (diagnostic == null) ? null : diagnostic.Design;

			Node tnFaultGroups = new Node("Fault Group Details");
			view.Nodes.Add(tnFaultGroups);
			ApplySelectedItemsToNode(tnFaultGroups, _faultGroupsDetails);
			Node tnFaultRelationships = new Node("Fault Group Relationships");
			view.Nodes.Add(tnFaultRelationships);
			ApplySelectedItemsToNode(tnFaultRelationships, _faultGroupRelationships);
			// The diagnostic-values branch is added only when the design has maintenance
			// attributes, which avoids an empty node in the tree.
			if (design != null && design.MaintenanceAttributes.Count > 0)
			{
				Node tempNode = new Node("Values from Diagnostic");
				view.Nodes.Add(tempNode);
				ApplyAttributesToNode(tempNode, design.MaintenanceAttributes);
			}
		}
		/// <summary>
		/// Does the work required to populate a <see cref="RadTreeView"/> with 
		/// available columns.
		/// </summary>
		/// <param name="radTreeView">The <see cref="RadTreeView"/> to populate.</param>
		/// <param name="diagnostic">The <see cref="WorkbenchDiagnostic"/> being edited or viewed.</param>
		/// <param name="selectedFaultGroups">
		/// The <see cref="SelectedObjectGridContextTypeCollection"/> of selected Fault Groups.
		/// </param>
		public override void ApplyTreeSettings(RadTreeView radTreeView,
		                                                 WorkbenchDiagnostic diagnostic,
		                                                 SelectedObjectGridContextTypeCollection selectedFaultGroups)
		{
			ProjectData design = (diagnostic == null) ? null : diagnostic.Design;

			RadTreeNode tnFaultGroups = new RadTreeNode("Fault Group Details");
			radTreeView.Nodes.Add(tnFaultGroups);
			ApplySelectedItemsToTreeNode(tnFaultGroups, _faultGroupsDetails);
			RadTreeNode tnFaultRelationships = new RadTreeNode("Fault Group Relationships");
			radTreeView.Nodes.Add(tnFaultRelationships);
			ApplySelectedItemsToTreeNode(tnFaultRelationships, _faultGroupRelationships);
			if (design != null && design.MaintenanceAttributes.Count > 0)
			{
				RadTreeNode tempNode = new RadTreeNode("Values from Diagnostic");
				radTreeView.Nodes.Add(tempNode);
				ApplyAttributesToTreeNode(tempNode, design.MaintenanceAttributes);
			}
		}
		/// <summary>
		/// Adds or removes the columns represented by a node of the column tree.
		/// </summary>
		/// <param name="node">The <see cref="Node"/> that was changed.</param>
		/// <param name="diagnostic">The <see cref="WorkbenchDiagnostic"/> being edited or viewed.</param>
		public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic diagnostic)
		{
			ProjectData design = (diagnostic == null) ? null : diagnostic.Design;
			if (node == null)
			{
				return;
			}
			string text = node.Text;
			// The three group nodes are matched by their exact text. These strings must stay
			// identical to the ones used in ApplyTreeSettings.
			if (text == "Fault Group Details")
			{
				AddRemoveChildren(node, _faultGroupsDetails);
				return;
			}
			if (text == "Fault Group Relationships")
			{
				AddRemoveChildren(node, _faultGroupRelationships);
				return;
			}
			if (text == "Values from Diagnostic")
			{
				List<ValueTemplate> attributes = new List<ValueTemplate>();
				// Only attributes whose entity passes IsSecondaryFlag are offered as columns under
				// this node.
				foreach (ValueTemplate template in design.Attributes)
				{
					if (template.Entity.IsSecondaryFlag())
					{
						attributes.Add(template);
					}
				}
				AddAttributeChildren(node, attributes, design);
				return;
			}
			GridContextItem item = node.Tag as GridContextItem;
			if (item == null)
			{
				return;
			}
			// The node's Checked value is read here as its state before the change, so a checked
			// node is removed from SelectedColumns and an unchecked one is added.
			if (node.Checked)
			{
				SelectedColumns.Remove(item);
			}
			else
			{
				SelectedColumns.Add(item);
			}
		}
		/// <summary>
		/// Adds or removes the columns represented by a node of the column tree.
		/// </summary>
		/// <param name="node">The <see cref="RadTreeNode"/> that was changed.</param>
		/// <param name="diagnostic">The <see cref="WorkbenchDiagnostic"/> being edited or viewed.</param>
		public override void ApplyNodeSettings(RadTreeNode node, WorkbenchDiagnostic diagnostic)
		{
			ProjectData design = (diagnostic == null) ? null : diagnostic.Design;
			if (node == null)
			{
				return;
			}
			string text = node.Text;
			// The three group nodes are matched by their exact text, which must equal the node
			// names built in ApplyTreeSettings.
			if (text == "Fault Group Details")
			{
				AddRemoveChildren(node, _faultGroupsDetails);
				return;
			}
			if (text == "Fault Group Relationships")
			{
				AddRemoveChildren(node, _faultGroupRelationships);
				return;
			}
			if (text == "Values from Diagnostic")
			{
				List<ValueTemplate> attributes = new List<ValueTemplate>();
				foreach (ValueTemplate template in design.Attributes)
				{
					if (template.Entity.IsSecondaryFlag())
					{
						attributes.Add(template);
					}
				}
				AddAttributeChildren(node, attributes, design);
				return;
			}
			GridContextItem item = node.Tag as GridContextItem;
			if (item == null)
			{
				return;
			}
			// The node's Checked value is read here as its state before the change. A checked
			// node's column is removed, and an unchecked one's is added.
			if (node.Checked)
			{
				SelectedColumns.Remove(item);
			}
			else
			{
				SelectedColumns.Add(item);
			}
		}
		/// <summary>
		/// Sets the value from a cell into the FaultGroup that the row is sourced from.
		/// </summary>
		/// <param name="row">The <see cref="DataGridViewRow"/> with all the cells.</param>
		/// <param name="objectInItemList">The FaultGroup that the row is sourced from.  
		/// No checking is done to make sure this is the type of object desired and the caller 
		/// must make that check carefully.</param>
		/// <param name="itemType">The <see cref="GridContextItem"/> of the column.</param>
		/// <param name="someValue">The value to set.</param>
		/// <param name="workbenchDiagnostic">The <see cref="WorkbenchDiagnostic"/> the column may be used with.</param>
		public override void FormatRow(DataGridViewRow row, object objectInItemList, GridContextItem itemType, object someValue, WorkbenchDiagnostic workbenchDiagnostic)
		{
			bool tempBool;
			ProjectData design = (workbenchDiagnostic == null) ? null : workbenchDiagnostic.Design;
			// Any object that is not a FaultGroup, including null, is ignored without error.
			FaultGroup faultGroup = objectInItemList as FaultGroup;
			if (faultGroup == null)
			{
				return;
			}
			string columnName;
			switch (itemType.ItemType)
			{
				case ContextItemType.Label:
					columnName = itemType.ColumnName;
					switch (columnName)
					{
						case ColumnHeader.EntityName:
							if (someValue is string)
							{
								faultGroup.Name = (string)someValue;
							}
							// Values of the wrong type are dropped, and the group keeps its
							// current name.
							return;
						case ColumnHeader.DefaultName:
							if (someValue is bool)
							{
								faultGroup.DefaultName = (bool)someValue;
							}
							else if (someValue is string && Boolean.TryParse((string)someValue, out tempBool))
							{
								faultGroup.DefaultName = tempBool;
							}
							return;
						case ColumnHeader.ButtonText:
							if (someValue is string)
							{
								faultGroup.ButtonText = (string)someValue;
							}
							return;
						// The enum value is accepted directly, or its display string is parsed.
						// Unparsable text leaves the group unchanged.
						case ColumnHeader.FaultGroupBehavior:
							if (someValue is FaultGroupBehavior)
							{
								faultGroup.FaultGroupBehavior = (FaultGroupBehavior)someValue;
								return;
							}
							FaultGroupBehavior behavior;
							if (someValue is string && FaultGroupBehaviorClass.TryParseBehaviorDisplayValue((string)someValue, out behavior))
							{
								faultGroup.FaultGroupBehavior = behavior;
								return;
							}
							break;
						case ColumnHeader.MaintenanceType:
							if (someValue is MainType)
							{
								faultGroup.MaintenanceType = (MainType)someValue;
								return;
							}
							MainType mainType;
							if (someValue is string && MainTypeClass.TryGetByDisplayValue((string)someValue, out mainType))
							{
								faultGroup.MaintenanceType = mainType;
								return;
							}
							break;
						case ColumnHeader.LayoutName:
							// Anything that is not a ViewPanelLayout, including null from a
							// cleared cell, stores -1 as the layout ID.
							faultGroup.ScreenLayoutID = (someValue is ViewPanelLayout) ? ((ViewPanelLayout)someValue).ID : -1;
							break;
						case "Use Repair Item Settings":
							if (someValue is bool)
							{
								faultGroup.UseRepairItemSettings = (bool)someValue;
								break;
							}
							if (someValue is string)
							{
								bool result;
								if(Boolean.TryParse((string) someValue, out result))
								{
									faultGroup.UseRepairItemSettings = result;
									break;
								}
							}
							break;
					}
					break;
				case ContextItemType.Attribute:
					// Attribute columns are written through UpdateAttribute using the design,
					// which is null when there is no diagnostic.
					UpdateAttribute(itemType, faultGroup.Attributes, someValue, design);
					break;
			}
		}
		/// <summary>
		/// Sets the value in supplied cell from a given FaultGroup and a ContextItemType pair.
		/// </summary>
		/// <param name="cell">The <see cref="DataGridViewCell"/> to set the value of.</param>
		/// <param name="objectInItemList">The FaultGroup that the row is sourced from.  
		/// No checking is done to make sure this is the type of object desired and the caller 
		/// must make that check carefully.</param>
		/// <param name="itemType">The <see cref="GridContextItem"/> to check for attributes.</param>
		/// <param name="someValue">The value to set the cell to.</param>
		/// <param name="workbenchDiagnostic">The <see cref="WorkbenchDiagnostic"/> the column may be used with.</param>
		public override void FormatCell(DataGridViewCell cell, object objectInItemList, GridContextItem itemType, object someValue, WorkbenchDiagnostic workbenchDiagnostic)
		{
			bool tempBool;
			ProjectData design = (workbenchDiagnostic == null) ? null : workbenchDiagnostic.Design;
			FaultGroup faultGroup = objectInItemList as FaultGroup;
			if (faultGroup == null)
			{
				return;
			}
			string columnName;
			switch (itemType.ItemType)
			{
				case ContextItemType.Label:
					columnName = itemType.ColumnName;
					switch (columnName)
					{
						case ColumnHeader.EntityName:
							if (someValue is string)
							{
								cell.Value = ((string) someValue);
							}
							break;
						case ColumnHeader.DefaultName:
							if (someValue is bool)
							{
								cell.Value = ((bool)someValue);
							}
							else if (someValue is string && Boolean.TryParse((string)someValue, out tempBool))
							{
								cell.Value = (tempBool);
							}
							break;
						case ColumnHeader.ButtonText:
							if (someValue is string)
							{
								cell.Value = ((string)someValue);
							}
							break;
						case ColumnHeader.FaultGroupBehavior:
							if (someValue is FaultGroupBehavior)
							{
								cell.Value = ((FaultGroupBehavior) someValue);
								break;
							}
							FaultGroupBehavior behavior;
							if (someValue is string && FaultGroupBehaviorClass.TryParseBehaviorDisplayValue((string)someValue, out behavior))
							{
								cell.Value = (behavior);
								break;
							}
							break;
						case ColumnHeader.MaintenanceType:
							if (someValue is MainType)
							{
								cell.Value = (((MainType)someValue));
								break;
							}
							MainType mainType;
							if (someValue is string && MainTypeClass.TryGetByDisplayValue((string)someValue, out mainType))
							{
								cell.Value = (mainType);
								break;
							}
							break;
						case ColumnHeader.LayoutName:
							// The cell receives the layout itself, or null when the value is not a
							// ViewPanelLayout.
							cell.Value = (someValue is ViewPanelLayout) ? someValue : null;
							break;
						case "Use Repair Item Settings":
							if (someValue is bool)
							{
								cell.Value = ((bool)someValue);
								break;
							}
							if (someValue is string)
							{
								bool result;
								if (Boolean.TryParse((string)someValue, out result))
								{
									cell.Value = (result);
									break;
								}
							}
							break;
					}
					break;
				case ContextItemType.Attribute:
					// The attribute is updated first and then read back, so the cell shows the
					// value as stored on the group. If the attribute is not found, the cell is
					// left as it was.
					UpdateAttribute(itemType, faultGroup.Attributes, someValue, design);
					Attr attribute = faultGroup.Attributes.GetAttribute(itemType.ColumnName);
					if (attribute == null)
					{
						break;
					}
					cell.Value = (attribute.Value.AttrValue);
					break;
				case ContextItemType.Command:
					break;
			}
			// A cell that is not attached to a grid is not repainted. Otherwise the cell is
			// invalidated so the new value is drawn.
			if (cell.DataGridView != null)
			{
				cell.DataGridView.InvalidateCell(cell);
			}
		}
		/// <summary>
		/// Gets the string value for the repair items column.
		/// </summary>
		/// <param name="design">The <see cref="ProjectData"/> to get the items from.</param>
		/// <param name="faultGroup">The <see cref="FaultGroup"/> to get the repair items of.</param>
		/// <returns>The sorted item names separated by commas.</returns>
		private string GetRepairItemsString(ProjectData design, FaultGroup faultGroup)
		{
			List<string> items = new List<string>(faultGroup.RepairItems.Count);
			foreach (int itemID in faultGroup.RepairItems)
			{
				Item item;
				// IDs with no matching item, or any ID when there is no design, are skipped rather
				// than shown.
				if(design != null && (item = design.Items.GetItem(itemID)) != null)
					items.Add(item.Name);
			}
			// Names are sorted with StringUtil.partcomp, so the string does not depend on ID
			// order. Two items, for example, come out as "A, B".
			items.Sort(StringUtil.partcomp);
			StringBuilder itemString = new StringBuilder();
			foreach (string name in items)
			{
				if (itemString.Length > 0)
					itemString.Append(", ");
				itemString.Append(name);
			}
			return itemString.ToString();
		}
		/// <summary>
		/// Gets the string value for the repair functions column.
		/// </summary>
		/// <param name="design">The <see cref="ProjectData"/> to get the functions from.</param>
		/// <param name="faultGroup">The <see cref="FaultGroup"/> to get the repair functions of.</param>
		/// <returns>The sorted function names separated by bars.</returns>
		private string GetRepairFunctionsString(ProjectData design, FaultGroup faultGroup)
		{
			// An empty list returns an empty string without needing a design.
			if (faultGroup.RootFunction_IDs.Count == 0)
				return String.Empty;
			List<string> functions = new List<string>(faultGroup.RootFunction_IDs.Count);
			foreach (int functionID in faultGroup.RootFunction_IDs)
			{
				if (design != null)
				{
					Function function;
					if ((function = design.Functions.GetItem(functionID)) != null)
					{
						if (function.ParentItemObject != null)
						{
							// A function is labelled with the context path, then its parent's
							// name, then its own name, all joined by colons. When the path is
							// empty, the first part is left out. A function without a parent uses
							// its name alone.
							string itemName = IItemObjectExtensions.GetContextPath(function.ParentItemObject);
							if (!String.IsNullOrEmpty(itemName))
								functions.Add(itemName + ":" + function.ParentItemObject.Name + ":" + function.Name);
							else
								functions.Add(function.ParentItemObject.Name + ":" + function.Name);
						}
						else
						{
							functions.Add(function.Name);
						}
					}
				}
			}
			// The labels are sorted and joined with " | ". Two functions, for example, give "X:F1
			// | Y:F2".
			functions.Sort(StringUtil.partcomp);
			StringBuilder functionString = new StringBuilder();
			foreach (string name in functions)
			{
				if (functionString.Length > 0)
					functionString.Append(" | ");
				functionString.Append(name);
			}
			return functionString.ToString();
		}
		/// <summary>
		/// Gets the string value for the repair failure modes column.
		/// </summary>
		/// <param name="design">The <see cref="ProjectData"/> to get the failure modes from.</param>
		/// <param name="faultGroup">The <see cref="FaultGroup"/> to get the repair failure modes of.</param>
		/// <returns>The sorted failure mode names separated by bars.</returns>
		private string GetRepairFailureModesString(ProjectData design, FaultGroup faultGroup)
		{
			// An empty list returns an empty string without needing a design.
			if (faultGroup.RootFailureMode_IDs.Count == 0)
				return String.Empty;
			List<string> failureModes = new List<string>(faultGroup.RootFailureMode_IDs.Count);
			foreach (int failureModeID in faultGroup.RootFailureMode_IDs)
			{
				if (design != null)
				{
					FailureMode failureMode;
					if ((failureMode = design.FailureModes.GetItem(failureModeID)) != null)
					{
						if (failureMode.ParentItemObject != null)
						{
							// Labels follow the same scheme as the repair functions column:
							// context path, parent name and failure mode name, joined by colons,
							// with the empty parts left out.
							string itemName = IItemObjectExtensions.GetContextPath(failureMode.ParentItemObject);
							if (!String.IsNullOrEmpty(itemName))
								failureModes.Add(itemName + ":" + failureMode.ParentItemObject.Name + ":" + failureMode.Name);
							else
								failureModes.Add(failureMode.ParentItemObject.Name + ":" + failureMode.Name);
						}
						else
						{
							failureModes.Add(failureMode.Name);
						}
					}
				}
			}
			failureModes.Sort(StringUtil.partcomp);
			StringBuilder failureModeString = new StringBuilder();
			foreach (string name in failureModes)
			{
				if (failureModeString.Length > 0)
					failureModeString.Append(" | ");
				failureModeString.Append(name);
			}
			return failureModeString.ToString();
		}
		/// <summary>
		/// Determines if a Fault Group matches the filter pattern for a column.
		/// </summary>
		/// <param name="objectInItemList">The Fault Group to check.  
		/// No checking is done to make sure this is a Fault Group so the caller should pass the correct type.</param>
		/// <param name="pattern">The filter text.</param>
		/// <param name="itemType">The <see cref="GridContextItem"/> of the filtered column.</param>
		/// <param name="diagnostic">The <see cref="WorkbenchDiagnostic"/> the column is used with.</param>
		/// <returns>True if the Fault Group is to be shown.</returns>
		public override bool ShouldApplyValue(	object objectInItemList, string pattern, GridContextItem itemType, WorkbenchDiagnostic diagnostic )
		{
			// An empty filter text or no filter column lets every group through.
			if (String.IsNullOrEmpty(pattern) || itemType == null)
			{
				return true;
			}
			// Matching is a case-insensitive substring test, done by upper-casing both sides.
			// "bla" therefore matches a description of "Black box".
			string desired = pattern.ToUpper();
			FaultGroup faultGroup = objectInItemList as FaultGroup;
			string colType = itemType.ColumnName;
			ProjectData design = (diagnostic == null) ? null : diagnostic.Design;

			switch (itemType.ItemType)
			{
				case ContextItemType.Label:
					if (colType == null)
					{
						return false;
					}
					switch (colType)
					{
						case ColumnHeader.DefaultName:
							// The bool is compared through its text, so "tru" matches true and
							// "fal" matches false.
							return faultGroup.DefaultName.ToString().ToUpper().IndexOf(desired) >= 0;
						case "Description":
							if (!String.IsNullOrEmpty(faultGroup.Description))
							{
								return faultGroup.Description.ToUpper().IndexOf(desired) >= 0;
							}
							return false;
						case ColumnHeader.ButtonText:
							if (!String.IsNullOrEmpty(faultGroup.ButtonText))
							{
								return faultGroup.ButtonText.ToUpper().IndexOf(desired) >= 0;
							}
							return false;
						case ColumnHeader.FaultGroupBehavior:
							// The filter matches the same display text the combo box shows, not
							// the enum name.
							return itemType.ValueToString(faultGroup.FaultGroupBehavior).ToUpper().IndexOf(desired) >= 0;
						case ColumnHeader.MaintenanceType:
							return itemType.ValueToString(faultGroup.MaintenanceType).ToUpper().IndexOf(desired) >= 0;
						case ColumnHeader.LayoutName:
							// Layouts are found by the stored ID. An ID of -1 or an unknown ID
							// finds no layout and never matches.
							ViewPanelLayout layout = (diagnostic == null) ? null : diagnostic.Layouts.GetLayout(faultGroup.ScreenLayoutID);
							if (layout != null)
							{
								return layout.Name.ToUpper().IndexOf(desired) >= 0;
							}
							return false;
						case "Repair Items":
							return GetRepairItemsString(design, faultGroup).ToUpper().IndexOf(desired) >= 0;
						case "Repair Functions":
							return GetRepairFunctionsString(design, faultGroup).ToUpper().IndexOf(desired) >= 0;
						case "Repair Failure Modes":
							return GetRepairFailureModesString(design, faultGroup).ToUpper().IndexOf(desired) >= 0;
						case "Repair Item Group":
							FaultGroupRepairItemHashList repairItemGroup = faultGroup.RepairItemGroup;
							if (repairItemGroup != null)
							{
								return repairItemGroup.Name.ToUpper().IndexOf(desired) >= 0;
							}
							return false;
						case "Use Repair Item Settings":
							return faultGroup.UseRepairItemSettings.ToString().ToUpper().IndexOf(desired) >= 0;
					}
					// Label columns that are not listed, such as Log Type, never match a non-empty
					// filter.
					break;
				case ContextItemType.Attribute:
					Attr attribute = faultGroup.Attributes.GetAttribute(itemType.ColumnName);
					if (attribute != null)
					{
						// An attribute that is missing, or whose value text is empty, does not
						// match.
						string asString = attribute.Value.AttrValue.ToString();
						if (!String.IsNullOrEmpty(asString))
						{
							return asString.ToUpper().IndexOf(desired) >= 0;
						}
					}
					return false;
			}
			return false;
		}
		/// <summary>
		/// Fills the grid with the selected Fault Groups that match the filter.
		/// </summary>
		/// <param name="grid">The <see cref="DataGridView"/> to fill.</param>
		/// <param name="selectedObjects">The selected objects holding the Fault Groups.</param>
		/// <param name="diagnostic">The <see cref="WorkbenchDiagnostic"/> the grid is from.</param>
		/// <param name="criteria">The filter text.</param>
		public override void ApplyGridSelection(	DataGridView grid, SelectedObjectCollection2 selectedObjects,
										WorkbenchDiagnostic diagnostic, string criteria)
		{
			RootFailureFaultGroupViewSettings faultsLayout = this;
			DataGridView faultView = grid;
			int selectedIndex;
			GridContextItem filterColumn;
			// PreFill hands back the row index to reselect and the column used for filtering. Both
			// are passed unchanged to PostFillAndSelect at the end.
			faultsLayout.PreFill(faultView, out selectedIndex, out filterColumn);
			ProjectData design = (diagnostic == null) ? null : diagnostic.Design;
			SelectedFaultGroupCollection faultGroups = selectedObjects.RootFailureFaultGroups;
			int selected = faultGroups.Count;

			// With no selected groups, the method returns after PreFill without calling
			// PostFillAndSelect.
			if (selected <= 0)
				return;
			int columnCount = SelectedColumns.Count;
			// The capacity is only a hint based on the number of selected groups. Filtered rows
			// may leave these lists smaller.
			List<object[]> values = new List<object[]>(selected);
			List<bool[]> checkCell = new List<bool[]>(selected);
			int i;
			object[] dataToAdd;
			string columnName;
			Attr attr;
			for (i = 0; i < columnCount; i++)
			{
				GridContextItem currItem = SelectedColumns[i];
				// The layout combo box choices are rebuilt from the diagnostic's layouts on every
				// fill. This means a layout added or removed since the last fill shows up here,
				// and the list never accumulates duplicates.
				if (currItem.ColumnName == ColumnHeader.LayoutName && diagnostic != null)
				{
					currItem.ComboBoxItems.Clear();
					foreach (ViewPanelLayout layout in diagnostic.Layouts)
					{
						currItem.ComboBoxItems.Add(layout);
					}
				}
			}
			for (i = 0; i < selected; i += 1)
			{
				FaultGroup fault = faultGroups[i];
				// Filtering happens before any column work, so rows that don't match cost nothing.
				// Rows are skipped, not removed, so values can end up shorter than the selected
				// count.
				if (!ShouldApplyValue(fault, criteria, filterColumn, diagnostic))
				{
					continue;
				}
				
				// Each row array holds two leading entries before the selected columns: index 0 is
				// the FaultGroup itself and index 1 is its name. The value for selected column k
				// therefore lands at k + 2; with three selected columns the array has five
				// entries.
				dataToAdd = new object[SelectedColumns.Count + 2];

				// The check flags run parallel to the selected columns, one per column and without
				// the two leading entries. A column the switch does not handle keeps the default
				// of false.
				bool[] checkCells = new bool[SelectedColumns.Count];
				dataToAdd[0] = fault;
				dataToAdd[1] = fault.Name;
				int k;
				for (k = 0; k < columnCount; k++)
				{
					// The header is read from grid column k + 1, while the value is written at k +
					// 2. The grid's column order must keep step with SelectedColumns for the
					// header to name the same column as SelectedColumns[k].
					columnName = grid.Columns[k + 1].HeaderText;
					ContextItemType type = SelectedColumns[k].ItemType;
					// Attribute columns take their cell from the group's attribute of the same
					// name. If there is no such attribute, the entry stays null. Command and other
					// non-label columns are left empty.
					if (type != ContextItemType.Label)
					{
						if (type == ContextItemType.Attribute)
						{
							attr = fault.Attributes.GetAttribute(columnName);
							if (attr != null)
							{
								dataToAdd[k + 2] = attr.Value.AttrValue;
								checkCells[k] = false;
							}
						}
						continue;
					}
					if (columnName == null)
						continue;
					switch (columnName)
					{
						case ColumnHeader.DefaultName:
							dataToAdd[k + 2] = fault.DefaultName;
							checkCells[k] = true;
							break;
						case "Description":
							dataToAdd[k + 2] = fault.Description;
							checkCells[k] = false;
							break;
						case ColumnHeader.ButtonText:
							dataToAdd[k + 2] = fault.ButtonText;
							checkCells[k] = false;
							break;
						case ColumnHeader.FaultGroupBehavior:
							dataToAdd[k + 2] = fault.FaultGroupBehavior;
							checkCells[k] = true;
							break;
						case ColumnHeader.MaintenanceType:
							dataToAdd[k + 2] = fault.MaintenanceType;
							checkCells[k] = true;
							break;
						case ColumnHeader.LayoutName:
							dataToAdd[k + 2] = (diagnostic == null) ? null : diagnostic.Layouts.GetLayout(fault.ScreenLayoutID);
							checkCells[k] = true;
							break;
						case "Repair Items":
							dataToAdd[k + 2] = GetRepairItemsString(design, fault);
							checkCells[k] = true;
							break;
						case "Repair Functions":
							dataToAdd[k + 2] = GetRepairFunctionsString(design, fault);
							checkCells[k] = true;
							break;
						case "Repair Failure Modes":
							dataToAdd[k + 2] = GetRepairFailureModesString(design, fault);
							checkCells[k] = true;
							break;
						case "Repair Item Group":
							dataToAdd[k + 2] = fault.RepairItemGroup;
							checkCells[k] = true;
							break;
						case "Log Type":
							// Every row in this view reports the same log type.
							dataToAdd[k + 2] = "Fault Group";
							checkCells[k] = true;
							break;
						case "Use Repair Item Settings":
							dataToAdd[k + 2] = fault.UseRepairItemSettings;
							checkCells[k] = true;
							break;
					}
				}
				values.Add(dataToAdd);
				checkCell.Add(checkCells);
			}
			// PostFillAndSelect receives one check-flag array per row, in the same order as
			// values.
			PostFillAndSelect(grid, values, filterColumn, selectedIndex, checkCell);
		}
	}
}
