/*
 * Builds the column choices, the column-picker trees, the row values and the edit handling for a
 * grid of failure modes. Two static catalogs of column descriptors feed the picker trees, built as
 * both WinForms and Telerik trees. Checking a leaf in those trees adds or removes its descriptor
 * in the inherited SelectedColumns list. ApplyGridSelection then reads SelectedColumns to turn
 * each selected failure mode into a row array, dropping failure modes that fail the filter text.
 * After an edit, FormatRow writes the new value into the FailureMode and FormatCell writes it into
 * the displayed cell.
 */
using System;

using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using EVRALIX.Collections;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Types;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;
using EVRALIX.Workbench;

using Node = System.Windows.Forms.TreeNode;

namespace EVRALIX.Controls.GridView.ViewSettings
{
	internal class FailureModeViewSettings : AbstractViewSettings
	{
		/// <summary>
		/// Built once by the static constructor and shared by every instance; the picker trees take
		/// their child leaves from these arrays.
		/// </summary>
		private static GridContextItem[] _failureModeDetails;
		private static GridContextItem[] _failureModeRelationships;

		#region Overrides of AbstractViewSettings
		public override GridContentsType ContentsType
		{ get { return GridContentsType.FailureMode; } }


        /// <summary>
        /// Returns the shared array itself, not a copy, so writing to one of its elements changes
        /// the catalog for every instance.
        /// </summary>
        public static GridContextItem[] FailureModeDetails
        { get { return _failureModeDetails; } }


        public static GridContextItem[] FailureModeRelationships
        { get { return _failureModeRelationships; } }


        #endregion

        /// <summary>
        /// Runs once, before the type is first used, so both catalogs exist before any tree is
        /// built.
        /// </summary>
        static FailureModeViewSettings()
		{
		    // A single colour value, passed as the colour argument to the five rate and severity
		    // items below.
		    Color failureModeRowStyle = Colors.LightGreen.ToColor();

            _failureModeRelationships = new[]
		        {
                    new GridContextItem(GridFields.Contexts, GridDataType.String, ContextItemType.FixedValue, true),
                    new GridContextItem(GridFields.Systems, GridDataType.String, ContextItemType.FixedValue, false),
                };
			_failureModeDetails = new[]
                {
                    new GridContextItem(GridFields.Name, GridDataType.String, ContextItemType.FixedValue, true),
					new GridContextItem(GridFields.HasItem, GridDataType.String, ContextItemType.FixedValue, true),
					new GridContextItem(GridFields.FailureModeKey, GridDataType.String, ContextItemType.FixedValue, false),
					new GridContextItem(GridFields.Assignment, GridDataType.Boolean, ContextItemType.FixedValue, false, Colors.FunctionsRowStyle.ToColor(), new object[]{true, false}, new[]{new ValueColor(Colors.FunctionsRowStyle.ToColor(), true), new ValueColor(Colors.Orange.ToColor(), false)}, typeof(bool)), 
					new GridContextItem(GridFields.Severity, GridDataType.Enumeration, ContextItemType.FixedValue, false, failureModeRowStyle),
					new GridContextItem(GridFields.FailureRate, GridDataType.Double, ContextItemType.FixedValue, false, failureModeRowStyle),
					new GridContextItem(GridFields.RelativeFailureProbability, GridDataType.Float, ContextItemType.FixedValue, false, failureModeRowStyle),
					new GridContextItem(GridFields.RawRateValue, GridDataType.Float, ContextItemType.FixedValue, false, failureModeRowStyle),
					new GridContextItem(GridFields.UnitReference, GridDataType.String, ContextItemType.FixedValue, false, failureModeRowStyle),
				};
        }

		public FailureModeViewSettings()
		{}

