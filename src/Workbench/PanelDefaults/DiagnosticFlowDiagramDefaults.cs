/*
 * Supplies the Diagnostic Flow Diagram panel's display name, location key and default dock at the
 * bottom.
 */
using System;
using EVRALIX.Project.Views;

namespace EVRALIX.Workbench.PanelDefaults
{
    public class DiagnosticFlowDiagramDefaults : AbstractPanelDefaults
    {
        public override string Name
        {
            get
            {
                return "Diagnostic Flow Diagram";
            }
        }

        public override String LocationKey
        {
            // Fixed key string, distinct from those of the other panel classes.
            get { return "30"; }
        }

        public override DockLocation DefaultLocationKey
        {
            get { return DockLocation.Bottom; }
        }
    }
}
