using System.Collections.Generic;

namespace EVRALIX.Project.Views
{
    /// <summary>View details kept in ascending ID order.</summary>
    public sealed class SortedViewDetailsCollection
    {
        private readonly List<ViewDetails> list;

        public SortedViewDetailsCollection(int capacity) { list = new List<ViewDetails>(capacity); }

        public int Count => list.Count;

        /// <summary>Inserts the details after those with a lower or equal ID.</summary>
        public void SortByNodeID(ViewDetails details) => list.Insert(list.FindLastIndex(v => v.ID <= details.ID) + 1, details);

        /// <summary>The details at the sorted position, or null when there is none.</summary>
        public ViewDetails SortByNodeID(int index) => index >= 0 && index < list.Count ? list[index] : null;
    }
}
