/*
 * Supplies the Isolation Sequence panel's display name, location key and default dock at the
 * bottom.
 */
using System;
using EVRALIX.Project.Views;

namespace EVRALIX.Workbench.PanelDefaults
{
    public class IsolationSequenceDefaults : AbstractPanelDefaults
    {
        public override string Name
        {
            get
            {
                return "Isolation Sequence";
            }
        }

        public override String LocationKey
        {
            // Fixed key string, distinct from those of the other panel classes.
            get { return "13"; }
        }

        public override DockLocation DefaultLocationKey
        {
            get { return DockLocation.Bottom; }
        }
    }
}
