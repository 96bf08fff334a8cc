using System;
using EVRALIX.Project.Design;

namespace EVRALIX.Project.Events
{
    public class ViewModeChangedArgs : EventArgs
    {
        public ViewModeChangedArgs(DesignViewMode viewMode) { ViewMode = viewMode; }
        public DesignViewMode ViewMode { get; }
    }

    public class SecurityRightValueChangedArgs : EventArgs
    {
        public SecurityRightValueChangedArgs(bool notifyChanges) { NotifyChanges = notifyChanges; }
        public bool NotifyChanges { get; }
    }
}