		/// <summary>
		/// Adds one hidden 100-pixel text column whose Tag describes the Name field, so code that
		/// reads column tags can find that field even though the column is not shown.
		/// </summary>
		public override void ApplyGridSettings(DataGridView dataGridView)
		{
			DataGridViewTextBoxColumn textBoxColumn = new DataGridViewTextBoxColumn();

			textBoxColumn.HeaderText = GridFields.Name;
			textBoxColumn.Visible = false;
			textBoxColumn.Tag = new GridContextItem(GridFields.Name, GridDataType.String, ContextItemType.FixedValue, false, Colors.LightGreen.ToColor());
			// Runs before the column is added, so it acts on the grid's columns as they were
			// before this column existed.
			this.DrawSortGlyphAndAddBorder(dataGridView);
			textBoxColumn.Width = 100;
			dataGridView.Columns.Add(textBoxColumn);
		}

		/// <summary>
		/// Adds a Name branch from the details catalog and a Relationships branch from the
		/// relationships catalog. A third branch appears only when there is an active design with
		/// at least one failure-mode attribute.
		/// </summary>
		public override void ApplyTreeSettings(TreeControl treeView, WorkbenchDiagnostic activeDiagnostic, SelectedObjectGridContextTypeCollection selectedGridContexts)
		{
			ProjectData da = (activeDiagnostic == null) ? null : activeDiagnostic.Design;

			Node details = new Node(GridFields.Name);
			this.ApplySelectedItemsToNode(details, _failureModeDetails);
			treeView.Nodes.Add(details);

			Node relationships = new Node(GridFields.Relationships);
			this.ApplySelectedItemsToNode(relationships, _failureModeRelationships);
			treeView.Nodes.Add(relationships);

			if (da == null)
				return;
			if (da.FailureModeAttributes.Count <= 0)
				return;

			// The node joins the tree before ApplyAttributesToNode fills it, so its children are
			// added to a node that is already in the tree.
			Node attributeTypes = new Node(GridFields.AdditionalData);
			treeView.Nodes.Add(attributeTypes);
			this.ApplyAttributesToNode(attributeTypes, da.FailureModeAttributes);
		}

		/// <summary>
		/// Telerik twin of the TreeControl overload above; the two should change together so both
		/// trees offer the same branches.
		/// </summary>
		public override void ApplyTreeSettings(Telerik.WinControls.UI.RadTreeView treeView, WorkbenchDiagnostic activeDiagnostic, SelectedObjectGridContextTypeCollection selectedGridContexts)
		{
			ProjectData da = (activeDiagnostic == null) ? null : activeDiagnostic.Design;

			Telerik.WinControls.UI.RadTreeNode details = new Telerik.WinControls.UI.RadTreeNode(GridFields.Name);
			this.ApplySelectedItemsToTreeNode(details, _failureModeDetails);
			treeView.Nodes.Add(details);

			Telerik.WinControls.UI.RadTreeNode relationships = new Telerik.WinControls.UI.RadTreeNode(GridFields.Relationships);
			this.ApplySelectedItemsToTreeNode(relationships, _failureModeRelationships);
			treeView.Nodes.Add(relationships);

			if (da == null)
				return;
			if (da.FailureModeAttributes.Count <= 0)
				return;

			Telerik.WinControls.UI.RadTreeNode attributeTypes = new Telerik.WinControls.UI.RadTreeNode(GridFields.AdditionalData);
			treeView.Nodes.Add(attributeTypes);
			this.ApplyAttributesToTreeNode(attributeTypes, da.FailureModeAttributes);
		}

