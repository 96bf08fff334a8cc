/*
 * Shows the data of the object selected in an InfoPanel as a grouped two-column list that cannot
 * be edited. FillInfoByType clears the list and returns early when the panel has no design or
 * object. Otherwise it adds fixed rows chosen by the design's InfoType, then an optional
 * description row, then one row per matching custom attribute. Every row goes through
 * AddListViewItem, which files it into a named group and stores its tooltip and InfoDescription in
 * the item Tag. The tooltip handler and the property-change handler later read that Tag to show
 * tooltips and refresh rows in place.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Telerik.WinControls;
using Telerik.WinControls.UI;

using EVRALIX.Common;
using EVRALIX.Events;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Types;
using EVRALIX.Project;


namespace EVRALIX.Project.Info
{
    internal class InfoTable : RadListView, ISupportInitialize
    {
        #region Private Fields/Constructors/Properties
        /// <summary>
        /// Per-row payload kept in Tag: the tooltip text shown on hover, plus the InfoDescription
        /// the row came from, which is null for fixed rows such as name or test group.
        /// </summary>
        private class TagClass
        {
            public string ToolTipText { get; set; }
            public InfoDescription InfoDescription { get; set; }

            public TagClass( string a, InfoDescription d )
            {
                ToolTipText = a;
                InfoDescription = d;
            }
        }

        /// <summary>
        /// Set once by the constructor; every fill, refresh and attribute lookup reads the design,
        /// object and display strings from this panel.
        /// </summary>
        private InfoPanel infoPanel; 

        /// <summary>
        /// Rows and ShowGroupHeaders only forward to the base list's Items and ShowGroups.
        /// </summary>
        internal ListViewDataItemCollection Rows => Items;
        internal bool ShowGroupHeaders { get => ShowGroups; set => ShowGroups = value; }
        internal bool ShowRepairItems { get; set; }
        #endregion 

        #region Internal Methods
        internal void FillInfoByType()
        {
            // Clearing first means that a call with no design or object leaves an empty list
            // rather than the previous object's rows.
            ClearRows();

            if (infoPanel.InfoDesign == null)
                return;

            if (infoPanel.InfoObject == null)
                return;

            // Each cast assumes the design's runtime type matches its InfoType; for example,
            // InfoType.Tests with a design that is not a TestInfoDesign throws
            // InvalidCastException. Other InfoType values add no fixed rows.
            switch (infoPanel.InfoDesign.InfoType)
            {
                case InfoType.Objects:
                    FillInfoObjectData((ObjectInfoDesign)infoPanel.InfoDesign);
                    break;
                case InfoType.Tests:
                    FillInfoTestData((TestInfoDesign)infoPanel.InfoDesign);
                    break;
                case InfoType.FaultGroups:
                    FillInfoFaultGroupData((FaultGroupInfoDesign)infoPanel.InfoDesign);
                    break;
            }

            // The description row is added after the type-specific rows, so for an object the
            // order is name, context, repair item, repair context, then description.
            if (infoPanel.InfoDesign.DisplayDescription && infoPanel.InfoDesign.DescriptionLocation == DisplayLocation.Top)
                AddListViewItem(InfoLabels.Label05, InfoLabels.Label14, infoPanel.ObjectDescription, null, InfoLabels.Label03);

            foreach (InfoDescription description in infoPanel.InfoDesign.InfoList)
            {
                // Only Custom sources add rows here. The object is resolved separately for each
                // description's Context, and FaultGroup or null results are skipped. Every
                // attribute whose template name equals the source name adds its own row.
                if (description.Source.SourceType == SourceType.Custom)
                {
                    IInfoObject infoItem = infoPanel.ResolveInfoObject(description.Context);
                    if (!(infoItem is FaultGroup) && infoItem != null)
                    {
                        foreach (Attr attr in infoItem.Attributes)
                        {
                            if (attr.Template.Name == description.Source.Name)
                            {
                                string value = attr.GetValueString();
                                AddListViewItem(description.Category, description.DisplayName, value, description, description.Description);
                            }
                        }
                    }
                }
                // Every description is subscribed, whether or not it produced a row, so later
                // property changes can find and update matching rows.
                description.PropertyChangedEvent += description_PropertyChanged;
            }
        }
        #endregion 

        #region Private Methods
        /// <summary>
        /// Rows are matched through their TagClass; rows added with a null description never match,
        /// so fixed rows and fault-group rows are not refreshed here.
        /// </summary>
        private void description_PropertyChanged(object sender, PropertyChangedArgs e)
        {
            InfoDescription description = sender as InfoDescription; 

            if (description == null)
                return;

            foreach (ListViewDataItem item in this.Items)
            {
                TagClass tag = item.Tag as TagClass;
                if (tag == null)
                    continue;

                if (tag.InfoDescription == null || tag.InfoDescription != description)
                    continue;

                // Category, Value and ToolTip changes all rewrite column 0 with the panel's
                // current value for the description. DisplayName rewrites column 1. Description
                // and any other property name leave the row unchanged.
                if (e.PropName == "Category")
                    item[0] = infoPanel.GetAttrValue(description);
                else if (e.PropName == "DisplayName")
                    item[1] = description.DisplayName;
                else if (e.PropName == "Description")
                    continue;
                else if (e.PropName == "Value")
                    item[0] = infoPanel.GetAttrValue(description);
                else if (e.PropName == "ToolTip")
                    item[0] = infoPanel.GetAttrValue(description);
            }
        }

        /// <summary>
        /// Groups are cleared together with the items, so AddListViewItem recreates them in the
        /// order their first rows arrive.
        /// </summary>
        internal void ClearRows()
        {
            this.Items.Clear();
            this.Groups.Clear();
        }

        /// <summary>
        /// Returns null when the panel has no Design; otherwise it asks the Design for the named
        /// attribute of the panel's InfoObject in the given context.
        /// </summary>
        private object GetAttributeValue(string attributeName, ItemContext context)
        {
            if (this.infoPanel.Design == null)
                return null;

            if (infoPanel.Design != null)
                return infoPanel.Design.GetAttributeValueInContext(attributeName, infoPanel.InfoObject, context);

            return null;
        }

        /// <summary>
        /// Adds one row for each non-null description that has a source. The row goes under the
        /// Label05 group, is labelled with the source name instead of DisplayName, and gets a null
        /// description. For a FaultGroup object the value comes from the panel's SelectedItem, or
        /// is empty when nothing is selected.
        /// </summary>
        private void FillInfoFaultGroupData(FaultGroupInfoDesign faultGroupDesign)
        {
            foreach (InfoDescription description in infoPanel.InfoDesign.InfoList)
            {
                if (description == null)
                    continue;

                if (description.Source == null)
                    continue; 

                InfoDescriptionSource source = description.Source;

                object value = null; 

                if (source.SourceType == SourceType.Attribute)
                {
                    if (infoPanel.InfoObject is FaultGroup)
                    {
                        if (infoPanel.SelectedItem != null)
                            value = infoPanel.SelectedItem.Attributes.GetValue(description.Source.Name);
                        else
                            value = string.Empty;
                    }
                    else
                        value = GetAttributeValue(description.Source.Name, description.Context);
                }

                AddListViewItem(InfoLabels.Label05, description.Source.Name, value.GetValueString(), null, InfoLabels.Label05); 
            }
        }

        private void FillInfoObjectData(ObjectInfoDesign objectDesign)
        {
            // This block is gated by the panel design's DisplayName flag, so the name-context row
            // depends on it as well as on DisplayContext.
            if (infoPanel.InfoDesign.DisplayName)
            {
                if (objectDesign.NameLocation == DisplayLocation.Top)
                {
                    AddListViewItem(InfoLabels.Label05, InfoLabels.Label01, infoPanel.ObjectName, null, InfoLabels.Label03);
                }
                if (objectDesign.DisplayContext && objectDesign.ContextLocation == DisplayLocation.Top)
                {
                    AddListViewItem(InfoLabels.Label05, InfoLabels.Label06, infoPanel.ObjectContext, null, InfoLabels.Label08);
                }
            }
            // The repair item block reuses the same DisplayContext and ContextLocation flags, so
            // one setting shows or hides both context rows.
            if (objectDesign.DisplayRepairItem)
            {
                if (objectDesign.RepairItemLocation == DisplayLocation.Top)
                {
                    AddListViewItem(InfoLabels.Label05, InfoLabels.Label02, infoPanel.ObjectRepairItem, null, InfoLabels.Label04);
                }
                if (objectDesign.DisplayContext && objectDesign.ContextLocation == DisplayLocation.Top)
                {
                    AddListViewItem(InfoLabels.Label05, InfoLabels.Label07, infoPanel.RepairObjectContext, null, InfoLabels.Label09);
                }
            }
        }

        /// <summary>
        /// Looks for a group by exact text with a linear scan and creates it on first use. An empty
        /// group name is replaced by Label05 beforehand, so such rows share the default group.
        /// </summary>
        private void AddListViewItem(string groupName, string displayName, string valueText, InfoDescription description, string toolTipText)
        {
            ListViewDataItem item = new ListViewDataItem();
            
            if (groupName.IsEmpty())
                    groupName = InfoLabels.Label05;

            ListViewDataItemGroup existingGroup = null;
            foreach (ListViewDataItemGroup group in this.Groups)
            {
                if (group.Text == groupName)
                {
                    existingGroup = group;
                    break;
                }
            }

            // Create the Group if it does not exist! 
            //-------------------------------------- 
            if (existingGroup == null)
            {
                existingGroup = new ListViewDataItemGroup(groupName);
                this.Groups.Add(existingGroup);
            }

            // Add to Group! 
            //-------------------------------------- 
            item.Group = existingGroup;

            // ----------  
            // Column [1] 
            // ----------
            item[1] = displayName;

            // ----------  
            // Column [0] 
            // ----------
            item[0] = valueText;

            // The Tag is the only link from a row back to its tooltip and description; the tooltip
            // and refresh handlers depend on it being a TagClass.
            item.Tag = new TagClass(toolTipText, description); 

            this.Items.Add(item);
        }

        /// <summary>
        /// Adds up to two rows in this order: the test name, if enabled and placed at Top, and then
        /// the test group, if enabled and placed at Top.
        /// </summary>
        private void FillInfoTestData(TestInfoDesign testDesign)
        {
            if (testDesign.DisplayName)
            {
                if (testDesign.NameLocation == DisplayLocation.Top)
                {
                    AddListViewItem(InfoLabels.Label05, InfoLabels.Label10, infoPanel.ObjectName, null, InfoLabels.Label11);
                }
            }
            if (testDesign.DisplayTestGroup && testDesign.TestGroupLocation == DisplayLocation.Top)
            {
                AddListViewItem(InfoLabels.Label05, InfoLabels.Label12, infoPanel.TestGroup, null, InfoLabels.Label13);
            }
        }

        #endregion
        #region Native Resizing

        /// <summary>
        /// The setter swaps in a new Font of the same family at the requested size inside a layout
        /// suspension. If Font is null, nothing changes. ResumeLayout(false) skips an immediate
        /// layout pass.
        /// </summary>
        [DefaultValue(8.25F)]
        [Description("The font size used for scaling the font and title bar text.")]
        public float FontSize
        {
            get { return this.Font.Size; }
            set
            {
                this.SuspendLayout();
                if (this.Font != null)
                {
                    Font = new Font(Font.FontFamily, value);
                }
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Follows the WinForms Reset&lt;Property&gt; designer convention and restores the same
        /// 8.25 declared by DefaultValue.
        /// </summary>
        private void ResetFontSize() => FontSize = 8.25f;
         #endregion
        #region Constructors

        /// <summary>
        /// Configures a details view with editing, removal and column reordering turned off.
        /// Sorting, custom grouping and item tooltips are turned on.
        /// </summary>
        public InfoTable(InfoPanel infoPanel)
        {
            this.infoPanel = infoPanel;

            #region InitDataGrid
            this.AllowArbitraryItemHeight = true;
            this.AllowEdit = false;
            this.EnableColumnSort = true;
            this.EnableCustomGrouping = true;
            this.AllowRemove = false;
            this.EnableSorting = true;
            this.AllowColumnReorder = false;
            this.ShowItemToolTips = true;

            this.ViewType = ListViewType.DetailsView;

            // Columns are added in index order: the first holds item[0], the value text, and the
            // second holds item[1], the label.
            ListViewDetailColumn column1 = new ListViewDetailColumn("Column 1");
            column1.BestFitMode = ListViewBestFitColumnMode.DataCells;
            column1.HeaderText = "Column 1";
            this.Columns.Add(column1);
            
            ListViewDetailColumn column2 = new ListViewDetailColumn("Column 2");
            column2.BestFitMode = ListViewBestFitColumnMode.DataCells;
            column2.HeaderText = "Column 2";
            this.Columns.Add(column2);

            this.Name = "infoTable";
            this.GroupItemSize = new Size(90, 26);
            // Tooltips are supplied on demand from each row's Tag rather than stored on the items.
            this.ToolTipTextNeeded += InfoTable_ToolTipTextNeeded;
            #endregion
        }
        #endregion 
        #region Events

        // ------------------------------------------------------------
        private void InfoTable_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
        {
            // Leaves the default tooltip when the sender is not a data item or its Tag is not a
            // TagClass; otherwise it shows the stored text, which may be null.
            ListViewDataItem item = sender as ListViewDataItem;
            if (item == null)
                return;

            if (item.Tag is TagClass)
            {
                TagClass tag = item.Tag as TagClass;
                if (tag != null)
                {
                    e.ToolTipText = tag.ToolTipText;
                }
            }
        }
        #endregion 
    }
}
