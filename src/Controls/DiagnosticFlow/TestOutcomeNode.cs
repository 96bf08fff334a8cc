using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Utility;

namespace EVRALIX.Controls.DiagnosticFlow
{
    /// <summary>
    /// A layout item that shows a diagnostic step TestOutcomeNode "node"/ID
    /// </summary>
    class TestOutcomeNode : NodeLayoutItem
    {
        public override float FontSize
        {
            get
            {
                return 12;
            }
        }

        public override TextJustification TextJustification
        {
            get
            {
                return TextJustification.Center;
            }
        }

        public override string Name
        {
            get
            {
                return "TestOutcome Node";
            }
        }

        public override bool IsVariableHeight
        {
            get
            {
                return false;
            }
        }
        #region Construction 

        public TestOutcomeNode(int weight) :
            base(weight)
        {
        }

        #endregion

        /// <summary>
        /// Generates the text to display.
        /// </summary>
        /// <returns>The text to display, or null if there is no reason to show it</returns>
        public override string GetDisplayText(NodeLayout nodeLayout, NodeLayoutPaintSettings settings)
        {
            // A missing layout, step or execution, or any execution that is not a test execution,
            // gives null, so no outcome name is shown.
            if (nodeLayout == null ||
                nodeLayout.CurrentStep == null ||
                nodeLayout.CurrentStep.Execution == null ||
                nodeLayout.CurrentStep.Execution.ExecutionKind != ExecutionType.Test)
            {
                return null;
            }

            Test test = ((TestExecution)nodeLayout.CurrentStep.Execution).Test;

            // Quick reject: when FailOutcome exceeds Count - 1, there cannot be that many fail
            // outcomes. With 2 outcomes and FailOutcome 2 this returns null.
            if (test == null ||
                test.Procedure == null ||
                test.Procedure.Outcomes.Count - 1 < nodeLayout.FailOutcome)
            {
                return null;
            }

            // Fail outcomes keep their order in Procedure.Outcomes, so FailOutcome counts only the
            // non-pass entries.
            List<TestOutcome> failOutcomes = new List<TestOutcome>();

            foreach (TestOutcome outcome in test.Procedure.Outcomes)
            {
                if (!outcome.IsPass)
                {
                    failOutcomes.Add(outcome);
                }
            }

            // The earlier check counts pass outcomes as well, so this check against the fail-only
            // list is what keeps the index below in range.
            if (failOutcomes.Count < nodeLayout.FailOutcome)
            {
                return null;
            }

            // FailOutcome is 1-based. A value of 0 or less passes the checks above and would index
            // out of range.
            TestOutcome outcomeToUse = failOutcomes[nodeLayout.FailOutcome - 1];
            
            // This row shows the outcome's Name, while the description row shows Description for
            // the same selection.
            return outcomeToUse.Name;
        }

        /// <summary>
        /// For a row that is not an empty spacer row, determines the border thicknesses and the border
        /// and background colors to use when drawing it.
        /// </summary>
        /// <param name="diagSeqState">State of the diag seq. in the selected node.</param>
        /// <param name="topBorderColor">Color of the top border.</param>
        /// <param name="bottomBorderColor">Color of the bottom border.</param>
        /// <param name="itemBackgroundColor">Color of the background.</param>
        /// <param name="thickness">The thickness (in pixels) to use for the top AND bottom of each row
        /// (values between 0.5 and 1.0).
        /// NOTE: if thickness is greater than existing row height it won't be visible</param>
        public override void GetStateColors(DiagSeqState diagSeqState,
            out Color itemBackgroundColor,
            out Color topBorderColor,
            out Color bottomBorderColor,
            out float thickness)
        {
            // Every state gives the same thickness; only the colours vary. Unlisted states fall
            // through to the grey static colours.
            switch (diagSeqState)
            {
                case DiagSeqState.TestPass:
                    itemBackgroundColor = LightGreen;
                    topBorderColor = DarkGreen;
                    bottomBorderColor = DarkBlue;
                    thickness = 0.5f; //single pixel width
                    break;
                case DiagSeqState.TestFail:
                    itemBackgroundColor = LightRed;
                    topBorderColor = DarkRed;
                    bottomBorderColor = DarkBlue;
                    thickness = 0.5f;
                    break;
                case DiagSeqState.TestInProgress:
                    itemBackgroundColor = LightBlue;
                    topBorderColor = DarkBlue;
                    bottomBorderColor = DarkBlue;
                    thickness = 0.5f;
                    break;
                case DiagSeqState.TestStatic:
                case DiagSeqState.EndSelected:
                default:
                    itemBackgroundColor = MidGrey;
                    topBorderColor = DarkGrey;
                    bottomBorderColor = DarkGrey;
                    thickness = 0.5f;
                    break;
            }
        }

        /// <summary>
        /// Finds the height (in pixels) required to display the specified item.
        /// </summary>
        /// <param name="settings">paint settings</param>
        /// <param name="nodeLayout">the node layout</param>
        /// <param name="g">graphic object</param>
        /// <returns>the height in pixels of this item</returns>
        public override int GetHeight(Graphics g, NodeLayout nodeLayout, NodeLayoutPaintSettings settings)
        {
			// An item with no text takes no height, so the row collapses to 0.
			string text = GetDisplayText(nodeLayout, settings);
			
            if(!string.IsNullOrEmpty(text))
			{
			    // Measurement is scaled by DpiX / 96, and the result is divided back. For example,
			    // at 192 DPI the multiplier is 2, so the wrap width is NodeWidth * 2.
			    const float DPIForSpecifiedFont = 96;
                float dpiMultiplier = g.DpiX / DPIForSpecifiedFont;

			    using (Font font = new Font("Segoe UI", FontSize, FontStyle.Regular))
			    {
                    SizeF size = g.MeasureString(text, font, (int)(settings.NodeWidth * dpiMultiplier));
				    // Dividing by the same multiplier used for the wrap width converts the height
				    // back into layout units; it is then rounded to the nearest integer.
				    return (int)Math.Round((size.Height/dpiMultiplier));
			    }
            }
            return 0;
        }
    }
}
