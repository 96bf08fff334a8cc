/*
 * Fills a Telerik property grid with rows describing whatever object an InfoPanel currently shows.
 * FillInfoByType empties the store and then adds fixed rows for name, repair item, context or test
 * group, depending on the kind of the panel's InfoDesign and its display flags. It then adds one
 * InfoDescriptionProperty per configured description, taking attribute values from the panel's
 * selected item for fault groups and from the panel's design otherwise. The store is created once
 * in the constructor and shared by every fill and clear method.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Enumerations;

using EVRALIX.Controls.GridView;
using EVRALIX.Project.Maintenance;

namespace EVRALIX.Project.Info
{
    internal class InfoPanelPropertyGrid : RadPropertyGrid
    {
        /// <summary>
        /// Source of the design, object, names and attribute values for every fill; the
        /// InfoDescription overload of GetAttributeValue tolerates it being null.
        /// </summary>
        private InfoPanel infoPanel;
        /// <summary>
        /// Bound to the grid as its PropertyStore, so each Add shows up as a row and
        /// ClearProperties empties the grid.
        /// </summary>
        private RadPropertyStore store;

        public InfoPanelPropertyGrid(InfoPanel infoPanel)
        {
            store = new RadPropertyStore();

            // Looks for ToolStrip children and makes their items visible, except separators and
            // the items whose text is "more" or "less".
            foreach (Control control in Controls)
            {
                ToolStrip toolStrip = control as ToolStrip;

                if (toolStrip != null)
                {
                    foreach (ToolStripItem tsi in toolStrip.Items)
                    {
                        if (!(tsi is ToolStripSeparator) && tsi.Text != "more" && tsi.Text != "less")
                            tsi.Visible = true;
                    }
                }
            }

            DescriptionVisible = true;

            AutoSizeMode = RadPropertyGridAutoSizeMode.NameColumnFitContent;
            PropertyStore = store;

            HelpVisible = false;
            ToolBarVisibility = ElementVisibility.Collapsed;

            this.infoPanel = infoPanel;
        }

        protected override void OnLoad(Size desiredSize)
        {
            base.OnLoad(desiredSize);
        }

        internal void ClearProperties()
        {
            // Walks backwards so RemoveAt(i) never shifts an index still to be visited; with Count
            // 3 it removes 2, 1, then 0. Only InfoDescriptionProperty rows are detached once
            // removed.
            for (int i = (store.Count - 1); i >= 0; i--)
            {
                InfoDescriptionProperty descriptionProperty = store[i] as InfoDescriptionProperty;

                store.RemoveAt(i);

                if (descriptionProperty != null)
                    descriptionProperty.Detach();
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when the grid has no panel.
        /// </summary>
        internal object GetAttributeValue(InfoDescription description)
        {
            if (infoPanel != null)
                return infoPanel.GetAttrValue(description);

            return String.Empty;
        }

        internal void FillInfoByType(InfoDisplayType infoDisplayType)
        {
            object value = null;

            // Clearing first keeps repeated fills from piling up rows.
            ClearProperties();

            // Added before the null checks, so even without a design or object the grid shows this
            // single placeholder row.
            if (infoDisplayType == InfoDisplayType.None)
                AddProperty("INFO_NAME", "INFO_NAME", "INFO_DESCRIPTION", String.Empty, "INFO_VALUE", typeof(string));

            if (infoPanel.InfoDesign == null || infoPanel.InfoObject == null)
                return;

            // Any InfoType other than Object or TestGroup is cast to FaultGroupInfoDesign.
            if (infoPanel.InfoDesign.InfoType == InfoType.Object)
            {
                FillInfoObjectData((ObjectInfoDesign)infoPanel.InfoDesign);
            }
            else if (infoPanel.InfoDesign.InfoType == InfoType.TestGroup)
            {
                FillInfoTestData((TestInfoDesign)infoPanel.InfoDesign);
            }
            else
            {
                FillInfoFaultGroupData((FaultGroupInfoDesign)infoPanel.InfoDesign);
            }

            // The object description serves both as the row's help text and as its value.
            if (infoPanel.InfoDesign.DisplayDescription == true && infoPanel.InfoDesign.DescriptionLocation == DisplayLocation.Property)
                AddProperty("(Description)", InfoLabels.Label14, infoPanel.ObjectDescription, InfoLabels.Label05, infoPanel.ObjectDescription);

            // Null descriptions and descriptions without a Source get no row.
            foreach (InfoDescription description in infoPanel.InfoDesign.InfoList)
            {
                if (description != null)
                {
                    if (description.Source != null)
                    {
                        // Reset for each description, so a source that isn't an attribute yields
                        // null.
                        value = null;

                        if (description.Source.SourceType == SourceType.Attribute)
                        {
                            if (infoPanel.InfoObject is FaultGroup)
                            {
                                // With no selected item the value becomes an empty string, so the
                                // row is typed as string.
                                if (infoPanel.SelectedItem != null)
                                {
                                    value = infoPanel.SelectedItem.Attributes.GetValue(description.Source.Name);
                                }
                                else
                                {
                                    value = String.Empty;
                                }
                            }
                            else
                            {
                                value = GetAttributeValue(description.Source.Name, description.Context);
                            }
                        }

                        // The row type follows the value's runtime type; an int 42 gives an Int32
                        // row, and null falls back to string.
                        Type type = null;

                        if (value != null)
                        {
                            type = value.GetType();
                        }
                        else
                        {
                            type = typeof(string);
                        }

                        store.Add(new InfoDescriptionProperty(description, value, type, this));
                    }
                }
            }

            // Lays the grid out again once all rows are in the store.
            PerformLayout();
        }

        private void FillInfoFaultGroupData(FaultGroupInfoDesign faultGroupDesign)
        {
            if (faultGroupDesign.DisplayName == true && faultGroupDesign.NameLocation == DisplayLocation.Property)
            {
                AddProperty("(Name)", InfoLabels.Label01, InfoLabels.Label03, InfoLabels.Label05, infoPanel.ObjectName);
            }
        }

        private void FillInfoObjectData(ObjectInfoDesign objectDesign)
        {
            if (objectDesign.DisplayName == true)
            {
                if (objectDesign.NameLocation == DisplayLocation.Property)
                {
                    AddProperty("(Name)", InfoLabels.Label01, InfoLabels.Label03, InfoLabels.Label05, infoPanel.ObjectName);
                }
            }

            if (objectDesign.DisplayRepairItem == true)
            {
                if (objectDesign.RepairItemLocation == DisplayLocation.Property)
                {
                    AddProperty("(RepairItem)", InfoLabels.Label02, InfoLabels.Label04, InfoLabels.Label05, infoPanel.ObjectRepairItem);
                }
            }

            if (objectDesign.DisplayContext == true)
            {
                if (objectDesign.ContextLocation == DisplayLocation.Property)
                {
                    // The Context row also needs DisplayName and the RepairContext row also needs
                    // DisplayRepairItem, so turning either off removes its context row too.
                    if (objectDesign.DisplayName == true)
                    {
                        AddProperty("(Context)", InfoLabels.Label06, InfoLabels.Label08, InfoLabels.Label05, infoPanel.ObjectContext);
                    }

                    if (objectDesign.DisplayRepairItem == true)
                    {
                        AddProperty("(RepairContext)", InfoLabels.Label07, InfoLabels.Label09, InfoLabels.Label05, infoPanel.RepairObjectContext);
                    }
                }
            }
        }

        /// <summary>
        /// The displayName argument becomes the row's property name, and the value is always typed
        /// as string.
        /// </summary>
        private void AddProperty(string name, string displayName, string description, string category, string value)
        {
            store.Add(new PropertyStoreItem(typeof(string), displayName, value, description, category, true));
        }

        private void AddProperty(string name, string displayName, string description, string category, object value, Type type)
        {
            store.Add(new PropertyStoreItem(type, displayName, value, description, category, true));
        }

        /// <summary>
        /// Both rows are gated on the same DisplayName and NameLocation flags, so name and test
        /// group appear together or not at all.
        /// </summary>
        private void FillInfoTestData(TestInfoDesign testDesign)
        {
            if (testDesign.DisplayName == true)
            {
                if (testDesign.NameLocation == DisplayLocation.Property)
                {
                    AddProperty("(Name)", InfoLabels.Label10, InfoLabels.Label11, InfoLabels.Label05, infoPanel.ObjectName);
                }
            }

            if (testDesign.DisplayName == true)
            {
                if (testDesign.NameLocation == DisplayLocation.Property)
                {
                    AddProperty("(TestGroup)", InfoLabels.Label12, InfoLabels.Label13, InfoLabels.Label05, infoPanel.TestGroup);
                }
            }
        }

        /// <summary>
        /// Returns null when the panel has no Design; FillInfoByType then types the row as string.
        /// </summary>
        private object GetAttributeValue(string attributeName, ItemContext context)
        {
            if (infoPanel.Design != null)
            {
                if (infoPanel.Design != null)
                    return infoPanel.Design.GetAttributeValueInContext(attributeName, infoPanel.InfoObject, context);
            }

            return null;
        }

        /// <summary>
        /// Returning false without calling the base means the grid handles no dialog keys itself
        /// and does not pass them up to its parent.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            return false;
        }
    }
}
