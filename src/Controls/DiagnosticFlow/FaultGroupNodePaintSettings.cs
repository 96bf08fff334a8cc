/*
 * Holds the options for painting fault group nodes, and the constructor gives each one a default:
 * the maintenance type hidden beside the size, no description, the display format "%Type%" and an
 * empty item collection.
 */
using System;

using Telerik.WinControls;

namespace EVRALIX.Controls.DiagnosticFlow
{
    public class FaultGroupNodePaintSettings
    {
        public Boolean DisplayMaintenanceTypeWithSize { get; set; }
        public FaultGroupDescriptionType FaultGroupDescriptionType { get; set; }
        public String RepairItemDisplayFormat { get; set; }
        public NodeLayoutItemCollection FaultGroupItems { get; set; }

        public FaultGroupNodePaintSettings()
        {
            this.DisplayMaintenanceTypeWithSize = false;
            this.FaultGroupDescriptionType = FaultGroupDescriptionType.None;
            this.RepairItemDisplayFormat = "%Type%";
            this.FaultGroupItems = new NodeLayoutItemCollection();
        }
    }
}
