/*
 * Builds the grid view for popup messages: which message properties can be shown as columns, how
 * the column-choice tree is filled and toggled, and how values move between Message objects and
 * grid cells. The column descriptors live in four static arrays built once by the static
 * constructor and shared by every instance. The two tree builders group those arrays under
 * category nodes, and the node handlers add or remove the matching column in SelectedColumns.
 * ApplyGridSelection then turns each selected message that passes ShouldApplyValue into a row.
 * FormatRow writes edited values back onto the message, and FormatCell converts incoming values
 * into cell values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Workbench;
using EVRALIX.Utility;
using EVRALIX.Draw;
using Message = EVRALIX.Workbench.PopupMessages.Message;

namespace EVRALIX.Controls.GridView.ViewSettings
{
	partial class MessageViewSettings : AbstractViewSettings
	{
		public override GridContentsType ContentsType => GridContentsType.Message;

		/// <summary>
		/// The four descriptor groups are static, so every MessageViewSettings instance and every
		/// tree built from them shares the same GridContextItem objects. A change to one item, such
		/// as the combo list filled in ApplyGridSelection, is seen everywhere.
		/// </summary>
		private static GridContextItem[] _messageDetails;
		private static GridContextItem[] _messageCaptionDetails;
		private static GridContextItem[] _messageBodyDetails;
		private static GridContextItem[] _messageIcon;


		/// <summary>
		/// These properties hand out the same array instances as the private fields, not copies.
		/// Writing into an element through them changes the shared descriptors.
		/// </summary>
		public static GridContextItem[] MessageDetails => _messageDetails;
		public static GridContextItem[] MessageCaptionDetails => _messageCaptionDetails;
		public static GridContextItem[] MessageBodyDetails => _messageBodyDetails;
		public static GridContextItem[] MessageIcon => _messageIcon;



		/// <summary>
		/// Runs once, before the first use of the class, so the arrays are complete before any tree
		/// or grid method reads them. Each Enum or Bool descriptor is given the list of values it
		/// can take. Each text-to-value pair registered through SetValueToString pairs a display
		/// converter with one of the cell setters defined below.
		/// </summary>
		static MessageViewSettings()
		{
			// Lavender is used for several Enum descriptors across the groups, so it is read once
			// here and reused.
			Color nodeColor = Colors.Lavender.ToColor();
			_messageDetails = new GridContextItem[]
				{	new GridContextItem(StringResolver.GetString(39302), GridDataType.Enum, ContextItemType.Definite, false, nodeColor,
						new object[] { MessageDisplayStyle.CaptionAndText, MessageDisplayStyle.CaptionOnly, MessageDisplayStyle.TextOnly}, null, typeof(TextJustification)),
					new GridContextItem(StringResolver.GetString(39381), GridDataType.Bool, ContextItemType.Definite, false, Colors.Slate.ToColor(),
						new object[] { true, false},
						new ValueColor[] { new ValueColor(Colors.Slate.ToColor(), true ),new ValueColor(Colors.LightSteelBlue.ToColor(), false) }, typeof(bool)),
					new GridContextItem(StringResolver.GetString(39201), GridDataType.Int, ContextItemType.Definite, false),
				};
			// Registers the display-style converter pair. SetMessageDisplayStyleCells parses text
			// back into a MessageDisplayStyle and leaves the cell unchanged when parsing fails.
			SetValueToString(_messageDetails, StringResolver.GetString(39302), MessageDisplayStyleToDisplayString, SetMessageDisplayStyleCells);
			_messageCaptionDetails = new GridContextItem[]
				{	new GridContextItem(StringResolver.GetString(39175), GridDataType.String, ContextItemType.Definite, false),
					new GridContextItem(StringResolver.GetString(37744), GridDataType.Enum, ContextItemType.Definite, false, nodeColor,
						new object[] { TextJustification.LeftCenter, TextJustification.BaselineCenter, TextJustification.RightCenter, TextJustification.FillCenter}, null, typeof(TextJustification)),
					new GridContextItem(StringResolver.GetString(93981), GridDataType.Color, ContextItemType.Definite, false),
					new GridContextItem(StringResolver.GetString(94078), GridDataType.Color, ContextItemType.Definite, false),
					new GridContextItem(StringResolver.GetString(94040), GridDataType.Enum, ContextItemType.Definite, false),
					new GridContextItem(StringResolver.GetString(92687), GridDataType.Float, ContextItemType.Definite, false)
				};
			// Indexes 2 and 3 are the two Color descriptors in the caption group. Inserting or
			// reordering entries in the array above shifts which items get this width cap.
			_messageCaptionDetails[2].MaximumAutoColumnWidth = ResourceArrays.GetInt32Element(5);
			_messageCaptionDetails[3].MaximumAutoColumnWidth = ResourceArrays.GetInt32Element(5);
			SetValueToString(_messageDetails, StringResolver.GetString(37744), TextJustificationToDisplayString, SetTextJustificationCells);
			// The first two body descriptors are built as locals so their width caps can be set
			// with an object initializer before they are placed into the body array.
			GridContextItem TextStyle = new GridContextItem(StringResolver.GetString(92701), GridDataType.String, ContextItemType.Definite, false)
			{MaximumAutoColumnWidth=ResourceArrays.GetInt32Element(395)};
			GridContextItem TextStyle2 = new GridContextItem(StringResolver.GetString(92788), GridDataType.Enum, ContextItemType.Definite, false, nodeColor,
						new object[] { TextJustification.LeftCenter, TextJustification.BaselineCenter, TextJustification.RightCenter, TextJustification.FillCenter }, null, typeof(TextJustification))
			{ MaximumAutoColumnWidth = ResourceArrays.GetInt32Element(5) };
			SetValueToString(_messageDetails, StringResolver.GetString(92788), TextJustificationToDisplayString, SetTextJustificationCells);
			GridContextItem BackgroundColor = new GridContextItem(StringResolver.GetString(94460), GridDataType.Color, ContextItemType.Definite, false) 
			{ MaximumAutoColumnWidth=ResourceArrays.GetInt32Element(5) };
			GridContextItem DefaultCheckbox = new GridContextItem(StringResolver.GetString(94848), GridDataType.Color, ContextItemType.Definite, false)
			{ MaximumAutoColumnWidth=ResourceArrays.GetInt32Element(5)};
			// The body group reuses the locals built above, followed by two descriptors created
			// inline.
			_messageBodyDetails = new GridContextItem[]
				{	TextStyle,
					TextStyle2,
					BackgroundColor,
					DefaultCheckbox,
					new GridContextItem(StringResolver.GetString(83948), GridDataType.Enum, ContextItemType.Definite, false),
					new GridContextItem(StringResolver.GetString(82676), GridDataType.Float, ContextItemType.Definite, false)
				};

			// The first icon descriptor offers every listed MessageIcon value as a choice. The
			// third descriptor offers the fixed set of IconSize values.
			_messageIcon = new GridContextItem[]
				{	new GridContextItem(StringResolver.GetString(82482), GridDataType.Enum, ContextItemType.Definite, false, nodeColor,
						new object[] { EVRALIX.Workbench.PopupMessages.MessageIcon.None, EVRALIX.Workbench.PopupMessages.MessageIcon.Custom, EVRALIX.Workbench.PopupMessages.MessageIcon.Information, EVRALIX.Workbench.PopupMessages.MessageIcon.Important, EVRALIX.Workbench.PopupMessages.MessageIcon.Error, EVRALIX.Workbench.PopupMessages.MessageIcon.Caution, EVRALIX.Workbench.PopupMessages.MessageIcon.Repair,
										EVRALIX.Workbench.PopupMessages.MessageIcon.Gear, EVRALIX.Workbench.PopupMessages.MessageIcon.Check, EVRALIX.Workbench.PopupMessages.MessageIcon.Cancel, EVRALIX.Workbench.PopupMessages.MessageIcon.ElectricalShock, EVRALIX.Workbench.PopupMessages.MessageIcon.ElectricalDanger, EVRALIX.Workbench.PopupMessages.MessageIcon.Irritant, EVRALIX.Workbench.PopupMessages.MessageIcon.CorrosionHazard,
										EVRALIX.Workbench.PopupMessages.MessageIcon.CrushingHazard, EVRALIX.Workbench.PopupMessages.MessageIcon.HotSurface, EVRALIX.Workbench.PopupMessages.MessageIcon.Flammable, EVRALIX.Workbench.PopupMessages.MessageIcon.IonizingRadiation, EVRALIX.Workbench.PopupMessages.MessageIcon.Laser, EVRALIX.Workbench.PopupMessages.MessageIcon.Toxic, EVRALIX.Workbench.PopupMessages.MessageIcon.Biohazard}, null, typeof(IconSize)),
					new GridContextItem(StringResolver.GetString(82559), GridDataType.String, ContextItemType.Definite, false),
					new GridContextItem(StringResolver.GetString(82523), GridDataType.Enum, ContextItemType.Definite, false, nodeColor,
						new object[] { IconSize.Size16X16, IconSize.Size20X20, IconSize.Size24X24, IconSize.Size32X32, IconSize.Size48X48, IconSize.Size64X64, IconSize.Size92X92 }, null, typeof(IconSize)),
				};
			// Registers the converter pairs for icon and icon size. Values of the wrong type fall
			// back to the resolved strings in MessageIconToDisplayString and
			// IconSizeToDisplayString.
			SetValueToString(_messageDetails, StringResolver.GetString(82482), MessageIconToDisplayString, SetMessageIconCells);
			SetValueToString(_messageDetails, StringResolver.GetString(82523), IconSizeToDisplayString, SetIconSizeCells);
		}



		/// <summary>
		/// Adds four top-level category nodes to the tree in a fixed order: message, caption, body,
		/// icon. Each node is filled from its descriptor group by the base helper. Each node is
		/// added to the tree before its children are applied.
		/// </summary>
		public override void ApplyTreeSettings(TreeControl tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection equivalentSteps)
		{
			Node message = new Node(StringResolver.GetString(86245));
			tree.Nodes.Add(message);
			ApplySelectedItemsToNode(message, _messageDetails);
			Node caption = new Node(StringResolver.GetString(86215));
			tree.Nodes.Add(caption);
			ApplySelectedItemsToNode(caption, _messageCaptionDetails);
			Node body = new Node(StringResolver.GetString(86078));
			tree.Nodes.Add(body);
			ApplySelectedItemsToNode(body, _messageBodyDetails);
			Node icon = new Node(StringResolver.GetString(86054));
			tree.Nodes.Add(icon);
			ApplySelectedItemsToNode(icon, _messageIcon);
		}

		/// <summary>
		/// Builds the same four-category tree for a RadTreeView, in the same order and from the
		/// same shared descriptor groups as the TreeControl overload.
		/// </summary>
		public override void ApplyTreeSettings(Telerik.WinControls.UI.RadTreeView tree, WorkbenchDiagnostic diagnostic, SelectedObjectGridContextTypeCollection equivalentSteps)
		{
			Telerik.WinControls.UI.RadTreeNode message = new Telerik.WinControls.UI.RadTreeNode(StringResolver.GetString(86115));
			tree.Nodes.Add(message);
			ApplySelectedItemsToTreeNode(message, _messageDetails);
			Telerik.WinControls.UI.RadTreeNode caption = new Telerik.WinControls.UI.RadTreeNode(StringResolver.GetString(75935));
			tree.Nodes.Add(caption);
			ApplySelectedItemsToTreeNode(caption, _messageCaptionDetails);
			Telerik.WinControls.UI.RadTreeNode body = new Telerik.WinControls.UI.RadTreeNode(StringResolver.GetString(76926));
			tree.Nodes.Add(body);
			ApplySelectedItemsToTreeNode(body, _messageBodyDetails);
			Telerik.WinControls.UI.RadTreeNode icon = new Telerik.WinControls.UI.RadTreeNode(StringResolver.GetString(86094));
			tree.Nodes.Add(icon);
			ApplySelectedItemsToTreeNode(icon, _messageIcon);
		}

		/// <summary>
		/// Handles a click on a tree node. A category node, recognised by its text, has its
		/// children added or removed from the matching group. A leaf with a GridContextItem tag
		/// toggles that column: a checked leaf is removed from SelectedColumns and an unchecked one
		/// is added. A null node, or a leaf with no descriptor tag, changes nothing.
		/// </summary>
		public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic workbenchDiagnostic)
		{
			if (node == null)
			{
				return;
			}
			// Categories are matched by comparing resolved display text. A node whose text differs
			// from the resolved string, even slightly, falls through to the leaf handling below.
			string text = TreeControl.GetText(node);
			if (text == StringResolver.GetString(75784))
			{
				AddRemoveChildren(node, _messageDetails);
				return;
			}
			if (text == StringResolver.GetString(75845))
			{
				AddRemoveChildren(node, _messageCaptionDetails);
				return;
			}
			if (text == StringResolver.GetString(75864))
			{
				AddRemoveChildren(node, _messageBodyDetails);
				return;
			}
			if (text == StringResolver.GetString(74361))
			{
				AddRemoveChildren(node, _messageIcon);
				return;
			}
			// Nodes whose tag is not a GridContextItem are ignored, so clicking them changes no
			// columns.
			GridContextItem item = TreeControl.GetTag(node) as GridContextItem;
			if (item == null)
			{
				return;
			}
			if (TreeControl.IsChecked(node))
			{
				SelectedColumns.RemoveColumn(item);
			}
			else
			{
				SelectedColumns.AddColumn(item);
			}
		}



		/// <summary>
		/// Same dispatch as the TreeControl overload, but it reads Text, Tag and Checked straight
		/// from the RadTreeNode instead of going through TreeControl helpers.
		/// </summary>
		public override void ApplyNodeSettings(Telerik.WinControls.UI.RadTreeNode node, WorkbenchDiagnostic workbenchDiagnostic)
		{
			if (node == null)
			{
				return;
			}
			string text = node.Text;
			if (text == StringResolver.GetString(80132))
			{
				AddRemoveChildren(node, _messageDetails);
				return;
			}
			if (text == StringResolver.GetString(80231))
			{
				AddRemoveChildren(node, _messageCaptionDetails);
				return;
			}
			if (text == StringResolver.GetString(80249))
			{
				AddRemoveChildren(node, _messageBodyDetails);
				return;
			}
			if (text == StringResolver.GetString(80212))
			{
				AddRemoveChildren(node, _messageIcon);
				return;
			}
			GridContextItem item = node.Tag as GridContextItem;
			if (item == null)
			{
				return;
			}
			if (node.Checked)
			{
				SelectedColumns.RemoveColumn(item);
			}
			else
			{
				SelectedColumns.AddColumn(item);
			}
		}



		/// <summary>
		/// Adds one hidden text column whose Tag holds a GridContextItem. The Tag is how later code
		/// can map the column back to its descriptor. The row colours are set before the column is
		/// added. The minimum width is set on the descriptor itself, not on the grid column.
		/// </summary>
		public override void ApplyGridSettings(DataGridView dataGrid)
		{
			DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
			SetGridRowColor(dataGrid);
			GridContextItem item = new GridContextItem(StringResolver.GetString(80566), GridDataType.String, ContextItemType.Definite, false, Colors.Lavender.ToColor());
			dataGrid.Columns.Add(col);
			col.HeaderText = StringResolver.GetString(80566);
			col.Visible = false;
			item.MinimumColumnWidth = ResourceArrays.GetInt32Element(21);
			col.Tag = item;
		}


		/// <summary>
		/// PreFill runs first and supplies the selection index and name column used for filtering
		/// and reselection. With no messages the method returns before PostFillAndSelect, so no
		/// rows are pushed. Otherwise each message passing ShouldApplyValue becomes an object
		/// array: slot 0 holds the message, slot 1 its name, and slot i+2 holds the value for
		/// selected column i. That value is chosen by the header text of grid column i+1. For
		/// example, with three selected columns each row has five slots, and the value read for
		/// column 0 follows the header of grid column 1 and lands in slot 2.
		/// </summary>
		public override void ApplyGridSelection(DataGridView grid, SelectedObjectCollection2 selected, WorkbenchDiagnostic workbenchDiagnostic, string description)
		{
			PreFill(grid, out int nSelection, out GridContextItem nameColumn);
			SelectedMessageCollection messages = selected.Messages;
			int rowCount = messages.Count;
			if (rowCount <= 0)
			{
				return;
			}
			int colCount = SelectedColumns.Count();
			List<object[]> rows = new List<object[]>(rowCount);
			// The installed font families are read once per call and reused for both font-name
			// columns, rather than queried per column.
			FontFamily[] fontFamilies = FontFamily.Families;

			for (int i = 0; i < colCount; i++)
			{
				GridContextItem item = SelectedColumns[i];
				string colName = item.ColumnName;
				// The two font-name columns become combo selections listing every installed font
				// family. The list is cleared first, so repeated calls on the shared descriptor do
				// not pile up duplicate entries.
				if (colName == StringResolver.GetString(80875) || colName == StringResolver.GetString(79417))
				{
					item.ComboBoxItems.Clear();
					// The list is sized up front to the number of families, so adding them does
					// not regrow the list.
					item.ComboBoxItems.Capacity = fontFamilies.Length;
					item.IsSelection = true;
					foreach (FontFamily font in fontFamilies)
					{
						item.ComboBoxItems.Add(font.ToString());
					}
				}
			}
			for (int j = 0; j < rowCount; j++)
			{
				Message message = messages[j];
				if (ShouldApplyValue(message, description, nameColumn, workbenchDiagnostic))
				{
					// SelectedColumns is not changed inside this loop, so this length equals
					// colCount + 2 for every row.
					object[] data = new object[SelectedColumns.Count() + 2];
					data[0] = message;
					data[1] = message.Name;
					for (int i = 0; i < colCount; i++)
					{
						// A column with no header text leaves its slot null. A header that matches
						// none of the resolved names below also leaves its slot null.
						string columnText = grid.Columns[i + 1].HeaderText;
						if (columnText == null)
						{
							continue;
						}
						if (columnText == StringResolver.GetString(79445))
						{
							data[i + 2] = message.DisplayStyle;
						}
						else if (columnText == StringResolver.GetString(79834))
						{
							data[i + 2] = message.FitWidth;
						}
						else if (columnText == StringResolver.GetString(79866))
						{
							data[i + 2] = message.OverallWidth;
						}
						else if (columnText == StringResolver.GetString(77935))
						{
							data[i + 2] = message.CaptionText;
						}
						else if (columnText == StringResolver.GetString(78260))
						{
							data[i + 2] = message.CaptionJustification;
						}
						else if (columnText == StringResolver.GetString(78349))
						{
							data[i + 2] = message.CaptionTextColor;
						}
						else if (columnText == StringResolver.GetString(78644))
						{
							data[i + 2] = message.CaptionBackgroundColor;
						}
						else if (columnText == StringResolver.GetString(80875))
						{
							data[i + 2] = message.CaptionFontName;
						}
						else if (columnText == StringResolver.GetString(68656))
						{
							data[i + 2] = message.CaptionFontSize;
						}
						else if (columnText == StringResolver.GetString(77904))
						{
							data[i + 2] = message.MessageText;
						}
						else if (columnText == StringResolver.GetString(78125))
						{
							data[i + 2] = message.MessageJustification;
						}
						else if (columnText == StringResolver.GetString(78819))
						{
							data[i + 2] = message.MessageTextColor;
						}
						else if (columnText == StringResolver.GetString(78684))
						{
							data[i + 2] = message.MessageBackgroundColor;
						}
						else if (columnText == StringResolver.GetString(79417))
						{
							data[i + 2] = message.MessageFontName;
						}
						else if (columnText == StringResolver.GetString(69034))
						{
							data[i + 2] = message.MessageFontSize;
						}
						else if (columnText == StringResolver.GetString(69304))
						{
							data[i + 2] = message.Icon;
						}
						else if (columnText == StringResolver.GetString(79659))
						{
							data[i + 2] = message.IconFile;
						}
						else if (columnText == StringResolver.GetString(77837))
						{
							data[i + 2] = message.IconSize;
						}
					}
					rows.Add(data);
				}
			}
			// The built rows, the name column and the selection index go back to the base class,
			// which fills the grid and restores the selection.
			PostFillAndSelect(grid, rows, nameColumn, nSelection, null);
		}



		/// <summary>
		/// Decides whether a message appears under the current filter text. An empty description,
		/// or no name column, lets every message through. Otherwise the filter and the chosen
		/// field's text both go through TrimAndLower, and the field passes when it contains the
		/// filter. For example, if the filter normalises to "err" and the caption text to "error
		/// 2", the result is true. A null column name, or one not listed below, rejects every
		/// message.
		/// </summary>
		public override bool ShouldApplyValue(object obj, string description, GridContextItem nameColumn, WorkbenchDiagnostic workbenchDiagnostic)
		{
			if (String.IsNullOrEmpty(description))
			{
				return true;
			}
			GridContextItem gridContextItem = nameColumn;
			if (gridContextItem == null)
			{
				return true;
			}
			string filterText = TrimAndLower(description);
			// Every branch below reads fields of this cast result, so the object passed in is
			// expected to be a Message.
			Message message = obj as Message;
			string colName = gridContextItem.ColumnName;
			if (colName == null)
			{
				return false;
			}
			string text;
			if (colName == StringResolver.GetString(69321))
			{
				return TrimAndLower(message.Name).Contains(filterText);
			}
			if (colName == StringResolver.GetString(69340))
			{
				return TrimAndLower(message.MessageText).Contains(filterText);
			}
			if (colName == StringResolver.GetString(69162))
			{
				return TrimAndLower(message.CaptionText).Contains(filterText);
			}
			if (colName == StringResolver.GetString(69176))
			{
				// Enum-valued fields are matched on the text produced by the name column's
				// ValueToString, not on the enum name. If that text is null or empty, the message
				// is rejected.
				text = nameColumn.ValueToString(message.DisplayStyle);
				if (!String.IsNullOrEmpty(text))
				{
					return TrimAndLower(text).Contains(filterText);
				}
				return false;
			}
			if (colName == StringResolver.GetString(68492))
			{
				// Numeric and boolean fields are matched on their ToString text. For example, an
				// OverallWidth of 250 yields "250", which contains the filter "25".
				return TrimAndLower(message.FitWidth.ToString()).Contains(filterText);
			}
			if (colName == StringResolver.GetString(68086))
			{
				return TrimAndLower(message.OverallWidth.ToString()).Contains(filterText);
			}
			if (colName == StringResolver.GetString(66903))
			{
				return TrimAndLower(message.IconFile).Contains(filterText);
			}
			if (colName == StringResolver.GetString(67307))
			{
				text = nameColumn.ValueToString(message.IconSize);
				if (!String.IsNullOrEmpty(text))
				{
					return TrimAndLower(text).Contains(filterText);
				}
				return false;
			}
			if (colName == StringResolver.GetString(67313))
			{
				text = nameColumn.ValueToString(message.CaptionJustification);
				if (!String.IsNullOrEmpty(text))
				{
					return TrimAndLower(text).Contains(filterText);
				}
				return false;
			}
			if (colName == StringResolver.GetString(67286))
			{
				text = nameColumn.ValueToString(message.MessageJustification);
				if (!String.IsNullOrEmpty(text))
				{
					return TrimAndLower(text).Contains(filterText);
				}
				return false;
			}
			if (colName == StringResolver.GetString(67127))
			{
				text = nameColumn.ValueToString(message.CaptionFontName);
				if (!String.IsNullOrEmpty(text))
				{
					return TrimAndLower(text).Contains(filterText);
				}
				return false;
			}
			// Float font sizes are formatted with the current culture, so a size of 10.5 becomes
			// "10.5" or "10,5" depending on the system settings. A filter must use the same
			// decimal separator to match.
			if (colName == StringResolver.GetString(71918))
			{
				return TrimAndLower(message.CaptionFontSize.ToString()).Contains(filterText);
			}
			if (colName == StringResolver.GetString(71932))
			{
				text = nameColumn.ValueToString(message.MessageFontName);
				if (!String.IsNullOrEmpty(text))
				{
					return TrimAndLower(text).Contains(filterText);
				}
				return false;
			}
			if (colName == StringResolver.GetString(71739))
			{
				return TrimAndLower(message.MessageFontSize.ToString()).Contains(filterText);
			}
			if (colName == StringResolver.GetString(71966))
			{
				text = nameColumn.ValueToString(message.Icon);
				if (!String.IsNullOrEmpty(text))
				{
					return TrimAndLower(text).Contains(filterText);
				}
				return false;
			}
			return false;
		}



		/// <summary>
		/// Writes an edited grid value back onto the message, choosing the property by the
		/// descriptor's column name. Each property accepts either its own type or text that parses
		/// into it. Anything else, or text that fails to parse, leaves the property unchanged. For
		/// example, "300" in the width column sets OverallWidth to 300, while "abc" leaves it as it
		/// was. Non-Message objects are ignored.
		/// </summary>
		public override void FormatRow(DataGridViewRow r, Object obj, GridContextItem contextItem, Object val, WorkbenchDiagnostic workbenchDiagnostic)
		{
			Message message = obj as Message;
			if (message == null)
			{
				return;
			}
			string name = contextItem.ColumnName;
			if (name == StringResolver.GetString(70766))
			{
				if (val is string)
				{
					message.CaptionText = (string)val;
				}
			}
			else if (name == StringResolver.GetString(70769))
			{
				if (val is MessageDisplayStyle)
				{
					message.DisplayStyle = (MessageDisplayStyle)val;
				}
				else if (val is string && MessageDisplayStyleClass.TryParse((string)val, out MessageDisplayStyle displayStyle))
				{
					message.DisplayStyle = displayStyle;
				}
			}
			else if (name == StringResolver.GetString(70746))
			{
				if (val is bool)
				{
					message.FitWidth = (bool)val;
				}
				else if (val is string && bool.TryParse((string)val, out bool fitWidth))
				{
					message.FitWidth = fitWidth;
				}
			}
			else if (name == StringResolver.GetString(71098))
			{
				if (val is int)
				{
					message.OverallWidth = (int)val;
				}
				else if (val is string && Int32.TryParse((string)val, out int overallWidth))
				{
					message.OverallWidth = overallWidth;
				}
			}
			else if (name == StringResolver.GetString(71125))
			{
				if (val is string)
				{
					message.CaptionText = (string)val;
				}
			}
			else if (name == StringResolver.GetString(69716))
			{
				if (val is TextJustification)
				{
					message.CaptionJustification = (TextJustification)val;
				}
				else if (val is string && TextJustificationExtensions.TryParse((string)val, out TextJustification captionJustification))
				{
					message.CaptionJustification = captionJustification;
				}
			}
			else if (name == StringResolver.GetString(70065))
			{
				// Colour text goes through TryParseHtmlColor, so text that ColorTranslator cannot
				// read keeps the old colour instead of raising an exception from the edit.
				if (val is Color)
				{
					message.CaptionTextColor = (Color)val;
				}
				else if (val is string && TryParseHtmlColor((string)val, out Color captionTextColor))
				{
					message.CaptionTextColor = captionTextColor;
				}
			}
			else if (name == StringResolver.GetString(126198))
			{
				if (val is Color)
				{
					message.CaptionBackgroundColor = (Color)val;
				}
				else if (val is string && TryParseHtmlColor((string)val, out Color captionBackgroundColor))
				{
					message.CaptionBackgroundColor = captionBackgroundColor;
				}
			}
			else if (name == StringResolver.GetString(124712))
			{
				if (val is string)
				{
					message.CaptionFontName = (string)val;
				}
			}
			else if (name == StringResolver.GetString(124678))
			{
				// float.TryParse here uses the current culture, so the decimal separator typed
				// must match the system settings for the value to be accepted.
				if (val is float)
				{
					message.CaptionFontSize = (float)val;
				}
				else if (val is string && float.TryParse((string)val, out float captionFontSize))
				{
					message.CaptionFontSize = captionFontSize;
				}
			}
			else if (name == StringResolver.GetString(130110))
			{
				if (val is string)
				{
					message.MessageText = (string)val;
				}
			}
			else if (name == StringResolver.GetString(130049))
			{
				if (val is TextJustification)
				{
					message.MessageJustification = (TextJustification)val;
				}
				else if (val is string && TextJustificationExtensions.TryParse((string)val, out TextJustification messageJustification))
				{
					message.MessageJustification = messageJustification;
				}
			}
			else if (name == StringResolver.GetString(130907))
			{
				if (val is Color)
				{
					message.MessageTextColor = (Color)val;
				}
				else if (val is string && TryParseHtmlColor((string)val, out Color messageTextColor))
				{
					message.MessageTextColor = messageTextColor;
				}
			}
			else if (name == StringResolver.GetString(127097))
			{
				if (val is Color)
				{
					message.MessageBackgroundColor = (Color)val;
				}
				else if (val is string && TryParseHtmlColor((string)val, out Color messageBackgroundColor))
				{
					message.MessageBackgroundColor = messageBackgroundColor;
				}
			}
			else if (name == StringResolver.GetString(127480))
			{
				if (val is string)
				{
					message.MessageFontName = (string)val;
				}
			}
			else if (name == StringResolver.GetString(127238))
			{
				if (val is float)
				{
					message.MessageFontSize = (float)val;
				}
				else if (val is string && float.TryParse((string)val, out float messageFontSize))
				{
					message.MessageFontSize = messageFontSize;
				}
			}
			else if (name == StringResolver.GetString(127721))
			{
				// Icon text is parsed by MessageIconClass.TryParse. If parsing fails, the icon
				// stays as it was.
				if (val is MessageIcon)
				{
					message.Icon = (MessageIcon)val;
				}
				else if (val is string && MessageIconClass.TryParse((string)val, out MessageIcon icon))
				{
					message.Icon = icon;
				}
			}
			else if (name == StringResolver.GetString(117601))
			{
				if (val is string)
				{
					message.IconFile = (string)val;
				}
			}
			else if (name == StringResolver.GetString(117628))
			{
				if (val is IconSize)
				{
					message.IconSize = (IconSize)val;
				}
				else if (val is string && IconSizeClass.TryParse((string)val, out IconSize size))
				{
					message.IconSize = size;
				}
			}
		}



		/// <summary>
		/// Mirrors FormatRow's dispatch, but writes the converted value into the cell instead of
		/// onto the message. Values of the expected type are copied as they are. Parsable text is
		/// converted first. Other values leave the cell unchanged. For example, the text "True" in
		/// the bool column becomes the boolean true. The object must be a Message, otherwise
		/// nothing happens.
		/// </summary>
		public override void FormatCell(DataGridViewCell cell, Object obj, GridContextItem contextItem, Object val, WorkbenchDiagnostic workbenchDiagnostic)
		{
			if (!(obj is Message))
			{
				return;
			}
			string name = contextItem.ColumnName;
			if (name == StringResolver.GetString(115587))
			{
				if (val is string)
				{
					cell.Value = (string)val;
				}
			}
			else if (name == StringResolver.GetString(121569))
			{
				if (val is MessageDisplayStyle)
				{
					cell.Value = (MessageDisplayStyle)val;
				}
				else if (val is string && MessageDisplayStyleClass.TryParse((string)val, out MessageDisplayStyle displayStyle))
				{
					cell.Value = displayStyle;
				}
			}
			else if (name == StringResolver.GetString(121599))
			{
				if (val is bool)
				{
					cell.Value = (bool)val;
				}
				else if (val is string && bool.TryParse((string)val, out bool item))
				{
					cell.Value = item;
				}
			}
			else if (name == StringResolver.GetString(121559))
			{
				if (val is int)
				{
					cell.Value = (int)val;
				}
				else if (val is string && int.TryParse((string)val, out int num))
				{
					cell.Value = num;
				}
			}
			else if (name == StringResolver.GetString(121391))
			{
				if (val is string)
				{
					cell.Value = (string)val;
				}
			}
			else if (name == StringResolver.GetString(121436))
			{
				if (val is TextJustification)
				{
					cell.Value = (TextJustification)val;
				}
				else if (val is string && TextJustificationExtensions.TryParse((string)val, out TextJustification result))
				{
					cell.Value = result;
				}
			}
			else if (name == StringResolver.GetString(121632))
			{
				if (val is Color)
				{
					cell.Value = (Color)val;
				}
				else if (val is string)
				{
					// Colour text is converted with ColorTranslator.FromHtml directly, so
					// "#FF0000" becomes a red Color value in the cell.
					cell.Value = ColorTranslator.FromHtml((string)val);
				}
			}
			else if (name == StringResolver.GetString(120420))
			{
				if (val is Color)
				{
					cell.Value = (Color)val;
				}
				else if (val is string)
				{
					cell.Value = ColorTranslator.FromHtml((string)val);
				}
			}
			else if (name == StringResolver.GetString(120750))
			{
				if (val is string)
				{
					cell.Value = (string)val;
				}
			}
			else if (name == StringResolver.GetString(120735))
			{
				if (val is float)
				{
					cell.Value = (float)val;
				}
				else if (val is string && float.TryParse((string)val, out float result2))
				{
					cell.Value = result2;
				}
			}
			else if (name == StringResolver.GetString(119511))
			{
				if (val is string)
				{
					cell.Value = (string)val;
				}
			}
			else if (name == StringResolver.GetString(119333))
			{
				if (val is TextJustification)
				{
					cell.Value = (TextJustification)val;
				}
				else if (val is string && TextJustificationExtensions.TryParse((string)val, out TextJustification justification))
				{
					cell.Value = justification;
				}
			}
			else if (name == StringResolver.GetString(110117))
			{
				if (val is Color)
				{
					cell.Value = (Color)val;
				}
				else if (val is string)
				{
					cell.Value = ColorTranslator.FromHtml((string)val);
				}
			}
			else if (name == StringResolver.GetString(110168))
			{
				if (val is Color)
				{
					cell.Value = (Color)val;
				}
				else if (val is string)
				{
					cell.Value = ColorTranslator.FromHtml((string)val);
				}
			}
			else if (name == StringResolver.GetString(110477))
			{
				if (val is string)
				{
					cell.Value = (string)val;
				}
			}
			else if (name == StringResolver.GetString(110582))
			{
				if (val is float)
				{
					cell.Value = (float)val;
				}
				else if (val is string && float.TryParse((string)val, out float result4))
				{
					cell.Value = result4;
				}
			}
			else if (name == StringResolver.GetString(110539))
			{
				if (val is MessageIcon)
				{
					cell.Value = (MessageIcon)val;
				}
				else if (val is string && MessageIconClass.TryParse((string)val, out MessageIcon icon))
				{
					cell.Value = icon;
				}
			}
			else if (name == StringResolver.GetString(109114))
			{
				if (val is string)
				{
					cell.Value = (string)val;
				}
			}
			else if (name == StringResolver.GetString(109400))
			{
				if (val is IconSize)
				{
					cell.Value = (IconSize)val;
				}
				else if (val is string && IconSizeClass.TryParse((string)val, out IconSize size))
				{
					cell.Value = size;
				}
			}
			// A cell that belongs to a grid is invalidated so the new value is repainted. A
			// detached cell has no grid to repaint.
			if (cell.DataGridView != null)
			{
				cell.DataGridView.InvalidateCell(cell);
			}
		}



		/// <summary>
		/// Cell setter registered for the display-style and justification descriptors. On a parse
		/// failure the cell keeps its current value.
		/// </summary>
		private static void SetMessageDisplayStyleCells(DataGridViewCell cell, string value)
		{
			if (MessageDisplayStyleClass.TryParse(value, out MessageDisplayStyle result))
			{
				cell.Value = result;
			}
		}



		private static void SetTextJustificationCells(DataGridViewCell cell, string value)
		{
			if (TextJustificationExtensions.TryParse(value, out TextJustification result))
			{
				cell.Value = result;
			}
		}



		/// <summary>
		/// Display converter for icons. A MessageIcon is shown by its display value. Any other
		/// value, including null, gets a fixed resolved string.
		/// </summary>
		private static string MessageIconToDisplayString(object value)
		{
			if (value is MessageIcon message)
			{
				return message.GetDisplayValue();
			}
			return StringResolver.GetString(87889);
		}



		/// <summary>
		/// Cell setter for the icon descriptor. Text that MessageIconClass cannot parse leaves the
		/// cell as it was.
		/// </summary>
		private static void SetMessageIconCells(DataGridViewCell cell, string value)
		{
			if (MessageIconClass.TryParse(value, out MessageIcon result))
			{
				cell.Value = result;
				return;
			}
		}



		/// <summary>
		/// Display converter for icon sizes. Non-IconSize values, including null, get a fixed
		/// resolved string instead.
		/// </summary>
		private static string IconSizeToDisplayString(object value)
		{
			if (value is IconSize size)
			{
				return size.GetDisplayValue();
			}
			return StringResolver.GetString(86148);
		}



		/// <summary>
		/// Cell setter for the icon-size descriptor. On a failed parse the cell keeps its current
		/// value.
		/// </summary>
		private static void SetIconSizeCells(DataGridViewCell cell, string value)
		{
			if (IconSizeClass.TryParse(value, out IconSize result))
			{
				cell.Value = result;
				return;
			}
		}

		/// <summary>
		/// Reads HTML colour text such as "#FF0000" or a colour name. ColorTranslator.FromHtml throws on
		/// text it cannot parse, so such text gives false and the colour is left as it was.
		/// </summary>
		private static bool TryParseHtmlColor(string value, out Color color)
		{
			try
			{
				color = ColorTranslator.FromHtml(value);
				return true;
			}
			catch (Exception)
			{
				// The out parameter must be assigned on every path. Callers only read it when true
				// is returned, so Color.Empty here is never applied to a message.
				color = Color.Empty;
				return false;
			}
		}
	}
}
