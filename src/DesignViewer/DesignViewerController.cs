/*
 * Binds a loaded project design to a docking panel and coordinates the views opened on it. A
 * static factory takes or reads a ProjectData, then creates a workbench session, a diagnostic and
 * a document view for the design's top-level hierarchy. Session view events and changes in the
 * selected-object collection are re-raised to clients as this controller's own events. Open view
 * forms are tracked in Views: each is added when opened and removed when its form closes. Dispose
 * clears the design, disposes the session, detaches every client handler and disposes the
 * selection collection.
 */
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Events;
using EVRALIX.Project.Views;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Session;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Telerik.WinControls.UI.Docking;

namespace DesignViewer
{
    public partial class DesignViewerController : IDisposable
    {
        #region Events

        // The following events are fired to inform clients when coordination events occur

        public event EventHandler SelectedObjectsChanged;
        /// <summary>
        /// Raises SelectedObjectsChanged with this controller as sender, and only when at least one
        /// handler is attached.
        /// </summary>
        protected virtual void OnSelectedObjectsChanged(EventArgs e)
        {
            if (SelectedObjectsChanged != null)
            {
                SelectedObjectsChanged(this, e);
            }
        }

        public string Name
        {
            get
            {
                return Design.ToString();
            }
        }

        private ProjectData _design;
        public ProjectData Design
        {
            get
            {
                return _design;
            }

            // Every assignment replaces the diagnostic with a new WorkbenchDiagnostic bound to the
            // new value, so Diagnostic follows the latest Design. This includes the null assigned
            // in Dispose.
            private set
            {
                _design = value;

                _diagnostic = new WorkbenchDiagnostic();
                _diagnostic.Design = _design;
            }
        }

        private WorkbenchDiagnostic _diagnostic;
        public WorkbenchDiagnostic Diagnostic
        {
            get
            {
                return _diagnostic;
            }

            private set
            {
                _diagnostic = value;
            }
        }

        private WorkbenchSession _session;
        public WorkbenchSession Session
        {
            get
            {
                return _session;
            }

            // Detaches the coordination handlers from the previous session before attaching them
            // to the new one. This way handlers are never doubled, and a replaced session no
            // longer calls into this controller. Assigning null only detaches.
            private set
            {
                if (_session != null)
                {
                    // Unsubscribe coordination events
                    _session.DesignViewModeChanged -= Session_ViewModeChanged;
                    _session.DesignViewChangedEvent -= Session_DesignViewChanged;
                }

                _session = value;

                if (_session != null)
                {
                    // Subscribe to coordination events
                    _session.DesignViewModeChanged += Session_ViewModeChanged;
                    _session.DesignViewChangedEvent += Session_DesignViewChanged;
                }
            }
        }

        private SelectedObjectCollection2 _selectedObjects;
        public SelectedObjectCollection2 SelectedObjects
        {
            get
            {
                return _selectedObjects;
            }
        }

        /// <summary>
        /// Reports None when there is no selection collection; otherwise it takes the type from the
        /// collection.
        /// </summary>
        public SelectedObjectType ObjectDetailsType
        {
            get
            {
                if (_selectedObjects == null)
                    return SelectedObjectType.None;

                return _selectedObjects.ObjectDetailsType;
            }
        }

        /// <summary>
        /// Forwards a change in the selection collection to clients as SelectedObjectsChanged,
        /// passing the same event args.
        /// </summary>
        private void _selectedObjects_SelectedObjectsChanged(object sender, EventArgs e)
        {
            if (_selectedObjects.GridContextTypes.HasObjects)
            {
                var s = _selectedObjects.SelectedDetailsObject;
                
            }

            OnSelectedObjectsChanged(e);
        }

        public RadDock DockPanel { get; private set; }


        #endregion

        #region Constructors
        /// <summary>
        /// Private, so instances come only from GetController, which finishes the setup that this
        /// constructor leaves out.
        /// </summary>
        private DesignViewerController(RadDock dockPanel)
        {
            DockPanel = dockPanel;
            _selectedObjects = new SelectedObjectCollection2();
            _selectedObjects.ObjectsChanged += _selectedObjects_SelectedObjectsChanged;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clearing Session through its setter unsubscribes the coordination handlers after the
        /// session is disposed. Every client delegate is removed from SelectedObjectsChanged, so
        /// the controller no longer holds references to subscribers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Design = null;

                if (Session != null)
                {
                    Session.Dispose();
                    Session = null;
                }

                if (SelectedObjectsChanged != null)
                {
                    foreach (Delegate d in SelectedObjectsChanged.GetInvocationList())
                    {
                        SelectedObjectsChanged -= (EventHandler)d;
                    }
                }

                _selectedObjects.Dispose();
            }
        }

        
        
        /// <summary>
        /// Reads the project file and hands the result to the other overload, so a null design from
        /// the reader gives a null controller.
        /// </summary>
        public static DesignViewerController GetController(string filename,
                RadDock dockPanel)
        {
            ProjectData design = ProjectData.ReadProjectFile(filename);

            return GetController(design, dockPanel);
        }

