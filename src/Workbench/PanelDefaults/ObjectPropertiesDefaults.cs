/*
 * Supplies the Object Properties panel's display name, location key and default dock on the left.
 */
using System;
using EVRALIX.Project.Views;

namespace EVRALIX.Workbench.PanelDefaults
{
    public class ObjectPropertiesDefaults : AbstractPanelDefaults
    {
        public override string Name
        {
            get
            {
                return "Object Properties";
            }
        }

        public override String LocationKey
        {
            // Fixed key string, distinct from those of the other panel classes.
            get { return "7"; }
        }

        public override DockLocation DefaultLocationKey
        {
            get { return DockLocation.Left; }
        }
    }
}
