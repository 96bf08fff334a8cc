/*
 * Supplies the text and state colors for a layout item showing the name of the maintenance
 * procedure that a diagnostic step executes. GetDisplayText looks the procedure up in
 * settings.Design by the step's execution ID. GetStateColors maps the step's state to one dark
 * color, used for both text and border, on a white background.
 */
using System;
using System.Drawing;

using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;

namespace EVRALIX.Controls.DiagnosticFlow
{
    class FaultGroupNameNode : NodeLayoutItem
    {
        public override string Name
        {
            get { return "Maintenance Action Name"; }
        }

        public override bool WrapText 
        {
            get { return true; } 
        }

        public FaultGroupNameNode(int height) : base(height) { }

        public override string GetDisplayText(NodeLayout layout, NodeLayoutPaintSettings settings)
        {
            // Returns null when there is no current step, when the step executes something other
            // than a maintenance procedure, or when there is no design to search.
            if (layout.CurrentStep == null)
                return null;

            if (layout.CurrentStep.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure)
                return null;

            if (settings == null || settings.Design == null)
                return null;

            MaintenanceProcedure maintenance = settings.Design
                .FindMaintenanceProcedureByID(layout.CurrentStep.Execution.ID);

            // A procedure ID that the design does not contain still yields a label, namely the
            // step's own name.
            if (maintenance == null)
                return layout.CurrentStep.Name;

            return maintenance.Name;
        }

        /// <summary>
        /// Background is set before the switch so every branch leaves all four out parameters
        /// assigned; only the highlighted and executed states get a visible border.
        /// </summary>
        public override void GetStateColors(DiagSeqState state, out Color foreground,
            out Color border, out Color background, out float borderWidth)
        {
            background = Color.White;

            switch (state)
            {
                case DiagSeqState.Highlighted:
                    {
                        foreground = DarkRed;
                        border = DarkRed;
                        borderWidth = BorderWidth;
                        return;
                    }

                case DiagSeqState.Executed:
                    {
                        foreground = DarkGreen;
                        border = DarkGreen;
                        borderWidth = BorderWidth;
                        return;
                    }

                default:
                    {
                        foreground = DarkGrey;
                        border = DarkGrey;
                        borderWidth = 0f;
                        return;
                    }
            }
        }

        /// <summary>
        /// This is the fixed height given to the constructor, whatever the length of the text.
        /// </summary>
        public override int GetHeight(Graphics g, NodeLayout layout, NodeLayoutPaintSettings settings)
        {
            return Height;
        }
    }
}
