/*
 * Supplies the Tickets panel's display name, location key and default dock in the document area.
 */
using System;
using EVRALIX.Project.Views;

namespace EVRALIX.Workbench.PanelDefaults
{
    public class TicketsDefaults : AbstractPanelDefaults
    {
        public override string Name
        {
            get
            {
                return "Tickets";
            }
        }

        public override String LocationKey
        {
            // Fixed key string, distinct from those of the other panel classes.
            get { return "4"; }
        }

        public override DockLocation DefaultLocationKey
        {
            get { return DockLocation.Document; }
        }
    }
}
