/*
 * Defines a node row that shows one named attribute of the current step's test as "name = value".
 * Its text lookup, state colors and DPI-scaled height measurement follow the same pattern as the
 * description row. It uses Courier New and wraps at the full node width.
 */
using System;
using System.Drawing;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;

namespace EVRALIX.Controls.DiagnosticFlow
{
	internal class TestAttributeNode : NodeLayoutItem
	{
		public override string Name => "- "+ AttributeName;
		public string AttributeName { get; set; }
		public override float FontSize => 7.5f;
		public override Utility.TextJustification TextJustification => Utility.TextJustification.Left;
		public override bool IsVariableHeight => false;
		public override int Height => 12;
		public TestAttributeNode(int position, string attrName ) : base ( position )
		{
			AttributeName = attrName;
		}

		public override string GetDisplayText( NodeLayout node, NodeLayoutPaintSettings paint )
		{
			if( node?.CurrentStep?.Execution?.ExecutionKind != ExecutionType.Test )
				return null;
			Test test = ( (TestExecution)node.CurrentStep.Execution ).Test;
			if( test == null )
				return null;

			// A test without this attribute gives null, so the row measures zero height.
			var att = test.Attributes.FirstOrDefault( AttributeName );
			if( att == null )
				return null;

			return $"{AttributeName} = {att.Value}";
		}
		public override void GetStateColors( DiagSeqState state, out Color border, out Color background, out Color font, out float penWidth )
		{
			// The border follows the state color. The in-progress state draws a 3-pixel border,
			// and all other states take their pen width from Resources.NodeSelectedPenWidth.
			switch( state )
			{
				case DiagSeqState.TestPass:
					background = LightGreen;
					border = DarkGreen;
					font = DarkGreen;
					penWidth = 1.0f;
					break;
				case DiagSeqState.TestFail:
					background = LightRed;
					border = DarkRed;
					font = DarkRed;
					penWidth = 1.0f;
					break;
				case DiagSeqState.TestInProgress:
					background = LightBlue;
					border = DarkBlue;
					font = DarkBlue;
					penWidth = 3.0f;
					break;
				case DiagSeqState.TestStatic:
				case DiagSeqState.EndSelected:
				default:
					background = MidGrey;
					border = DarkGrey;
					font = DarkGrey;
					penWidth = Resources.NodeSelectedPenWidth;
					break;
			}

		}


		public override int GetHeight( Graphics g, NodeLayout node, NodeLayoutPaintSettings paint )
		{
			string txt = GetDisplayText( node, paint );
			if( string.IsNullOrEmpty( txt ) )
				return 0;
			float scale = g.DpiX / 96;

			Font font = new Font( "Courier New", FontSize, FontStyle.Regular );
			try
			{
				// Unlike the description row, no 6-unit margin is subtracted. At 120 DPI the scale
				// is 1.25, so a width of 143 wraps at 178.75, which rounds to 179.
				var size = g.MeasureString( txt, font, Convert.ToInt32( paint.NodeWidth * scale ) );
				return Convert.ToInt32( Math.Round( Math.Truncate( size.Height / scale ) ) );
			}
			finally
			{
				font?.Dispose();
			}
		}
	}


}
