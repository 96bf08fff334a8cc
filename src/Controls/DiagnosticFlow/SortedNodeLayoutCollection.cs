/*
 * Keeps node layouts in a list sorted by a 64-bit key, with the outcome in the high 32 bits and
 * the step ID in the low 32. Inserts and lookups use a lower-bound binary search on that key.
 * TryAdd refuses duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.Controls.DiagnosticFlow
{
	public class SortedNodeLayoutCollection
	{
		List<NodeLayout> AllNodes;

		public SortedNodeLayoutCollection()
		{
			AllNodes = new List<NodeLayout>();
		}
		public bool TryAdd( NodeLayout node )
		{
			// For outcome 1 and step 5 the key is (1 << 32) | 5 = 4294967301.
			long index = ( (long)node.FailOutcome << 32) | (long)node.DiagnosticStep_ID;
			if( AllNodes.Count > 0 )
			{
				int min = 0, max = AllNodes.Count, cur;
				NodeLayout curNode;

				while( min < max )
				{
					cur = min + ( max - min ) / 2;
					curNode = AllNodes[cur];
					long curIndex = ( (long)curNode.FailOutcome << 32 ) | (long)curNode.DiagnosticStep_ID;
					if( curIndex < index )
						min = cur + 1;
					else
						max = cur;
				}
				// min is the first slot whose key is not smaller than the new key. A node there
				// with the same step and outcome is a duplicate: true is returned and nothing is
				// added. A false return means the node was inserted.
				if( AllNodes.Count > min )
				{
					curNode = AllNodes[min];
					if( curNode.DiagnosticStep_ID == node.DiagnosticStep_ID )
					{
						if( curNode.FailOutcome == node.FailOutcome )
							return true;
					}

					AllNodes.Insert( min, node );
				}
				else
					AllNodes.Add( node );

			}
			else
				AllNodes.Add( node );
			return false;
		}

		public NodeLayout FindNode( StepOutcomeID oID )
		{
			// The search key is taken directly from CheckID. A match also requires the found
			// node's outcome to equal OutcomeID.
			long index = oID.CheckID;
			int min = 0, max = AllNodes.Count, cur;
			NodeLayout curNode;

			while( min < max )
			{
				cur = min + ( max - min ) / 2;
				curNode = AllNodes[cur];
				long curIndex = ( (long)curNode.FailOutcome << 32 ) | (long)curNode.DiagnosticStep_ID;
				if( curIndex < index )
					min = cur + 1;
				else
					max = cur;
			}
			if( AllNodes.Count > min )
			{
				curNode = AllNodes[min];
				if( ( ( (long)curNode.FailOutcome << 32 ) | (long)curNode.DiagnosticStep_ID ) == index )
				{
					if( curNode.FailOutcome == oID.OutcomeID )
						return AllNodes[min];
					else
						return null;
				}
				else
					return null;
			}
			return null;
		}


		public void Clear()
		{
			AllNodes.Clear();
		}
		public void SetAllActive( bool active )
		{
			int index = AllNodes.Count;

			while( ( index -= 1 ) >= 0 )
			{
				AllNodes[index].IsActive = active;
			}
		}



		public NodeLayout this[int index]
		{
			get { return AllNodes[index]; }
		}

		public int Count
		{
			get { return AllNodes.Count; }
		}


	}
}
