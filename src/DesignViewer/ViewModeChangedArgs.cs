using System;
using EVRALIX.Project.Design;

namespace EVRALIX.Project.Events
{
    /// <summary>Carries the view mode a session or layout has changed to.</summary>
    public class ViewModeChangedArgs : EventArgs
    {
        public ViewModeChangedArgs(DesignViewMode viewMode)
        {
            this.ViewMode = viewMode;
        }

        public DesignViewMode ViewMode { get; private set; }
    }
}
