/*
 * Builds suspect entries for a fault-isolation tree by climbing from a node through its parent
 * items. The climb stops at the first item whose ID appears in the root failure collection, or at
 * an item with no parent. FindSuspect resolves a node's parent and hands it to CreateSuspect.
 * CreateSuspect either wraps that ancestor as a SuspectItem or wraps it in a plain ItemList and
 * calls FindSuspect again one level higher. Each level's Children holds the node below it, so the
 * result is a chain from the suspect down to the starting node, which CollectSuspects merges into
 * a shared list.
 */
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Types;
using System.Collections.Generic;

namespace EVRALIX.Project.Design.Suspects
{
    /// <summary>
    /// An ItemList that also carries a probability range read from the item's attributes, an
    /// isolated failure probability and fault-group connections in both directions.
    /// </summary>
    internal class SuspectItem : ItemList
    {
        /// <summary>
        /// MinProbability comes from the "ApplicationLC" attribute and MaxProbability from
        /// "ApplicationHC". Each stays 0.0 when its attribute is absent or the item is neither an
        /// Item nor an ItemObject.
        /// </summary>
        public double MinProbability;
        public double MaxProbability;
        /// <summary>
        /// The IsolatedFailProb of a matching RepairItem, as passed in by the factory methods.
        /// </summary>
        public double FailProbability;
        public SuspectedConnectionCollection DownstreamConnections;
        public SuspectedConnectionCollection UpstreamConnections;
        public SuspectItem(IItemObject O, double prob, SuspectedConnectionCollection Downstream, SuspectedConnectionCollection Updstream) : base(O)
        {
            this.DownstreamConnections = Downstream;
            this.UpstreamConnections = Updstream;
            // This checks the Item set by the base constructor, but the attributes below are read
            // from O directly.
            if (Item == null || !(Item is Item) && !(Item is ItemObject))
            {
                MinProbability = MaxProbability = 0.0;
            }
            else
            {
                List<Attr> attrs = O.Attributes;
                if (attrs == null)
                {
                    MinProbability = MaxProbability = 0.0;
                }
                else
                {
                    // The loop runs from the end, so when a name appears twice, the attribute
                    // nearest the start of the list is assigned last and wins.
                    for (int i = attrs.Count - 1; i >= 0; i--)
                    {
                        string name = attrs[i].Template.Name;
                        if (name == "ApplicationLC")
                        {
                            MinProbability = attrs[i].GetDoubleValue();
                        }
                        else if (name == "ApplicationHC")
                        {
                            MaxProbability = attrs[i].GetDoubleValue();
                        }
                    }
                }
            }
            FailProbability = prob;
        }
        /// <summary>
        /// Returns null when N is neither an IParentItemObject nor an ItemList, or when N has no
        /// parent and is not an ItemList.
        /// </summary>
        public static SuspectItem FindSuspect(object N, RootFailureCollection RFC, SuspectedFailures Main)
        {
            double isolatedFailProb = 0.0;
            if (!(N is IParentItemObject) && !(N is ItemList))
            {
                return null;
            }
            IItemObject parentItemObject;
            // For a list, an Item uses ParentItemObject, and any other item is treated as an
            // ItemObject and uses ParentItem.
            if (N is IParentItemObject)
            {
                parentItemObject = ((IParentItemObject)N).ParentItemObject;
            }
            else
            {
                IItemObject inner = ((ItemList)N).Item;
                if (inner is Item)
                {
                    parentItemObject = inner.ParentItemObject;
                }
                else
                {
                    parentItemObject = ((ItemObject)inner).ParentItem;
                }
            }
            SuspectedConnectionCollection downStream = null;
            SuspectedConnectionCollection UpStream = null;
            // Any parent defers to CreateSuspect, which may call back here for the next level up.
            // This method builds a suspect directly only once the top of the chain is reached.
            if (parentItemObject != null)
            {
                return CreateSuspect(parentItemObject, N, RFC, Main);
            }
            if (!(N is ItemList))
            {
                return null;
            }
            ItemList list = (ItemList)N;
            IItemObject data = list.Item;
            // Defaults to 0.0 when no root failure matches, or when the match is not a
            // RepairItem.
            for (int j = RFC.Count - 1; j >= 0; j--)
            {
                // The search runs from the end, so when several root failures share the ID, the
                // last one in the collection decides.
                if (RFC[j].SuspectID == data.ID)
                {
                    if (RFC[j] is RepairItem)
                    {
                        isolatedFailProb = ((RepairItem)RFC[j]).IsolatedFailProb;
                    }
                    break;
                }
            }
            downStream = Main.DownstreamConnections.GetByFaultGroupID(data.ID);
            UpStream = Main.UpdstreamConnections.GetByFaultGroupID(data.ID);
            // The top-level suspect reuses the list's existing Children, which keeps the chain
            // built below it.
            return new SuspectItem(data, isolatedFailProb, downStream, UpStream)
            {
                Children = list.Children
            };
        }
        /// <summary>
        /// Returns a SuspectItem for D when RFC lists D's ID; otherwise it keeps climbing through
        /// FindSuspect.
        /// </summary>
        public static SuspectItem CreateSuspect(IItemObject D, object N, RootFailureCollection RFC, SuspectedFailures Main)
        {
            SuspectItem item;
            SuspectedConnectionCollection downStream = null;
            SuspectedConnectionCollection updstream = null;
            if (RFC.ContainsSuspect(D.ID))
            {
                double prob = 0.0;
                for (int i = RFC.Count - 1; i >= 0; i--)
                {
                    if (RFC[i].SuspectID == D.ID)
                    {
                        // A match that is not a RepairItem stops the search and leaves prob at
                        // 0.0.
                        if (!(RFC[i] is RepairItem))
                        {
                            break;
                        }
                        prob = ((RepairItem)RFC[i]).IsolatedFailProb;
                        break;
                    }
                }
                downStream = Main.DownstreamConnections.GetByFaultGroupID(D.ID);
                updstream = Main.UpdstreamConnections.GetByFaultGroupID(D.ID);
                item = new SuspectItem(D, prob, downStream, updstream);
                item.Item = D;
                if (N != null)
                {
                    // N becomes the child that links this suspect to the level below.
                    item.Children.Add(N);
                }
                return item;
            }
            // D is not a suspect, so it becomes an intermediate link. For example, N under D under
            // P, with only P listed, yields P, then D, then N, after FindSuspect climbs from D.
            ItemList list = new ItemList(D);
            if (N != null)
            {
                list.Children.Add(N);
            }
            return FindSuspect(list, RFC, Main);
        }
        /// <summary>
        /// Items are matched with ==. An unmatched Child is appended whole, and a matched one
        /// contributes only its first child. For example, merging A, B, y into a Parent holding A,
        /// B, x leaves B with children x and y.
        /// </summary>
        public static void CollectSuspects(List<object> Parent, ItemList Child)
        {
            if (Parent == null || Child == null)
            {
                return;
            }
            bool found = false;
            int i = Parent.Count - 1;
            for (; i >= 0; i--)
            {
                ItemList list = Parent[i] as ItemList;
                if (list != null && list.Item == Child.Item)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                Parent.Add(Child);
                return;
            }
            // A matched Child with no children adds nothing, so a repeated entry is dropped.
            if (Child.Children.Count > 0)
            {
                ItemList match = (ItemList)Parent[i];
                // A nested list recurses one level down into the match's children, while a leaf is
                // appended to them without any duplicate check.
                if (Child.Children[0] is ItemList)
                {
                    CollectSuspects(match.Children, (ItemList)Child.Children[0]);
                }
                else
                {
                    match.Children.Add(Child.Children[0]);
                }
            }
        }
    }
}
