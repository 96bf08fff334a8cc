/*
 * Computes how tall a test step's node must be from toggles for which parts of it are drawn. Fixed
 * rows are summed for each enabled label, wrapped description text is measured at the given width,
 * and one row is added per listed test parameter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;

namespace DesignViewer.Diagnostics.Nodes
{
	public class TestNodePaintSettings
	{
		public bool PaintTestNodeName { get; set; }
		public bool PaintTestName { get; set; }
		public bool PaintTestDescription { get; set; }
		public List<string> TestParameters { get; private set; }
		public bool PaintOutcomeName { get; set; }
		public bool PaintOutcomeDescription { get; set; }

		public TestNodePaintSettings()
		{
			PaintTestNodeName = true;
			PaintTestName = true;
			PaintTestDescription = true;
			TestParameters = new List<string>();
			PaintOutcomeName = true;
			PaintOutcomeDescription = true;
		}

		public int GetNodeHeightFromSettings(Graphics g, NodeLayout node, int width)
		{
			// A missing node or step, or a non-test step, gets one box height whatever the toggles
			// say.
			if (node?.CurrentStep == null || node.CurrentStep.Execution == null || node.CurrentStep.Execution.ExecutionKind != EVRALIX.Project.Diagnostics.ExecutionType.Test)
			{
				return ExecutionStepNode.tmaxNodeBoxHeight;
			}

			int height = 0;
			if (PaintTestNodeName)
			{
				height += ExecutionStepNode.tmaxNodeBoxHeight;
			}

			if (PaintTestName)
			{
				// Integer arithmetic truncates, so a box height of 30 gives a 26-pixel test-name
				// row.
				height += ExecutionStepNode.tmaxNodeBoxHeight * 87 / 100;
			}

			if (PaintOutcomeName)
			{
				height += ExecutionStepNode.tmaxNodeBoxHeight;
			}
			
			// Throws InvalidCastException if the diagnostic step's execution is not a
			// TestExecution.
			var testExecution = (TestExecution)node.CurrentStep.GetDiagnosticStep().Execution;
			Test test = testExecution.Test;
			if (test != null)
			{
				using (Font defaultFont = new Font("Arial", 8F, FontStyle.Regular))
				{
					if (PaintTestDescription)
					{
						string description = test.Description;
						if (!string.IsNullOrEmpty(description))
						{
							// Passing the width makes the measurement wrap, so longer text adds
							// more height.
							SizeF size = g.MeasureString(description, defaultFont, width);
							height += Convert.ToInt32(size.Height);
						}
					}
					
					// FailOutcome is 1-based; zero or an index past FailSteps skips the outcome
					// description.
					if (PaintOutcomeDescription && node.FailOutcome >= 1 && node.FailOutcome <= testExecution.FailSteps.Count)
					{
						NextTestStep failStep = testExecution.FailSteps[node.FailOutcome - 1];

						TestOutcome outcome = test.Procedure.Outcomes.GetItemByID(failStep.Outcome_ID);
						if (outcome != null)
						{
							string outcomeDescription = outcome.Description;
							if (!string.IsNullOrEmpty(outcomeDescription))
							{
								SizeF size = g.MeasureString(outcomeDescription, defaultFont, width);
								height += Convert.ToInt32(size.Height);
							}
						}
					}
				}
			}
			// Parameter rows are counted even when the test is null.
			height += TestParameters.Count * ExecutionStepNode.tmaxNodeBoxHeight;
			// With every toggle off and no parameters the sum is 0, so the node falls back to one
			// box height.
			if (height == 0)
			{
				height = ExecutionStepNode.tmaxNodeBoxHeight;
			}

			return height;
		}
	}
}
