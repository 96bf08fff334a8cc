/*
 * Holds the default layout for diagnostic flow nodes and defines one text row type. The settings
 * constructor sets a node width and ordered row lists for test nodes and fault-group nodes.
 * TestDescriptonNode reads the test description from a node's current step, picks colors by
 * sequence state, and measures its wrapped height against the settings' NodeWidth.
 */
using System;
using System.Drawing;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;

namespace EVRALIX.Controls.DiagnosticFlow
{
	public class NodeLayoutPaintSettings
	{
		/// <summary>
		/// Width in 96-DPI units; row heights are measured by wrapping text against this value.
		/// </summary>
		public int NodeWidth { get; set; }
		public TestNodePaintSettings TestSettings { get; set; }
		public FaultGroupNodePaintSettings FaultGroupSettings { get; set; }
		public ProjectData Design { get; set; }

		public NodeLayoutPaintSettings( ProjectData design )
		{
			NodeWidth = 143;

			TestSettings = new TestNodePaintSettings();
			// Each row gets its position index, so test nodes show name, node name, description
			// and outcome in that order (0 to 3).
			TestSettings.TestItems.Add( new TestNameNode( 0 ) );
			TestSettings.TestItems.Add( new TestNodeNameNode( 1 ) );
			TestSettings.TestItems.Add( new TestDescriptonNode( 2 ) );
			TestSettings.TestItems.Add( new TestOutcomeNode( 3 ) );

			FaultGroupSettings = new FaultGroupNodePaintSettings();
			FaultGroupSettings.FaultGroupItems.Add( new FaultGroupNameNode( 0 ) );
			FaultGroupSettings.FaultGroupItems.Add( new FaultGroupDescriptionNode( 1 ) );
			FaultGroupSettings.FaultGroupDescriptionType = FaultGroupDescriptionType.Expanded;
			FaultGroupSettings.FaultGroupItems.Add( new FaultGroupSizeNode( 2 ) );
			FaultGroupSettings.DisplayMaintenanceTypeWithSize = true;

			Design = design;
		}
	}


	internal class TestDescriptonNode : NodeLayoutItem
	{
		public override float FontSize => 7.5f;
		public override Utility.TextJustification TextJustification => Utility.TextJustification.Full;
		public override string Name => "Test Description";
		public override bool IsVariableHeight => false;

		public TestDescriptonNode( int position ) : base( position )
		{
		}

		public override string GetDisplayText( NodeLayout node, NodeLayoutPaintSettings paint )
		{
			// A null anywhere in the chain, or a non-test execution, yields no text, and GetHeight
			// then returns zero.
			if( node?.CurrentStep?.Execution?.ExecutionKind != ExecutionType.Test )
				return null;
			Test test = ( (TestExecution)node.CurrentStep.Execution ).Test;
			if( test == null )
				return null;
			return test.Description;
		}

		public override void GetStateColors( DiagSeqState state, out Color border, out Color background, out Color font, out float penWidth )
		{
			// Every state keeps a dark blue border and a 1-pixel pen; only the background and font
			// colors vary.
			switch( state )
			{
				case DiagSeqState.TestPass:
					background = LightGreen;
					border = DarkBlue;
					font = DarkGreen;
					penWidth = 1;
					break;
				case DiagSeqState.TestFail:
					background = LightRed;
					border = DarkBlue;
					font = DarkRed;
					penWidth = 1;
					break;
				case DiagSeqState.TestInProgress:
					background = LightBlue;
					border = DarkBlue;
					font = DarkBlue;
					penWidth = 1;
					break;
				case DiagSeqState.TestStatic:
				case DiagSeqState.EndSelected:
				default:
					background = MidGrey;
					border = DarkBlue;
					font = DarkGrey;
					penWidth = 1;
					break;
			}
		}

		public override int GetHeight( Graphics g, NodeLayout node, NodeLayoutPaintSettings paint )
		{
			string txt = GetDisplayText( node, paint );
			if( string.IsNullOrEmpty( txt ) )
				return 0;
			// Text is measured in device pixels and converted back. At 144 DPI the scale is 1.5,
			// so the text wraps at (143 - 6) * 1.5 = 205.5, which Convert.ToInt32 rounds to 206. A
			// measured height of 45 pixels then returns 30.
			float scale = g.DpiX / 96;

			// A new font is built on each call and disposed in finally.
			Font font = new Font( "Segoe UI", FontSize, FontStyle.Regular );
			try
			{
				var size = g.MeasureString( txt, font, Convert.ToInt32( ( paint.NodeWidth - 6 ) * scale ) );
				return Convert.ToInt32( Math.Round( Math.Truncate( size.Height / scale ) ) );
			}
			finally
			{
				font?.Dispose();
			}
		}
	}
}
