/*
 * Shows one redline item in a panel of labels and text boxes built by InitializeComponent. The
 * Item property holds the item and Design holds project data beside it. BindValues reads the item:
 * when it is null it clears the source list, the text boxes and the child label; otherwise it
 * writes a localized object caption and picks a value-type caption from the item's value type and,
 * in some cases, its entity type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Reports;
using EVRALIX.Workbench;
using L = EVRALIX.Workbench.Localization.WorkbenchResourceManager;

namespace EVRALIX.Redlining
{
    internal partial class RedlinePopupControl : UserControl
    {
        #region Events
        #endregion

        #region Members
        /// <summary>
        /// True while BindValues is writing control values; set at the start of each binding pass
        /// and cleared after the non-null branch finishes.
        /// </summary>
        private bool _settingValues;
        private RedlineItem _item;
        #endregion

        #region Properties
        public EVRALIX.Project.ProjectData Design { get; set; }

        /// <summary>
        /// Get and set only read and write the backing field, so assigning a new item changes no
        /// control until BindValues runs.
        /// </summary>
        public RedlineItem Item
        {
            get { return _item; }
            set { _item = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fills the controls from the current item, using localized strings from the workbench
        /// resource manager for every caption.
        /// </summary>
        private void BindValues()
        {
            this._settingValues = true;
            if (_item == null)
            {
                // Detaching the data source empties the source list, so no stale choices stay
                // visible after the item is cleared.
                this.ComboBox_Source.DataSource = null;
                this.Label_Object.Text = string.Empty;
                this.TextBox_Comment.Text = string.Empty;
                this.TextBox_Child.Text = string.Empty;
                this.TextBox_Object.Text = string.Empty;
                // The child label is disabled as well as blanked, so it also looks inactive.
                this.Label_Child.Enabled = false;
                this.Label_Child.Text = string.Empty;
                this.TextBox_OldValue.Text = string.Empty;
                this.TextBox_NewValue.Text = string.Empty;

            }
            else
            {
                var entityType = _item.EntityType;
                var valueType = _item.ValueType;
                // The entity type's display name fills the placeholder of the localized object
                // caption, for example a Port item gets the port display name inside that caption.
                this.Label_Object.Text = string.Format(L.Localize("EntityObjectLabel"), RedlineEntityTypeClass.ToDisplayName(_item.EntityType));
                switch (valueType)
                {
                    // With no value change, only FailureMode, Test, TestGroup, Port and
                    // AttributeValue set the value-type caption; every other listed entity type
                    // breaks out and keeps whatever text the label already had.
                    case RedlineValueType.None:
                        switch (entityType)
                        {
                            case RedlineEntityType.Unknown: break;
                            case RedlineEntityType.Design: break;
                            case RedlineEntityType.Item: break;
                            case RedlineEntityType.ItemObject: break;
                            case RedlineEntityType.IoObject: break;
                            case RedlineEntityType.Annotation: break;
                            case RedlineEntityType.Function: break;
                            case RedlineEntityType.FailureMode:
                                this.Label_ValueType.Text = L.Localize("FailuremodeRedlinesLabel");
                                break;
                            case RedlineEntityType.Test:
                                this.Label_ValueType.Text = L.Localize("TestRedlinesLabel");
                                break;
                            case RedlineEntityType.State: break;
                            case RedlineEntityType.TestGroup:
                                this.Label_ValueType.Text = L.Localize("TestGroupRedlinesLabel");
                                break;
                            case RedlineEntityType.FaultTemplate: break;
                            case RedlineEntityType.Net: break;
                            case RedlineEntityType.Port:
                                this.Label_ValueType.Text = L.Localize("PortRedlinesLabel");
                                break;
                            case RedlineEntityType.Symbol: break;
                            case RedlineEntityType.AttributeValue:
                                // Within this case entityType is always AttributeValue, so that
                                // enum value is what the format placeholder receives.
                                this.Label_ValueType.Text = string.Format(L.Localize("AttributeRedlineLabel"), entityType);
                                break;
                            case RedlineEntityType.AttributeDefinition: break;
                            default:
                                // Reached only for entity values that none of the listed cases
                                // name.
                                this.Label_ValueType.Text = L.Localize("RedlineLabel");
                                break;
                        }

                        break;
                    case RedlineValueType.Added:
                        this.Label_ValueType.Text = L.Localize("RedlinesAddedLabel");
                        break;
                    case RedlineValueType.Deleted:
                        this.Label_ValueType.Text = L.Localize("RedlinesDeletedLabel");
                        break;
                    case RedlineValueType.Undeleted:
                        this.Label_ValueType.Text = L.Localize("RedlineUndeleteLabel");
                        break;
                    case RedlineValueType.Modified:
                        this.Label_ValueType.Text = L.Localize("ModifiedLabel");
                        break;
                    default:
                        // The fault template caption needs both the entity type and the value type
                        // to be FaultTemplate; a FaultTemplate value on, say, a Test entity fails
                        // every check below and ends with the generic redline caption.
                        if (entityType == RedlineEntityType.FaultTemplate && valueType == RedlineValueType.FaultTemplate)
                        {
                            this.Label_ValueType.Text = L.Localize("FaultTemplateRedlinesLabel");
                        }
                        else if (valueType == RedlineValueType.StateAddition)
                        {
                            // The three state captions format the entity type into their
                            // placeholder, so the same text serves any entity whose state changed.
                            this.Label_ValueType.Text = string.Format(L.Localize("ValueAddedToStateLabel"), entityType);
                        }
                        else if (valueType == RedlineValueType.StateRemoval)
                        {
                            this.Label_ValueType.Text = string.Format(L.Localize("ValueRemovedFromStateLabel"), entityType);
                        }
                        else if (valueType == RedlineValueType.StateModification)
                        {
                            this.Label_ValueType.Text = string.Format(L.Localize("ValueModifiedInStateLabel"), entityType);
                        }
                        else if (valueType == RedlineValueType.FailureModeInAttribute)
                        {
                            this.Label_ValueType.Text = L.Localize("FailuremodeAddedToAattributeLabel");
                        }
                        else
                        {
                            this.Label_ValueType.Text = L.Localize("RedlineLabel");
                        }
                        break;
                }

                this._settingValues = false;
            }
        }

        /// <summary>
        /// The designer-built controls must exist before the fields are set, and the control starts
        /// with no item and no binding in progress.
        /// </summary>
        public RedlinePopupControl()
        {
            this.InitializeComponent();
            _settingValues = false;
            _item = null;
        }
        #endregion
    }
}
