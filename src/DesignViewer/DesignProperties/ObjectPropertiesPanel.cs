/*
 * Shows the properties of the selected design item by hosting one of four child panels at a time,
 * chosen by the runtime type of the selected object. Setting Controller detaches every panel,
 * moves the ObjectSelectedEvent subscription from the old design to the new one, then reloads data
 * so the controller's ActiveView is shown. Each later selection flows through PropertiesObject,
 * which clears Controls, adds the matching panel, resets the others and copies a title to a
 * docking HostWindow parent. Dispose clears Controller, which unsubscribes from the design's
 * event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EVRALIX.Common;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Events;
using EVRALIX.Project.Tests;

namespace DesignViewer.DesignProperties
{
    public partial class ObjectPropertiesPanel : UserControl
    {
        #region Private Members
        private DesignViewerController controller = null;
        private object propertiesObject = null;
        #endregion

        #region Constructor

        public ObjectPropertiesPanel(DesignViewerController controller)
        {
            InitializeComponent();

            // InitializeComponent gives the panels fixed sizes and positions. Docking all of them
            // to Fill makes whichever single panel PropertiesObject adds cover the whole control.
            designPropertiesPanel1.Dock = DockStyle.Fill;
            ioFlagPanel1.Dock = DockStyle.Fill;
            objectPanel1.Dock = DockStyle.Fill;
            netPanel1.Dock = DockStyle.Fill;

            objectPanel1.FontSize = 11F;

            // Assigns through the property rather than the field, so the event subscription and
            // InitializeDesignData run here too.
            Controller = controller;

            BackColor = DefaultColors.ControlBackground;

            // ProjectTests only forwards to designPropertiesPanel1, which must already exist, so
            // this follows InitializeComponent.
            if (this.controller?.Design != null)
                ProjectTests = this.controller.Design.Tests;
        }
        #endregion Constructor


        #region Protected Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Data is loaded again once the control is loaded. If ActiveView has not changed, the
            // PropertiesObject setter returns early and the visible panel is not swapped.
            InitializeDesignData();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Cleans up the UserControl after a Dispose.
        /// </summary>
        /// <param name="disposing">Current Disposing State</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Going through the setter resets all child panels and unsubscribes
                // design_ObjectSelected, so the design no longer calls into this disposed control.
                if (controller != null)
                    Controller = null;
                // Null follows the HierData branch, leaving designPropertiesPanel1 in Controls
                // with no design.
                PropertiesObject = null;

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


        #region Data Init

        /// <summary>
        /// Loads up and syncs UI Controls with the latest ProjectData
        /// </summary>
        private void InitializeDesignData()
        {
            if (controller?.Design != null)
            {
                // Child panels get the controller with no object first. PropertiesObject then
                // chooses which panel gets content and is shown.
                objectPanel1?.SetItemObject(Controller, null);
                if (ioFlagPanel1 != null) ioFlagPanel1.Controller = controller;
                if (netPanel1 != null) netPanel1.Controller = controller;
                designPropertiesPanel1?.SetDesign(controller, null);

                PropertiesObject = Controller.ActiveView;

                // ioFlagPanel1 gets the design even while another panel is shown.
                ioFlagPanel1.Design = controller.Design;
            }
            else
            {
                ioFlagPanel1.Design = null;
            }
        }


        #endregion


        #region Events

        private void design_ObjectSelected(object sender, ObjectSelectedArgs e)
        {
            // Runs for each selection raised by the design that is subscribed in the Controller
            // setter.
            PropertiesObject = e.SelectedObject;
        }
        #endregion


        #region Public Properties
        public DesignViewerController Controller
        {
            set
            {
                // Every child panel is cleared before the swap, so none keeps state from the
                // previous controller.
                if (objectPanel1 != null)
                    objectPanel1.SetItemObject(null, null);
                if (ioFlagPanel1 != null)
                    ioFlagPanel1.Controller = null;
                if (netPanel1 != null)
                    netPanel1.Controller = null;
                if (designPropertiesPanel1 != null)
                    designPropertiesPanel1.SetDesign(null, null);

                // The handler must be removed from the old design before the field changes.
                // Otherwise selections in both designs would drive this panel.
                if (controller != null && controller.Design != null)
                    controller.Design.ObjectSelectedEvent -= design_ObjectSelected;

                controller = value;

                if (controller != null && controller.Design != null)
                    controller.Design.ObjectSelectedEvent += design_ObjectSelected;

                InitializeDesignData();
            }
            get { return controller; }
        }

        public List<Test> ProjectTests
        {
            set
            {
                designPropertiesPanel1.ProjectTests = value;
            }
            get
            {
                return designPropertiesPanel1.ProjectTests;
            }
        }

        /// <summary>
        /// String Object Name / Object to show the props window for
        /// </summary>
        public object PropertiesObject
        {
            get { return propertiesObject; }
            set 
            {
                // This is reference equality, so reselecting the same object does nothing, and the
                // title is not refreshed either.
                if (propertiesObject == value)
                    return;

                // Removes all four panels, and one is added back for each recognized type. Any
                // other type leaves the control empty with an empty title.
                Controls.Clear();

                string hostWindowTitle = string.Empty;

                propertiesObject = value;

                // Both null and HierData show designPropertiesPanel1. A HierData named "Top" gives
                // the title "Properties - Top", while null gives "Design".
                if (propertiesObject == null || propertiesObject is HierData)
                {
                    ioFlagPanel1.IoObject = null;
                    objectPanel1.SetItemObject(controller, null);
                    designPropertiesPanel1.SetDesign(Controller, propertiesObject as HierData);
                    netPanel1.Net = null;

                    Controls.Add(designPropertiesPanel1);

                    var selectedItem = propertiesObject as HierData;
                    hostWindowTitle = (selectedItem != null) ? $"Properties - {selectedItem.Name}" : "Design";
                }
                else if (propertiesObject is IoObject)
                {
                    ioFlagPanel1.IoObject = (IoObject)propertiesObject;
                    Controls.Add(ioFlagPanel1);
                    objectPanel1.SetItemObject(controller, null);
                    hostWindowTitle = $"I/O Flag - {((IoObject)propertiesObject).Name}";
                    netPanel1.Net = null;
                    designPropertiesPanel1.SetDesign(Controller, null);
                }
                else if (propertiesObject is FunctionalObject)
                {
                    ioFlagPanel1.IoObject = null;
                    Controls.Add(objectPanel1);
                    netPanel1.Net = null;
                    hostWindowTitle = $"Design Object  - {((FunctionalObject)propertiesObject).Name}";
                    designPropertiesPanel1.SetDesign(Controller, null);
                    objectPanel1.SetItemObject(controller, (FunctionalObject)propertiesObject);
                }
                else if (propertiesObject is Net)
                {
                    ioFlagPanel1.IoObject = null;
                    Controls.Add(netPanel1);
                    netPanel1.Net = (Net)propertiesObject;
                    hostWindowTitle = $"Net - {((Net)propertiesObject).Name}";
                    designPropertiesPanel1.SetDesign(Controller, null);
                    objectPanel1.SetItemObject(controller, null);
                }

                // The title is pushed only when the parent is a docking HostWindow. Its Workspace
                // and FloatWindow are updated only when present.
                if (Parent is Telerik.WinControls.UI.Docking.HostWindow hw)
                {
                    hw.Text = hostWindowTitle;

                    if (hw.Workspace != null)
                    {
                        hw.Workspace.Title = hostWindowTitle;
                        hw.Refresh();
                    }

                    if (hw.FloatWindow != null)
                    {
                        hw.FloatWindow.Text = hostWindowTitle;
                        hw.FloatWindow.Refresh();
                    }
                }
            }
        }
        #endregion


    }
}
