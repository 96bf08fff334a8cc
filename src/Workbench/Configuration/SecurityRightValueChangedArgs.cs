using System;

namespace EVRALIX.Project.Events
{
    public class SecurityRightValueChangedArgs : EventArgs
    {
        public SecurityRightValueChangedArgs(bool notifyChanges) { NotifyChanges = notifyChanges; }
        public bool NotifyChanges { get; }
    }
}
