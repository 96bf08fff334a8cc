/*
 * Stores a GuidedSessionState value and offers a StateChanged event that is raised through the
 * protected virtual OnSessionStateChanged.
 */
using EVRALIX.Project.Diagnostics;
using System;

namespace EVRALIX.Workbench.Session
{
    /** 
     * controls the session state of guided session
     **/
    class GuidedSessionStateController
    {

        public event EventHandler StateChanged;
        protected virtual void OnSessionStateChanged(EventArgs e)
        {
            // The null check keeps raising the event from throwing when nobody has subscribed.
            if (StateChanged != null)
                StateChanged(this, e);
        }


        private GuidedSessionState _sessionState;
        public GuidedSessionState SessionState { get{ return _sessionState;} set
            {
                if (_sessionState == value)
                    return;
                _sessionState = value;
            } }
    }

}
