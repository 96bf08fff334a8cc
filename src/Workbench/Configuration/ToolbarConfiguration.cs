/*
 * Holds six toolbar button switches as plain auto-properties with no change notification; every
 * switch starts false.
 */
using System;


namespace EVRALIX.Workbench.Configuration
{
    internal class ToolbarConfiguration
    {
        public Boolean ViewStateButton { get; set; }
        public Boolean GuidedTroubleshootingButton { get; set; }
        public Boolean StartMonitorButton { get; set; }
        public Boolean MonitorControllerButton { get; set; }
        public Boolean TestResultsButton { get; set; }
        public Boolean PanelLayoutButton { get; set; }

        /// <summary>
        /// MonitorControllerButton is not assigned here, but as a Boolean auto-property it still
        /// starts false.
        /// </summary>
        public ToolbarConfiguration()
        {
            ViewStateButton = false;
            PanelLayoutButton = false;
            GuidedTroubleshootingButton = false;
            TestResultsButton = false;
            StartMonitorButton = false;
        }
    }
}
