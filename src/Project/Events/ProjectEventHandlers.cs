/*
 * Declares delegate types for project events such as selection, view, design-mode, session and
 * status changes. Most take an object sender and a dedicated args type. AppearanceChangedHandler
 * and DesignViewChangedHandler carry plain EventArgs.
 */
using System;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Events
{
    public delegate void AppearanceChangedHandler(object sender, EventArgs e);
    public delegate void BringToFrontRequestedHandler(object sender, BringToFrontRequestedArgs e);
    internal delegate void CurrentProcedureChangedHandler(object sender, CurrentProcedureChangedArgs e);
    public delegate void CurrentStepChangedHandler(object sender, CurrentStepChangedArgs e);
    public delegate void DesignViewChangedHandler(object sender, EventArgs e);
    public delegate void DiagnosticModeChangedHandler(object sender, DiagnosticModeChangedArgs e);
    internal delegate void ItemClassificationHandler(object sender, ItemClassificationHandlerArgs e);
    internal delegate void ItemIDHandler(object sender, ItemIDHandlerArgs e);
    /// <summary>
    /// The sender is typed ItemStatuses rather than object, so only an ItemStatuses instance can
    /// raise events through this delegate.
    /// </summary>
    public delegate void ItemStatusCalculatedHandler(ItemStatuses sender, EventArgs e);
    public delegate void ObjectSelectedHandler(object sender, ObjectSelectedArgs e);
    public delegate void OpenDesignViewHandler(object sender, OpenDesignViewArgs e);
    public delegate void OpenInfoDesignHandler(object sender, OpenInfoDesignArgs e);
    public delegate void OpenPropertiesHandler(object sender, OpenPropertiesArgs e);
    public delegate void ProjectNameChangedHandler(object sender, ProjectNameChangedArgs e);
    internal delegate void ProjectViewRequestedHandler(object sender, ProjectViewRequestedArgs e);
    public delegate void SecurityRightValueChangedHandler(object sender, SecurityRightValueChangedArgs e);
    public delegate void SelectedProjectItemChangedHandler(object sender, SelectedProjectItemChangedArgs e);
    internal delegate void SessionStateChangedHandler(object sender, SessionStateChangedArgs e);
    public delegate void ViewModeChangedHandler(object sender, ViewModeChangedArgs e);
}
