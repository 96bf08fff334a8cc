/*
 * Holds node-wide paint settings and routes height calculation by the kind of step a node
 * executes.
 */
using System.Drawing;

using EVRALIX.Project.Diagnostics;


namespace DesignViewer.Diagnostics.Nodes
{
    /// <summary>
    /// Describes the amount of space required to draw a node.
    /// </summary>
    public class NodePaintPaintSettings
    {
        /// <summary>
        /// Width in pixels that each per-kind height calculation uses for wrapping text; it
        /// defaults to 400.
        /// </summary>
        private int nodeWidth;

        public int NodeWidth { get { return this.nodeWidth; } set { this.nodeWidth = value; } }

        private TestNodePaintSettings testSettings;

        public TestNodePaintSettings TestSettings { get { return this.testSettings; } set { this.testSettings = value; } }

        private FaultGroupNodePaintSettings faultGroupSettings;

        /// <summary>
        /// Gets a class that represents attributes to show for the node if the fault group is being
        /// displayed.
        /// </summary>
        public FaultGroupNodePaintSettings FaultGroupSettings
        {
            get
            {
                return this.faultGroupSettings;
            }
            set
            {
                this.faultGroupSettings = value;
            }
        }

        /// <summary>
        /// Both settings objects are created here, so the properties start out non-null.
        /// </summary>
        public NodePaintPaintSettings()
        {
            this.nodeWidth = 400;
            this.testSettings = new TestNodePaintSettings();
            this.faultGroupSettings = new FaultGroupNodePaintSettings();
        }

        /// <summary>
        /// Tests and maintenance procedures hand off to their own settings, each given nodeWidth.
        /// </summary>
        public int CalculateHeightFromSettings(Graphics g, EVRALIX.Project.ProjectData design, NodeLayout node)
        {
            AbstractStep s = node.CurrentStep;
            // Nodes with no step or no execution take the minimum height.
            if (s == null || node.CurrentStep.Execution == null) return NodeLayout.MIN_NODE_HEIGHT;
            ExecutionType type = node.CurrentStep.Execution.ExecutionKind;

            switch (type)
            {
                case ExecutionType.Test:
                    return this.TestSettings.GetNodeHeightFromSettings(g, node, this.nodeWidth);

                case ExecutionType.MaintenanceProcedure:
                    return this.FaultGroupSettings.GetNodeHeightFromSettings(g, design, node, this.nodeWidth);

                // Any other execution kind uses one unit.
                default:
                    return NodeLayout.MIN_NODE_HEIGHT;
            }
        }
    }
}