        /// <summary>
        /// Assigning Session first attaches the coordination handlers, and assigning Design creates
        /// the diagnostic. The root view is opened before the session receives the design. A null
        /// design returns null without building anything.
        /// </summary>
        public static DesignViewerController GetController(ProjectData design,
                RadDock dockPanel)
        {
            if (design == null)
                return null;
            
            // Create a new instance.
            DesignViewerController controller = new DesignViewerController(dockPanel);

            // Create a new workbench session
            controller.Session = new WorkbenchSession(false);

            // Create diag objects
            controller.Design = design;

            // Create a VC for root...open it whether it's active or not (i.e. saved closed)
            HierData hierData = controller.Design.TopLevel;
            // Passes false for canClose for the root hierarchy, whereas views opened through
            // OpenAssembly pass true.
            controller.OpenViewControl(hierData,
                                          false);

            controller.Session.Design = design;

            TelerikComponentHelper.DisableOpenGL(dockPanel);

            return controller;
        }


        #endregion

        #region Coordination
        public event EventHandler DesignViewChanged;
        private void Session_DesignViewChanged(object sender, EventArgs e)
        {
            if (DesignViewChanged != null)
            {
                DesignViewChanged(sender, e);
            }
        }

        public event ViewModeChangedHandler ViewModeChanged;
        private void Session_ViewModeChanged(object sender, ViewModeChangedArgs e)
        {
            if(ViewModeChanged != null)
            {
                ViewModeChanged(sender, e);
            }
        }
        #endregion

        #region ViewControl Code

        /// <summary>
        /// Only OpenViewControl adds to this list, and only the FormClosed handler removes from it.
        /// </summary>
        public List<ViewControlDockForm> Views = new List<ViewControlDockForm>();

        private void OpenViewControl(HierData data, bool canClose)
        {
            // check for an existing view for this file
            bool found = false;
            // Iterates over a copy because form.Close raises FormClosed, whose handler removes the
            // form from Views. Changing the list while enumerating it directly would throw.
            foreach (ViewControlDockForm form in Views.ToArray())
            {
                ViewControl vc = form.ViewControl;
                // A form matches when its layout's View.View is the same hierarchy object passed
                // in as data.
                if (vc != null
                    && vc.ViewLayout != null
                    && vc.ViewLayout.View.View == data)
                {
                    found = true;
                    form.Close();
                }
            }

            // If any form matched, those forms have been closed and no new view is created for
            // this call.
            if (found)
                return;

            // create viewcontrol - Note:  No Model Variants.
            ViewControlDockForm viewControlForm = new ViewControlDockForm(this, data, canClose);
            // This subscription keeps Views in step with the forms the user closes.
            viewControlForm.FormClosed += new FormClosedEventHandler(viewControlForm_FormClosed);
            Views.Add(viewControlForm);

            DockPanel.AddDocument(viewControlForm, DockPosition.Right, DockType.Document);
        }

        /// <summary>
        /// Detaches itself and removes the closed form from Views.
        /// </summary>
        private void viewControlForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            (sender as ViewControlDockForm).FormClosed -= viewControlForm_FormClosed;
            Views.Remove(sender as ViewControlDockForm);
        }

        #endregion

        #region External Methods (Called by VSA/Strategy)

        /// <summary>
        /// Looks up the hierarchy by the item's ID and opens a closable view for it. IDs with no
        /// matching hierarchy are ignored.
        /// </summary>
        public void OpenAssembly(IItemObject itemObject)
        {
            HierData data = Design.GetHierDataByID(itemObject.ID);
            if (data != null)
            {
                OpenViewControl(data,
                                   true);
            }
        }

        /// <summary>
        /// This property is used to find the "active" view in order to create a new trend sheet within that view.
        /// If no view is active, the first open view is returned.
        /// </summary>
        public HierData ActiveView
        {
            // Checks in order: a form that has focus, then the dock panel's active document if it
            // is a ViewControlDockForm, then the first entry in Views, and otherwise null. For
            // example, with two open views where neither has focus and the second is the active
            // document, the second view's hierarchy is returned.
            get
            {
                foreach (ViewControlDockForm form in Views)
                {
                    if (form.Focused)
                    {
                        return form.ViewControl.ViewLayout.View.View as HierData;
                    }
                }

                if (DockPanel.ActiveDocument != null)
                {
                    if (DockPanel.ActiveDocument is ViewControlDockForm)
                    {
                        // The as cast gives null if the active view's object is not a HierData.
                        return ((ViewControlDockForm)DockPanel.ActiveDocument).ViewControl.ViewLayout.View.View as HierData;
                    }
                }

                //Otherwise, if we have at least one view...we'll return it.
                if (Views.Count > 0)
                {
                    return Views[0].ViewControl.ViewLayout.View.View as HierData;
                }

                return null;
            }
        }
        #endregion
    }
}
