/*
 * Builds a tree of suspect items for a diagnostic result by climbing the design hierarchy.
 * CollectSuspects walks the suspected failure modes, the suspected functions and the repair items
 * of a SuspectedFailures, in that order, and merges each tree it gets into one result list.
 * BuildFromParent and BuildFromItem call each other: each step wraps the current node in its
 * parent and goes up one level. The climb stops at the first ancestor that has a repair item,
 * which becomes a SuspectItem carrying its failure probability. It also stops at the top of the
 * hierarchy.
 */
namespace EVRALIX.Project.Diagnostics.Suspects
{
    using System;
    using System.Collections.Generic;

    internal class SuspectItem
        : ItemList
    {
        /// <summary>
        /// One entry per required template, in the same order, filled only for Item or ItemObject;
        /// otherwise the list stays empty.
        /// </summary>
        public List<EVRALIX.Project.Types.Attr> CollectedAttributes;
        internal double FailProb;

        internal SuspectItem(EVRALIX.Project.Design.IItemObject Item, double IsolatedProb, List<EVRALIX.Project.Types.ValueTemplate> requiredAttributes, bool isolated)
            : base(Item, isolated)
        {
            EVRALIX.Project.Types.Attr match;
            this.CollectedAttributes = new List<EVRALIX.Project.Types.Attr>();
            if (this.ItemObject is EVRALIX.Project.Design.Item || this.ItemObject is EVRALIX.Project.Design.ItemObject)
            {
                List<EVRALIX.Project.Types.Attr> attributes = Item.Attributes;
                List<EVRALIX.Project.Types.ValueTemplate>.Enumerator enumerator = requiredAttributes.GetEnumerator();

                try
                {
                    while (enumerator.MoveNext())
                    {
                        EVRALIX.Project.Types.ValueTemplate attribute = enumerator.Current;

                        // Templates are matched with Equals, and the first matching attribute wins
                        // if several share a template.
                        match = attributes.Find(delegate(EVRALIX.Project.Types.Attr candidate)
                        {
                            return candidate.Template.Equals(attribute);
                        });
                        if (match == null)
                        {
                            // A Null-typed placeholder keeps the slot, so CollectedAttributes
                            // stays aligned index for index with requiredAttributes.
                            match = new EVRALIX.Project.Types.Attr(attribute, EVRALIX.Project.Types.PrimType.Null);
                        }
                        this.CollectedAttributes.Add(match);
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
            this.FailProb = IsolatedProb;
        }

        /// <summary>
        /// Returns null for a source that is neither an IParentItemObject nor an ItemList, or for
        /// an IParentItemObject without a parent.
        /// </summary>
        public static SuspectItem BuildFromParent(object source, SuspectedFailures failures, List<EVRALIX.Project.Types.ValueTemplate> requiredAttributes, bool isolated)
        {
            RepairItem repairItem;
            EVRALIX.Project.Design.IItemObject item;
            if (!(source is EVRALIX.Project.Design.IParentItemObject) && !(source is ItemList))
            {
                return null;
            }
            EVRALIX.Project.Design.IItemObject parentItemObject;
            if (source is EVRALIX.Project.Design.IParentItemObject)
            {
                parentItemObject = ((EVRALIX.Project.Design.IParentItemObject) source).ParentItemObject;
            }
            else
            {
                item = ((ItemList) source).ItemObject;
                // The ItemObject must be an Item or an ItemObject here, since any other type fails
                // the cast.
                if (item is EVRALIX.Project.Design.Item)
                {
                    parentItemObject = item.ParentItemObject;
                }
                else
                {
                    parentItemObject = ((EVRALIX.Project.Design.ItemObject) item).ParentItem;
                }
            }
            // No parent means the top was reached without an ancestor holding a repair item, so
            // the current node itself becomes the suspect.
            if (parentItemObject == null)
            {
                if (source is ItemList)
                {
                    item = ((ItemList) source).ItemObject;
                    double isolatedFailProb;
                    if ((repairItem = failures.GetRepairItem(item.ID)) != null)
                    {
                        isolatedFailProb = repairItem.IsolatedFailProb;
                        // Here the repair item's Isolated flag replaces the argument, which
                        // BuildFromItem does not do.
                        isolated = repairItem.Isolated;
                    }
                    else
                    {
                        // Without a repair item, the probability is the value from element 6.
                        isolatedFailProb = ResourceArrays.GetDoubleElement(6);
                    }
                    // Children are carried over so the subtree built by earlier steps is kept
                    // under the new root.
                    return new SuspectItem(item, isolatedFailProb, requiredAttributes, isolated) { Children = ((ItemList) source).Children };
                }
                return null;
            }
            return BuildFromItem(parentItemObject, source, failures, requiredAttributes, isolated);
        }

        /// <summary>
        /// Example: failure mode F under item C under item A, where only A has a repair item.
        /// BuildFromParent(F) reaches BuildFromItem(C, F). C has no repair item, so it becomes an
        /// ItemList holding F, wrapped in a Failure if F is a FailureItem. The next level gives
        /// BuildFromItem(A, that list), and A yields SuspectItem(A) with the C list as its child.
        /// </summary>
        public static SuspectItem BuildFromItem(EVRALIX.Project.Design.IItemObject item, object source, SuspectedFailures failures, List<EVRALIX.Project.Types.ValueTemplate> requiredAttributes, bool isolated)
        {
            RepairItem repairItem = failures.GetRepairItem(item.ID);

            if (repairItem != null)
            {
                SuspectItem suspect = new SuspectItem(item, repairItem.IsolatedFailProb, requiredAttributes, isolated);
                suspect.ItemObject = item;
                if (source != null)
                {
                    if (source is EVRALIX.Project.Design.FailureItem)
                    {
                        suspect.Children.Add(new Failure(source as EVRALIX.Project.Design.FailureItem, isolated));
                    }
                    else
                    {
                        suspect.Children.Add(source);
                    }
                }
                return suspect;
            }
            // With no repair item, the node is wrapped in a plain ItemList and the climb goes up
            // one level through BuildFromParent.
            ItemList itemList = new ItemList(item, isolated);
            if ((source != null))
            {
                if (source is EVRALIX.Project.Design.FailureItem)
                {
                    itemList.Children.Add(new Failure(source as EVRALIX.Project.Design.FailureItem, isolated));
                }
                else
                {
                    itemList.Children.Add(source);
                }
            }
            return BuildFromParent(itemList, failures, requiredAttributes, isolated);
        }
    }

    internal static class SuspectItemExtensions
    {
        /// <summary>
        /// Each suspect ID is looked up in the collection of its own kind, and each non-null tree
        /// is passed to MergeChildItems together with the shared result list.
        /// </summary>
        public static List<object> CollectSuspects(this SuspectedFailures failures, ProjectData data)
        {
            List<object> suspects = new List<object>();
            IEnumerator<RootFailure> enumerator = failures.SuspectedFailureModes.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    RootFailure current = enumerator.Current;
                    // A fresh empty template list is passed on each call, so every SuspectItem's
                    // CollectedAttributes stays empty.
                    ItemList item = SuspectItem.BuildFromParent(data.FailureModes.Get(current.SuspectID), failures, new List<EVRALIX.Project.Types.ValueTemplate>(), ResourceArrays.GetInt32Element(0) != 0);
                    if (item != null)
                    {
                        ItemListExtensions.MergeChildItems(item, suspects);
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            enumerator = failures.SuspectedFunctions.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    RootFailure current = enumerator.Current;
                    ItemList item = SuspectItem.BuildFromParent(data.Functions.Get(current.SuspectID), failures, new List<EVRALIX.Project.Types.ValueTemplate>(), ResourceArrays.GetInt32Element(0) != 0);
                    if (item != null)
                    {
                        ItemListExtensions.MergeChildItems(item, suspects);
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            enumerator = failures.RepairItems.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    RootFailure current = enumerator.Current;
                    // Repair items start at the item itself with a null source instead of at a
                    // parent, so no child is added at that first step.
                    ItemList item = SuspectItem.BuildFromItem(data.Items.Get(current.SuspectID), null, failures, new List<EVRALIX.Project.Types.ValueTemplate>(), ResourceArrays.GetInt32Element(0) != 0);
                    if (item != null)
                    {
                        ItemListExtensions.MergeChildItems(item, suspects);
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            return suspects;
        }
    }
}
