/*
 * Holds suspect items as a tree. Each ItemList wraps an item object, its isolated flag and its
 * child entries. MergeChildItems folds a single-path chain into an existing list, reusing entries
 * for the same item object.
 */
using System.Collections.Generic;
using EVRALIX.Project.Design;

namespace EVRALIX.Project.Diagnostics.Suspects
{
    internal class Failure
    {
        public FailureItem FailureItem { get; set; }

        public bool Isolated { get; set; }

        public Failure(FailureItem item, bool isolated)
        {
            this.FailureItem = item;
            this.Isolated = isolated;
        }
    }

    internal class ItemList
    {
        /// <summary>
        /// Children hold nested ItemList entries or other leaf objects.
        /// </summary>
        public IItemObject ItemObject;
        public bool ItemIsolated;
        public List<object> Children;

        public bool HasChildren
        {
            get
            {
                if (Children != null)
                    return Children.Count > 0;
                return false;
            }
        }

        internal ItemList(IItemObject Item, bool isolated)
        {
            ItemObject = Item;
            Children = new List<object>();
            ItemIsolated = isolated;
        }
    }

    internal static class ItemListExtensions
    {
        /// <summary>
        /// Searches addTo from its end for an entry with the same ItemObject. If there is none, the
        /// whole chain is appended. If there is one, only the chain's first child is merged: a
        /// nested ItemList recurses into the match's children, and any other object is appended
        /// there. For example, merging A→C into [A→B] gives A→[B, C].
        /// </summary>
        public static void MergeChildItems(this ItemList parent, List<object> addTo)
        {
            int i;
            for (i = addTo.Count - 1; i >= 0; i--)
            {
                if (addTo[i] is ItemList)
                {
                    if (((ItemList)addTo[i]).ItemObject == parent.ItemObject)
                        break;
                }
            }

            if (i < 0)
            {
                addTo.Add(parent);
                return;
            }

            if (parent.Children.Count > 0)
            {
                if (parent.Children[0] is ItemList)
                {
                    MergeChildItems((ItemList)parent.Children[0], ((ItemList)addTo[i]).Children);
                }
                else
                {
                    ((ItemList)addTo[i]).Children.Add(parent.Children[0]);
                }
            }
        }
    }
}
