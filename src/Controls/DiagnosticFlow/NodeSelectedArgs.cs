/*
 * Event data carrying the selected node layout, set at construction and read-only afterwards.
 */
using System;
using System.Runtime.CompilerServices;

namespace EVRALIX.Controls.DiagnosticFlow
{
	public class NodeSelectedArgs : EventArgs
	{
		NodeLayout selectedNode;
		public NodeLayout SelectedNode => selectedNode;

		public NodeSelectedArgs( NodeLayout node )
		{
			selectedNode = node;
		}
	}


}