		/// <summary>
		/// Dispatches on node text: a branch title refills that branch's children, and any other
		/// node is treated as a column leaf. Nodes are matched by their text, so a leaf whose text
		/// equals a branch title takes the branch path.
		/// </summary>
		public override void ApplyNodeSettings(Node node, WorkbenchDiagnostic activeDiagnostic)
		{
			ProjectData project = (activeDiagnostic == null) ? null : activeDiagnostic.Design;

			if (node == null)
				return;

			string nodeText = node.Text;
			if (nodeText == GridFields.Name)
			{
				this.AddRemoveChildren(node, FailureModeDetails);
				return;
			}
			if (nodeText == GridFields.Relationships)
			{
				this.AddRemoveChildren(node, FailureModeRelationships);
				return;
			}
			if (nodeText == GridFields.AdditionalData)
			{
				// These children come from project.Attributes kept by IsSecondaryFlag on their
				// Entity. They are not taken from FailureModeAttributes, which only decided
				// whether this branch was created.
				List<ValueTemplate> vt_list = new List<ValueTemplate>();
				foreach (ValueTemplate attrType in project.Attributes)
				{
					if (attrType.Entity.IsSecondaryFlag())
						vt_list.Add(attrType);
				}
				this.AddAttributeChildren(node, vt_list, project);
				return;
			}

			// Nodes without a GridContextItem tag, such as the branch titles above, change no
			// selection.
			GridContextItem columnTag = node.Tag as GridContextItem;
			if (columnTag == null)
				return;

			// Membership becomes the opposite of the node's current Checked value: a checked
			// leaf's column leaves SelectedColumns and an unchecked one joins it.
			if (node.Checked)
				this.SelectedColumns.Remove(columnTag);
			else
				this.SelectedColumns.Add(columnTag);
		}

		/// <summary>
		/// Telerik twin of the TreeNode overload above, with the same dispatch and the same
		/// inverted check rule.
		/// </summary>
		public override void ApplyNodeSettings(Telerik.WinControls.UI.RadTreeNode node, WorkbenchDiagnostic activeDiagnostic)
		{
			ProjectData project = (activeDiagnostic == null) ? null : activeDiagnostic.Design;

			if (node == null)
				return;

			string nodeText = node.Text;
			if (nodeText == GridFields.Name)
			{
				this.AddRemoveChildren(node, FailureModeDetails);
				return;
			}
			if (nodeText == GridFields.Relationships)
			{
				this.AddRemoveChildren(node, FailureModeRelationships);
				return;
			}
			if (nodeText == GridFields.AdditionalData)
			{
				List<ValueTemplate> vt_list = new List<ValueTemplate>();
				foreach (ValueTemplate attrType in project.Attributes)
				{
					if (attrType.Entity.IsSecondaryFlag())
						vt_list.Add(attrType);
				}
				this.AddAttributeChildren(node, vt_list, project);
				return;
			}

			GridContextItem columnTag = node.Tag as GridContextItem;
			if (columnTag == null)
				return;

			if (node.Checked)
				this.SelectedColumns.Remove(columnTag);
			else
				this.SelectedColumns.Add(columnTag);
		}

