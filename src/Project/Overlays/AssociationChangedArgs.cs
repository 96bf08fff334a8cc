/*
 * Event data for a change to an association: lists of added and removed item references, a phase
 * enum, and a helper that gathers the IDs behind the added references.
 */
namespace EVRALIX.Project.Overlays
{
    using EVRALIX.Collections;
    using EVRALIX.Project.Design;
    using System;
    using System.Collections.Generic;

    internal class AssociationChangedArgs : EventArgs
    {
        public List<ItemReference> Added { get; private set; }

        public List<ItemReference> Removed { get; private set; }

        public AssociationChangedArgs(Association association, AssociationChangedArgs.ArgsPhase changeType)
        {
        }

        /// <summary>
        /// Adds the ReferenceObject ID of each entry in Added to hitList, one call per reference,
        /// so how repeated IDs end up depends on SortedIntList.Add.
        /// </summary>
        public void CollectReferenceIds(SortedIntList hitList, bool clear)
        {
            foreach (ItemReference reference in this.Added)
            {
                hitList.Add(reference.ReferenceObject.ID);
            }
        }

        public enum ArgsPhase
        {
            Initial,
            Collecting,
            Resolved,
            Completed
        }
    }
}
