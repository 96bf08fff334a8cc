/*
 * Builds the suspect tree by climbing from a child item up through its ancestors. GetRootList and
 * the six-argument GetItemRootList call each other. At each step the next parent is found. A
 * parent for which RemoveRepairItem returns false is wrapped in a plain ItemList holding the chain
 * so far. The climb stops at a parent it accepts, or at the topmost item, which becomes a
 * SuspectItem with fail probability, cost, time and connections. AddOrInsertItemList then merges
 * each resulting chain into a shared list, joining branches whose items match.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project.Diagnostics;
using Design = EVRALIX.Project.Design;

namespace DesignViewer.Diagnostics
{
    /// <summary>
    /// A tree node holding an item and its children, which may be further ItemLists or plain
    /// objects; HasChildren treats a null Children list as empty.
    /// </summary>
    public class ItemList
    {
        internal EVRALIX.Project.Design.IItemObject Item;
        internal List<Object> Children;
        internal bool HasChildren => Children != null ? Children.Count > 0 : false;

        internal ItemList(Design.IItemObject Item)
        {
            this.Item = Item;
            this.Children = new List<object>();
        }
    }

    public class SuspectItem : ItemList
    {
        internal double Cost;
        internal double Time;
        internal double FailProb;
        internal SuspectedConnectionCollection DownstreamConnections;
        internal SuspectedConnectionCollection UpstreamConnections;

        internal SuspectItem(
            Design.IItemObject Item, 
            double IsolatedProb, 
            SuspectedConnectionCollection downstream,
            SuspectedConnectionCollection upstream)
            : base (Item)
        {
            this.DownstreamConnections = downstream;
            this.UpstreamConnections = upstream;

            //Initialize Cost and Time To either Zero or the Item's Total Cost or Time.
            if (this.Item == null || (this.Item is Design.Item == false && this.Item is Design.ItemObject == false) ||
                Item.Attributes == null || Item.Attributes.Count == 0)
            {
                // Null items, items that are neither Design.Item nor Design.ItemObject, and items
                // without attributes get zero cost and time but keep the given isolated
                // probability.
                Cost = Time = 0;
                FailProb = IsolatedProb;
                return;
            }

            //Set Cost and Time Equal to this Item's Total Cost
            var itemattributes = Item.Attributes;
            // Scans from the last attribute to the first, so if two attributes share the Cost or
            // Time template, the one at the lower index is assigned last and wins.
            for (int i = itemattributes.Count; i-- > 0;)
            {
                string templatename = itemattributes[i].Template.Name;
                if (templatename == "Cost")
                {
                    Cost = itemattributes[i].GetDoubleValue();
                    continue;
                }
                else if (templatename != "Time")
                    continue;
                Time = itemattributes[i].GetDoubleValue();
            }
            FailProb = IsolatedProb;
        }
    }

    /// <summary>
    /// Static class generating item lists with proper hierarchical arrangement of parent-child ItemObjects.
    /// </summary>
    public static class Suspects
    {
        /// <summary>
        /// Accepts an IParentItemObject or an ItemList and returns null for anything else, or for
        /// an IParentItemObject with no parent above it.
        /// </summary>
        public static SuspectItem GetRootList(SuspectedFailures suspects, object Child, RootFailureCollection repairItems)
        {
            double value = 0;

            if (Child is Design.IParentItemObject == false && Child is ItemList == false)
                return null;

            Design.IItemObject nextHigher;
            SuspectedConnectionCollection downstream = new SuspectedConnectionCollection();
            SuspectedConnectionCollection upstream = new SuspectedConnectionCollection();

            if (Child is Design.IParentItemObject)
            {
                nextHigher = ((Design.IParentItemObject)Child).ParentItemObject;
            }
            else
            {
                var itmob = ((ItemList)Child).Item;
                suspects.DownstreamConnections.GetByFaultGroupID(itmob.ID);
                // A Design.Item reaches its parent through ParentItemObject; any other item is
                // cast to Design.ItemObject, so an item of another type throws
                // InvalidCastException here.
                if (itmob is Design.Item)
                    nextHigher = itmob.ParentItemObject;
                else
                    nextHigher = ((Design.ItemObject)itmob).ParentItem;
            }

            // Top reached: the ItemList becomes the root SuspectItem and keeps the children
            // gathered on the way up.
            if (nextHigher == null)
            {
                if ((Child is ItemList) == false)
                    return null;
                var Item = ((ItemList)Child).Item;
                //Get FailProb
                for (int i = repairItems.Count; i-->0;)
                {
                    // The backward scan stops at the last entry whose SuspectID matches; if that
                    // entry is not a RepairItem, the probability stays 0.
                    if (repairItems[i].SuspectID == Item.ID)
                    {
                        if (repairItems[i] is RepairItem)
                            value = ((RepairItem)repairItems[i]).IsolatedFailProb;
                        break;
                    }
                }
                downstream = suspects.DownstreamConnections.GetByFaultGroupID(Item.ID);
                upstream = suspects.UpdstreamConnections.GetByFaultGroupID(Item.ID);
                return new SuspectItem(Item, value, downstream, upstream) { Children = ((ItemList)Child).Children };
            }

            // Example: for C inside B inside A, the climb from C reaches B; if RemoveRepairItem
            // rejects B but accepts A, the result is SuspectItem(A) holding ItemList(B) holding C.
            return GetItemRootList(suspects, Child, repairItems, nextHigher, downstream, upstream);
        }

        /// <summary>
        /// Starts a climb from a parent with no child, passing empty connection collections to the
        /// main overload.
        /// </summary>
        public static SuspectItem GetItemRootList(
            SuspectedFailures suspects,
            RootFailureCollection repairItems,
            Design.IItemObject nextHigher)
        {
            var downstream = new SuspectedConnectionCollection();
            var upstream = new SuspectedConnectionCollection();
            return GetItemRootList(suspects, null, repairItems, nextHigher, downstream, upstream);
        }

        public static SuspectItem GetItemRootList(
            SuspectedFailures suspects, 
            Object child,
            RootFailureCollection repairItems, 
            Design.IItemObject nextHigher, 
            SuspectedConnectionCollection downstream, 
            SuspectedConnectionCollection upstream)
        {
            // When RemoveRepairItem returns false, the parent is wrapped with the child and
            // GetRootList keeps climbing, so the recursion ends only at an accepted parent or the
            // top item.
            if (suspects.RemoveRepairItem(nextHigher.ID) == false)
            {
                //Create new ParentItem Here
                var newList = new ItemList(nextHigher);
                if (child != null)
                {
                    newList.Children.Add(child);
                }
                return GetRootList(suspects, newList, repairItems);
            }

            double value = 0;
            for (int i = repairItems.Count; i-->0;)
            {
                if (repairItems[i].SuspectID == nextHigher.ID)
                {
                    if (repairItems[i] is RepairItem)
                        value = ((RepairItem)repairItems[i]).IsolatedFailProb;
                    break;
                }
            }
            //Add Connections
            downstream = suspects.DownstreamConnections.GetByFaultGroupID(nextHigher.ID);
            upstream = suspects.UpdstreamConnections.GetByFaultGroupID(nextHigher.ID);
            var suspectItem = new SuspectItem(nextHigher, value, downstream, upstream);
            if (child != null)
            {
                suspectItem.Item = nextHigher;
                suspectItem.Children.Add(child);
            }
            return suspectItem;
        }

        /// <summary>
        /// Merges one chain into BaseList: an item not yet present at this level is appended; for a
        /// matching item only its first child is followed, recursing while that child is an
        /// ItemList and appending it otherwise.
        /// </summary>
        public static void AddOrInsertItemList(List<object> BaseList, ItemList itemList)
        {
            bool proceed = true;
            int i;
            //Step One: Verify the 'ItemList's Item does not have a place in Any branch
            for (i = BaseList.Count; i-->0;)
            {
                var bItemList = BaseList[i] as ItemList;
                if (bItemList == null)
                    continue;

                // Items match by reference, because == on an interface type compares references;
                // breaking here leaves i at the match for step two, and a match with no children
                // adds nothing.
                if (bItemList.Item == itemList.Item)
                {
                    proceed = false;
                    break;
                }
            }
            //Success, add the item list because it does not exist in the base list at all.
            if (proceed)
            {
                BaseList.Add(itemList);
                return;
            }
            //Stepp Two: The Base Item exists in some branch.Verify if Child list contains Any item
            if (itemList.Children.Count > 0)
            {
                //The first child may itself be a further branch.
                if ((itemList.Children[0] is ItemList))
                {
                    //Insert Into The Branch
                    AddOrInsertItemList(((ItemList)BaseList[i]).Children, (ItemList)itemList.Children[0]);
                }
                else
                {
                    //Add into the branch
                    ((ItemList)BaseList[i]).Children.Add(itemList.Children[0]);
                }
            }
        }
    }
}