		/// <summary>
		/// Builds one object array and one flag array per visible failure mode, then hands both
		/// lists to PostFillAndSelect together with the tag and item that PreFill returned.
		/// </summary>
		public override void ApplyGridSelection(DataGridView dataGridView, SelectedObjectCollection2 soc, WorkbenchDiagnostic activeDiagnostic, string filterText)
		{
			int tag;
			GridContextItem selectedItem;
			PreFill(dataGridView, out tag, out selectedItem);

			SelectedFailureModeCollection selFMs = soc.FailureModes;
			int numObjs = selFMs.Count;

			// With no selected failure modes the method returns after PreFill, and
			// PostFillAndSelect is not called.
			if(numObjs <= 0)
				return;

			ProjectData design = activeDiagnostic == null ? null : activeDiagnostic.Design;
            int numGridContxts = SelectedColumns.Count;
			List<object[]> values = new List<object[]>(numObjs);
			List<bool[]> validation = new List<bool[]>(numObjs);

            for (int i = 0; i < numObjs; i++)
			{
				FailureMode currFM = selFMs[i];

                // selectedItem comes from PreFill and is the column the filter text is tested against; a
                // failure mode that fails the filter gets no row at all.
                if ( ! ShouldApplyValue(currFM, filterText, selectedItem, activeDiagnostic))
					continue;

                // Row layout: index 0 holds the FailureMode itself, index 1 holds its name, and
                // selected column c goes to index c + 2. Example: 3 selected columns give 5 values
                // and 3 flags, and column 0 is written to index 2 and flag 0.
                object[] gridColValues = new object[SelectedColumns.Count + 2];
				bool[] validityFlags = new bool[SelectedColumns.Count];

                // 0 - Tag/Hidden
                // 1 - Name
                gridColValues[0] = currFM;
				gridColValues[1] = currFM.Name;

                for (int c = 0; c < numGridContxts; c++)
				{
					// The field is chosen by the grid column's Name at index c + 1, while ItemType
					// comes from SelectedColumns[c], so the grid's column order must match
					// SelectedColumns shifted by one.
					string colName = dataGridView.Columns[c + 1].Name;
					GridContextItem currGridCol = this.SelectedColumns[c];
					Attr attr;
					switch (currGridCol.ItemType)
					{
					case ContextItemType.FixedValue:
						if (colName == null)
						{
							break;
						}

						switch (colName)
						{
						case GridFields.HasItem:
							// A failure mode with no parent item shows an empty string here
							// instead of null.
							gridColValues[c + 2] = currFM.ParentItemObject != null ? currFM.ParentItemObject.Name : String.Empty;
							validityFlags[c] = false;
							break;

						case GridFields.FailureModeKey:
							gridColValues[c + 2] = currFM.ParentItemObject != null ? currFM.ParentItemObject.GetContextPath() : String.Empty;
							validityFlags[c] = false;
							break;

						case GridFields.UnitReference:
							if (currFM.Distribution != null)
								gridColValues[c + 2] = currFM.Distribution.ToString();
							else
								gridColValues[c + 2] = String.Empty;
							validityFlags[c] = true;
							break;

						case GridFields.Assignment:
							gridColValues[c + 2] = currFM.FaultGroupMessage;
							validityFlags[c] = true;
							break;

						case GridFields.RelativeFailureProbability:
							gridColValues[c + 2] = currFM.RelativeFailProb;
							validityFlags[c] = false;
							break;

						case GridFields.Severity:
							gridColValues[c + 2] = currFM.Severity;
							validityFlags[c] = false;
							break;

						case GridFields.FailureRate:
							gridColValues[c + 2] = currFM.Rate;
							validityFlags[c] = false;
							break;

						case GridFields.RawRateValue:
							gridColValues[c + 2] = currFM.RawRate;
							validityFlags[c] = false;
							break;

						case GridFields.UnitDesignation:
							gridColValues[c + 2] = currFM.UnitDesignation;
							validityFlags[c] = false;
							break;

						case GridFields.Contexts:
							// Show list of Functions
							// The StringBuilder itself is stored as the cell value, not its
							// string; whatever displays or compares the cell sees that object.
							gridColValues[c + 2] = FunctionList(design, currFM);
							validityFlags[c] = true;
							break;

						case GridFields.Systems:
							// Show list of Systems
							StringBuilder sysList = new StringBuilder();
							foreach (ItemAspect sys in currFM.Aspects)
							{
								if (sysList.Length > 0)
									sysList.Append(", ");
								sysList.Append(sys.Name);
							}
							// Same ", " join that ShouldApplyValue builds for this column, kept in
							// the order of Aspects.
							gridColValues[c + 2] = sysList;
							validityFlags[c] = true;
							break;
						}
						break;

					case ContextItemType.Attribute:
						attr = currFM.Attributes.GetValueTemplate(colName);
						// A missing attribute leaves this cell null and its flag false.
						if (attr != null)
						{
							gridColValues[c + 2] = attr.Value.AttrValue;
							validityFlags[c] = false;
						}
						break;

					default:
						// Skips only this column; its value stays null and its flag stays false.
						continue;
					}
				}

				values.Add(gridColValues);
				validation.Add(validityFlags);
			}

			PostFillAndSelect(dataGridView, values, selectedItem, tag, validation);
		}

