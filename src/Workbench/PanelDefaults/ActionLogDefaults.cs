/*
 * Supplies the Action Log panel's display name, location key and default dock in the document
 * area.
 */
using System;
using EVRALIX.Project.Views;

namespace EVRALIX.Workbench.PanelDefaults
{
    public class ActionLogDefaults : AbstractPanelDefaults
    {
        public override string Name
        {
            get
            {
                return "Action Log";
            }
        }

        public override String LocationKey
        {
            // A fixed key string; no two panel classes here share one.
            get { return "10"; }
        }

        public override DockLocation DefaultLocationKey
        {
            get { return DockLocation.Document; }
        }
    }
}
