/*
 * Builds the size label for a step that executes a maintenance procedure. The label is the number
 * of actions in the procedure followed by a labor label, preceded by a maintenance type and a
 * separator when the fault group settings ask for it. The guards match the name item, except that
 * a procedure missing from the design yields null rather than a fallback. Colors pair a light text
 * shade with a dark border of the same hue.
 */
using System;
using System.Drawing;
using System.Text;

using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;

namespace EVRALIX.Controls.DiagnosticFlow
{
    class FaultGroupSizeNode : NodeLayoutItem
    {
        public override string Name
        {
            get { return "Maintenance Action Size"; }
        }

        public override bool WrapText
        {
            get { return true; }
        }

        public FaultGroupSizeNode(int height) : base(height) { }

        public override string GetDisplayText(NodeLayout layout, NodeLayoutPaintSettings settings)
        {
            if (layout == null)
                return null;

            if (layout.CurrentStep == null)
                return null;

            if (layout.CurrentStep.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure)
                return null;

            if (settings.Design == null)
                return null;

            MaintenanceProcedure maintenance = settings.Design
                .FindMaintenanceProcedureByID(layout.CurrentStep.Execution.ID);

            if (maintenance == null)
                return null;
            
            String mainString = DPLanguage.ERF_Maintenance;
            // With more than one action, the prefix is the type of the second action, Actions[1];
            // with zero or one action it stays the generic maintenance label.
            if (maintenance.Actions.Count > 1)
            {
                MainType mainType = maintenance.Actions[1].type;
                mainString = mainType.ToString();
            }

            StringBuilder sb = new StringBuilder(50);

            // Example: with three actions and the flag off, the text is 3 followed by the labor
            // label; with the flag on, the prefix and separator come first.
            if (settings.FaultGroupSettings.DisplayMaintenanceTypeWithSize)
            {
                sb.Append(mainString);
                sb.Append(DPLanguage.ERF_Separator);
            }

            sb.Append(maintenance.Actions.Count);
            sb.Append(DPLanguage.ERF_Labor);
            
            return sb.ToString();
        }

        public override void GetStateColors(DiagSeqState state, out Color foreground,
            out Color border, out Color background, out Single borderWidth)
        {
            background = Color.White;

            // The highlighted and executed states draw a border of BorderWidth, and every other
            // state uses width 0.
            switch (state)
            {
                case DiagSeqState.Highlighted:
                    {
                        foreground = LightRed;
                        border = DarkRed;
                        borderWidth = BorderWidth;
                        return;
                    }

                case DiagSeqState.Executed:
                    {
                        foreground = LightGreen;
                        border = DarkGreen;
                        borderWidth = BorderWidth;
                        return;
                    }

                default:
                    {
                        foreground = LightGrey;
                        border = DarkGrey;
                        borderWidth = 0f;
                        return;
                    }
            }
        }
    }
}
