/*
 * Groups child objects under one IItemObject and reorders them in place, either by failure
 * probability or by name. Children starts as an empty list, so HasChildren is false until
 * something is added. Both sort methods hand a private comparison to List.Sort. Each comparison
 * branches on the runtime type of the first argument, SuspectItem or FailureItem, and casts the
 * second argument to that same type, so a list is expected to hold one kind of item.
 */
#region Namespaces

using System;
using System.Collections.Generic;

#endregion

namespace EVRALIX.Project.Design.Suspects
{
    internal class ItemList
    {
        #region Constructors

        public ItemList(IItemObject item)
        {
            this.Item = item;
            Children = new List<object>();
        }

        #endregion

        #region IProperties

        public IItemObject Item;
        public List<object> Children;
        public bool HasChildren => Children != null && Children.Count > 0;

        #endregion

        #region IMethods

        public void SortByProbability()
        {
            Children.Sort(ProbabilityComparison);
        }

        private int ProbabilityComparison(object c1, object c2)
        {
            if (c1 == null) return c2 == null ? 1 : 0;
            if (c2 == null) return -1;

            var result = 1;
            if (c1 is SuspectItem)
            {
                // The operands are swapped so that higher probabilities sort first: with 0.5 and
                // 0.2, the 0.5 item comes before the 0.2 item. Equal probabilities fall back to
                // ordinal name order.
                result = ((SuspectItem) c2).FailProbability.CompareTo(((SuspectItem) c1).FailProbability);
                if (result == 0)
                    result = String.CompareOrdinal(((SuspectItem) c1).Item.Name, ((SuspectItem) c2).Item.Name);
            }
            else if (c1 is FailureItem)
            {
                double rfp = ((FailureItem) c2).RelativeFailProb;
                result = rfp.CompareTo(((FailureItem) c1).RelativeFailProb);

                if (result == 0)
                    result = String.CompareOrdinal(((FailureItem) c1).Name, ((FailureItem) c2).Name);
            }

            return result;
        }

        public void SortByName()
        {
            Children.Sort(NameCaparison);
        }

        private int NameCaparison(object c1, object c2)
        {
            if (c1 == null) return c2 == null ? 1 : 0;
            if (c2 == null) return -1;

            var result = 1;
            if (c1 is SuspectItem)
                return String.CompareOrdinal(((SuspectItem) c1).Item.Name, ((SuspectItem) c2).Item.Name);

            if (c1 is FailureItem) return String.CompareOrdinal(((FailureItem) c1).Name, ((FailureItem) c2).Name);

            return result;
        }

        #endregion
    }
}