        /// <summary>
        /// Exclude Failure Modes which should not be displayed.
        /// </summary>
        /// <param name="objToOperateOn"></param>
        /// <param name="filterText"></param>
        /// <param name="gridCol"></param>
        /// <param name="activeDiagnostic"></param>
        /// <returns>True if the Failuremode isn't filtered out.</returns>
        public override bool ShouldApplyValue(object objToOperateOn, string filterText, GridContextItem gridCol, WorkbenchDiagnostic activeDiagnostic)
        {
            // An empty filter or a missing filter column lets every failure mode through.
            if (String.IsNullOrEmpty(filterText))
                return true;

            if (gridCol == null)
                return true;

            // Both sides are lowercased with the current culture, so matching ignores case.
            // Example: filter "PUMP" becomes "pump" and matches a name "Fuel Pump A".
            string normalizedFilter = filterText.ToLower();
            var fm = objToOperateOn as FailureMode;

            switch (gridCol.ItemType)
            {
                case ContextItemType.FixedValue:
                    string colName = gridCol.ColumnName;
                    if (colName == null)
                        return false;

                    switch (colName)
                    {
                        case GridFields.Name:
                            // Name uses Contains directly, unlike the other columns, so an empty
                            // name does not pass automatically and fails any non-empty filter.
                            return fm.Name.ToLower().Contains(normalizedFilter);

                        case GridFields.HasItem:
                            if (fm.ParentItemObject != null)
                                return MatchesFilter(fm.ParentItemObject.Name, normalizedFilter);
                            // A failure mode with no parent item is kept, because there is no text
                            // to test.
                            return true;

                        case GridFields.FailureModeKey:
                            if (fm.ParentItemObject != null)
                                return MatchesFilter(fm.ParentItemObject.GetContextPath(), normalizedFilter);
                            return true;

                        case GridFields.UnitReference:
                            if (fm.Distribution != null)
                                return MatchesFilter(fm.Distribution.ToString(), normalizedFilter);
                            return true;

                        case GridFields.Assignment:
                            return MatchesFilter(fm.FaultGroupMessage.ToString(), normalizedFilter);

                        case GridFields.RelativeFailureProbability:
                            return MatchesFilter(fm.RelativeFailProb.ToString(), normalizedFilter);

                        case GridFields.Severity:
                            // A null Severity is kept instead of being tested.
                            if (fm.Severity != null)
                                return MatchesFilter(fm.Severity.ToString(), normalizedFilter);
                            return true;

                        case GridFields.FailureRate:
                            return MatchesFilter(fm.Rate.ToString(), normalizedFilter);

                        case GridFields.RawRateValue:
                            return MatchesFilter(fm.RawRate.ToString(), normalizedFilter);

                        case GridFields.UnitDesignation:
                            return MatchesFilter(fm.UnitDesignation, normalizedFilter);

                        case GridFields.Contexts:
                            ProjectData design = activeDiagnostic == null ? null : activeDiagnostic.Design;
                            // Without an active design the function names cannot be resolved, so
                            // the row is kept.
                            if (design == null)
                                return true;
                            return MatchesFilter(FunctionList(design, fm).ToString(), normalizedFilter);

                        case GridFields.Systems:
                            // Concatenate all the System names and see if they match the filter text
                            StringBuilder list = new StringBuilder();
                            foreach (ItemAspect fn in fm.Aspects)
                            {
                                if (list.Length > 0)
                                    list.Append(", ");
                                list.Append(fn.Name);
                            }
                            return MatchesFilter(list.ToString(), normalizedFilter);
                    }
                    // A fixed-value column with no case here hides every row
                    // while a filter is set.
                    return false;

                case ContextItemType.Attribute:
                    // The attribute is looked up by the filter column's ColumnName; a failure mode
                    // that lacks it is kept.
                    Attr attr = fm.Attributes.GetValueTemplate(gridCol.ColumnName);
                    if (attr == null)
                        return true;
                    return MatchesFilter(attr.Value.AttrValue.ToString(), normalizedFilter);
            }

            // Any ItemType other than FixedValue or Attribute hides the row while a filter is set.
            return false;
        }

        /// <summary>
        /// Null or empty values always match, so a filter never removes a row only because the
        /// column is blank. Example: value "" with filter "x" returns true.
        /// </summary>
        private static bool MatchesFilter(string value, string normalizedFilter)
        {
            if (String.IsNullOrEmpty(value))
                return true;
            return value.ToLower().Contains(normalizedFilter);
        }

