/*
 * Supplies the suspect list panel's display name "Suspects", its location key and default dock at
 * the bottom.
 */
using System;
using EVRALIX.Project.Views;

namespace EVRALIX.Workbench.PanelDefaults
{
    public class SuspectListDefaults : AbstractPanelDefaults
    {
        public override string Name
        {
            get
            {
                return "Suspects";
            }
        }

        public override String LocationKey
        {
            // Fixed key string, distinct from those of the other panel classes.
            get { return "14"; }
        }

        public override DockLocation DefaultLocationKey
        {
            get { return DockLocation.Bottom; }
        }
    }
}
