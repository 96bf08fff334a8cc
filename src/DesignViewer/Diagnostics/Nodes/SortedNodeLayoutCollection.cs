/*
 * Stores node layouts ordered by diagnostic step ID and finds them by binary search.
 */
using System;
using System.Collections.Generic;

using EVRALIX.Project.Diagnostics;

namespace DesignViewer.Diagnostics.Nodes
{
    public class SortedNodeLayoutCollection
    {
        /// <summary>
        /// Kept in ascending DiagnosticStep_ID order with no repeated IDs. Both Find and
        /// AddToAllNodes rely on this order.
        /// </summary>
        private List<NodeLayout> AllNodes;

        public SortedNodeLayoutCollection()
        {
            this.AllNodes = new List<NodeLayout>();
        }

        /// <summary>
        /// Returns false, and adds nothing, when the ID is 0 or already present.
        /// </summary>
        public bool AddToAllNodes(NodeLayout node)
        {
            int id = node.DiagnosticStep_ID;
            if (id == 0) return false;

            int low = 0;
            int high = AllNodes.Count;
            int mid;

            // Lower-bound search for the first index whose ID is at least the new one. Example:
            // with IDs [3,7,9] and id 8, mid 1 moves low to 2 and mid 2 moves high to 2, so 8 is
            // inserted at index 2.
            while (low < high)
            {
                mid = low + (high - low) / 2;
                if (AllNodes[mid].DiagnosticStep_ID >= id)
                    high = mid;
                else
                    low = mid + 1;
            }

            if (low < AllNodes.Count && AllNodes[low].DiagnosticStep_ID == id)
                return false;

            // A position past the end means every stored ID is smaller, so the node is appended.
            if (low >= AllNodes.Count)
                AllNodes.Add(node);
            else
                AllNodes.Insert(low, node);

            return true;
        }

        [Obsolete()]
        public NodeLayout Find(AbstractStep step)
        {
            return this.Find(step.ID);
        }

        public NodeLayout Find(DiagnosticStep step)
        {
            return this.Find(step.ID);
        }

        /// <summary>
        /// Uses the same lower-bound search and returns null when the ID at that position differs.
        /// </summary>
        public NodeLayout Find(int stepID)
        {
            int low = 0;
            int high = AllNodes.Count;
            int mid;

            while (low < high)
            {
                mid = low + (high - low) / 2;
                if (AllNodes[mid].DiagnosticStep_ID >= stepID)
                    high = mid;
                else
                    low = mid + 1;
            }

            if (low < AllNodes.Count && AllNodes[low].DiagnosticStep_ID == stepID)
                return AllNodes[low];
            else
                return null;
        }

        public void Clear()
        {
            AllNodes.Clear();
        }

        /// <summary>
        /// Sets the same IsActive value on every stored node.
        /// </summary>
        public void SetNodeIsActive(bool isActive)
        {
            int i = AllNodes.Count;
            while (--i >= 0)
            {
                AllNodes[i].IsActive = isActive;
            }
        }

        public NodeLayout this[int index]
        {
            get { return this.AllNodes[index]; }
        }

        public int Count
        {
            get { return this.AllNodes.Count; }
        }
    }
}