        /// <summary>The names of the failure mode's functions in the design, joined with ", ".</summary>
        private static StringBuilder FunctionList(ProjectData design, FailureMode currFM)
        {
            // Each id is resolved through design.Functions, and ids that resolve to null are
            // dropped. Example: ids resolving to "Pump" and "Alarm" give "Alarm, Pump". A repeated
            // id adds its name twice.
            StringBuilder list = new StringBuilder();
            var currFuncs = new List<Function>();

            foreach (int fnId in currFM.Function_IDs)
            {
                Function func = design.Functions.GetFunction(fnId);
                if (func != null)
                    currFuncs.Add(func);
            }

            // Names are sorted with the current culture so the comma list reads in
            // the user's alphabetical order; the Systems list keeps the
            // order of Aspects.
            currFuncs.Sort(delegate (Function f1, Function f2) { return String.Compare(f1.Name, f2.Name, StringComparison.CurrentCulture); });

            foreach (Function f in currFuncs)
            {
                if (list.Length > 0)
                    list.Append(", ");
                list.Append(f.Name);
            }
            return list;
        }


        /// <summary>
        /// Writes an edited value back into the FailureMode and marks the active design with
        /// UpdateRequired. Only Name, Assignment, the three rate fields and UnitDesignation are
        /// written; other fixed columns are ignored.
        /// </summary>
        public override void FormatRow(DataGridViewRow currRow, object itemObject, GridContextItem gridCol, object newContent, WorkbenchDiagnostic activeDiagnostic)
		{
			FailureMode fm = itemObject as FailureMode;
			if (fm == null)
				return;

		    ProjectData design = activeDiagnostic == null ? null : activeDiagnostic.Design;
            bool hasBoolValue;
			double hasDoubleValue;
            string contextColName;
			switch (gridCol.ItemType)
			{
				case ContextItemType.FixedValue:
					contextColName = gridCol.ColumnName;
                    if (contextColName == GridFields.Name)
					{
						// Name accepts only a string; any other type leaves the name and the
						// update flag untouched.
						if (! (newContent is string))
							break;
						fm.Name = (string)newContent;
						if (design != null)
							design.UpdateRequired = true;
					}
					else if (contextColName == GridFields.Assignment)
					{
                        if (newContent is bool)
						{
							fm.FaultGroupMessage = (bool)newContent;
							if (design != null)
								design.UpdateRequired = true;
							break;
						}

						// A string is the second route: if it does not parse as a bool, such as
						// "yes", nothing changes and UpdateRequired is not set.
						if (!(newContent is string))
							break;
						if (!bool.TryParse((string)newContent, out hasBoolValue))
							break;
						fm.FaultGroupMessage = hasBoolValue;
						if (design != null)
							design.UpdateRequired = true;
					}
					else if (contextColName == GridFields.RelativeFailureProbability)
					{
                        if (newContent is double)
						{
							fm.RelativeFailProb = (double)newContent;
							if (design != null)
								design.UpdateRequired = true;
							break;
						}

						// Only a boxed double or a string parsed with the current culture is
						// accepted. Any other boxed type, including float, leaves the value
						// unchanged.
						if (!(newContent is string))
							break;
						if (!double.TryParse((string)newContent, out hasDoubleValue))
							break;
						fm.RelativeFailProb = hasDoubleValue;
						if (design != null)
							design.UpdateRequired = true;
					}
					else if (contextColName == GridFields.FailureRate)
					{
                        if (newContent is double)
						{
							fm.Rate = (double)newContent;
							if (design != null)
								design.UpdateRequired = true;
							break;
						}

						if (!(newContent is string))
							break;
						if (!double.TryParse((string)newContent, out hasDoubleValue))
							break;
						fm.Rate = hasDoubleValue;
						if (design != null)
							design.UpdateRequired = true;
					}
					else if (contextColName == GridFields.RawRateValue)
					{
                        if (newContent is double)
						{
							fm.RawRate = (double)newContent;
							if (design != null)
								design.UpdateRequired = true;
							break;
						}

						if (!(newContent is string))
							break;
						if (!double.TryParse((string)newContent, out hasDoubleValue))
							break;
						fm.RawRate = hasDoubleValue;
						if (design != null)
							design.UpdateRequired = true;
					}
					else if (contextColName == GridFields.UnitDesignation)
					{
                        // UnitDesignation accepts only a string; it is not shown in the details
                        // catalog but can still be edited here.
                        if (!(newContent is string))
							break;
						fm.UnitDesignation = (string)newContent;
						if (design != null)
							design.UpdateRequired = true;
					}
					break;

				case ContextItemType.Attribute:
					// Attribute edits go to UpdateAttribute with the design, which decides on
					// conversion and the update flag.
					this.UpdateAttribute(gridCol, fm.Attributes, newContent, design);
					break;
			}
		}

