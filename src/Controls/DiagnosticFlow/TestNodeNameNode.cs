/*
 * Supplies the layout item that shows the current test step's own name as a solid band. The text
 * is the step's Name, and only for test steps. The colours are a dark fill with white text for
 * each state. The height is the fixed Height rather than a measured one.
 */
using System.Drawing;
using System.Drawing.Text;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Utility;

namespace EVRALIX.Controls.DiagnosticFlow
{
    internal class TestNodeNameNode : NodeLayoutItem
    {
        public override string Name
        {
            get { return StringResolver.GetString(41094); }
        }

        public override TextJustification TextJustification
        {
            get { return (TextJustification) ResourceArrays.GetInt32Element(0); }
        }

        public TestNodeNameNode(int index)
            : base(index)
        {
        }

        public override bool WrapText
        {
            get { return ResourceArrays.GetInt32Element(1) != 0; }
        }

        public override string GetDisplayText(NodeLayout layout, NodeLayoutPaintSettings settings)
        {
            // A missing step or a non-test execution returns null; unlike TestNameNode, the
            // TestExecution is not inspected, and layout must not be null.
            if (layout.CurrentStep == null || layout.CurrentStep.Execution == null ||
                layout.CurrentStep.Execution.ExecutionKind != ExecutionType.Test) return null;

            return layout.CurrentStep.Name;
        }

        public override void GetStateColors(DiagSeqState state, out Color fillColor, out Color borderColor, out Color textColor,
            out float borderWidth)
        {
            // Fill and border share one dark colour, so the band looks solid, with white text in
            // every case; the default branch covers static, end-selected and any unlisted state
            // with a different border-width lookup.
            switch (state)
            {
                case DiagSeqState.TestPass:
                    fillColor = DarkGreen;
                    borderColor = DarkGreen;
                    textColor = Color.White;
                    borderWidth = ResourceArrays.GetSingleElement(1);
                    return;
                case DiagSeqState.TestFail:
                    fillColor = DarkRed;
                    borderColor = DarkRed;
                    textColor = Color.White;
                    borderWidth = ResourceArrays.GetSingleElement(1);
                    return;
                case DiagSeqState.TestInProgress:
                    fillColor = DarkBlue;
                    borderColor = DarkBlue;
                    textColor = Color.White;
                    borderWidth = ResourceArrays.GetSingleElement(1);
                    return;

                case DiagSeqState.TestStatic:
                case DiagSeqState.EndSelected:
                default:
                    fillColor = DarkGrey;
                    borderColor = DarkGrey;
                    textColor = Color.White;
                    borderWidth = ResourceArrays.GetSingleElement(46);
                    return;
            }
        }

        /// <summary>
        /// Height from the base class is returned without measuring, so the band's size does not
        /// depend on how long the name is.
        /// </summary>
        public override int GetHeight(Graphics graphics, NodeLayout layout, NodeLayoutPaintSettings settings)
        {
            return Height;
        }
    }
}
