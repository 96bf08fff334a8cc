using System;
using System.Windows.Forms;


using EVRALIX.Project.References;

namespace EVRALIX.Workbench
{
    /// <summary>
    /// Contains event arguments for a change to the current <see cref="WorkbenchView"/> object.
    /// </summary>
    public class WorkbenchViewChangedArgs : EventArgs
    {
        /// <summary>
        /// Gets the WorkbenchView object that the current <see cref="WorkbenchViewChangedArgs"/> object refers to.
        /// </summary>
        public WorkbenchView WorkbenchView
        {
            get
            {
                return workbenchView;
            }
        }
        /// <summary>
        /// Set only in the constructor and exposed read-only through the WorkbenchView property.
        /// </summary>
        WorkbenchView workbenchView;

        /// <summary>
        /// Creates a new <see cref="WorkbenchViewChangedArgs"/> object with the given WorkbenchView object as the view that
        /// is changed in this event.
        /// </summary>
        public WorkbenchViewChangedArgs(WorkbenchView v)
        {
            // The given view is stored as passed. A null view is accepted without a check.
            workbenchView = v;
        }
    }
}