        /// <summary>
        /// Writes the same conversions as FormatRow into the cell's Value instead of the model, so
        /// a value that FormatRow rejects is also left off the cell.
        /// </summary>
        public override void FormatCell(DataGridViewCell currCell, object itemObject, GridContextItem gridCol, object newContent, WorkbenchDiagnostic activeDiagnostic)
		{
			FailureMode fm = itemObject as FailureMode;
			if (fm == null)
				return;

		    ProjectData design = activeDiagnostic == null ? null : activeDiagnostic.Design;
            Attr attr;
			bool hasBoolValue;
			double hasDoubleValue;
            string contextColName;
			switch (gridCol.ItemType)
			{
				case ContextItemType.FixedValue:
					contextColName = gridCol.ColumnName;
                    if (contextColName == GridFields.Name)
					{
						if (!(newContent is string))
							break;
						currCell.Value = (string)newContent;
					}
					else if (contextColName == GridFields.Assignment)
					{
						if (newContent is bool)
						{
							currCell.Value = (bool)newContent;
							break;
						}

						if (!(newContent is string))
							break;
						if (!bool.TryParse((string)newContent, out hasBoolValue))
							break;
						currCell.Value = hasBoolValue;
					}
					else if (contextColName == GridFields.RelativeFailureProbability)
					{
						if (newContent is double)
						{
							currCell.Value = (double)newContent;
							break;
						}

						if (!(newContent is string))
							break;
						if (!double.TryParse((string)newContent, out hasDoubleValue))
							break;
						currCell.Value = hasDoubleValue;
					}
					else if (contextColName == GridFields.FailureRate)
					{
						if (newContent is double)
						{
							currCell.Value = (double)newContent;
							break;
						}

						if (!(newContent is string))
							break;
						if (!double.TryParse((string)newContent, out hasDoubleValue))
							break;
						currCell.Value = hasDoubleValue;
					}
					else if (contextColName == GridFields.RawRateValue)
					{
						if (newContent is double)
						{
							currCell.Value = (double)newContent;
							break;
						}

						if (!(newContent is string))
							break;
						if (!double.TryParse((string)newContent, out hasDoubleValue))
							break;
						currCell.Value = hasDoubleValue;
					}
					else if (contextColName == GridFields.UnitDesignation)
					{
						if (!(newContent is string))
							break;
						currCell.Value = (string)newContent;
					}
					break;

				case ContextItemType.Attribute:
					// Here the model is updated first and its stored value is then read back, so
					// the cell shows what the attribute actually kept rather than the raw input.
					this.UpdateAttribute(gridCol, fm.Attributes, newContent, design);

					attr = fm.Attributes.GetValueTemplate(gridCol.ColumnName);
					if (attr == null)
						break;
					currCell.Value = attr.Value.AttrValue;
					break;
			}

			// Repaints only a cell that is attached to a grid; a detached cell just keeps its new
			// Value.
			if (currCell.DataGridView != null)
				currCell.DataGridView.InvalidateCell(currCell);
		}
	}
}
