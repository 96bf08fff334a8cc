/*
 * Carries two WorkbenchSession references, the old one and the new one, as event arguments.
 */
using System;

namespace EVRALIX.Workbench.Session
{
    class SessionChangedArgs : EventArgs
    {
        public WorkbenchSession OldSession { get; private set; }
        public WorkbenchSession NewSession { get; private set; }

        public SessionChangedArgs(WorkbenchSession oldSession, WorkbenchSession newSession)
        {
            OldSession = oldSession;
            NewSession = newSession;
        }
    }
}
