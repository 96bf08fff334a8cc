using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.IDs
{
    /// <summary>
    /// Items kept ascending by ID, one item per ID, so lookups binary search. The indexer looks up
    /// by ID and gives null on a miss; positional access goes through List.
    /// </summary>
    public class SortedIIDListBase<T> : IEnumerable<T> where T : class, IID
    {
        public List<T> List { get; private set; }

        public SortedIIDListBase() { List = new List<T>(); }

        public SortedIIDListBase(int capacity) { List = new List<T>(capacity); }

        /// <summary>
        /// The items are sorted into a new list; of several items with one ID the first is kept.
        /// </summary>
        public SortedIIDListBase(List<T> collection) : this(collection.Count)
        {
            foreach (T item in collection) InsertSorted(item);
        }

        public static implicit operator List<T>(SortedIIDListBase<T> list) { return list.List; }

        public int Count { get { return List.Count; } }

        public int Capacity { get { return List.Capacity; } set { List.Capacity = value; } }

        public T this[int id] { get { return FindByID(id); } }

        /// <summary>
        /// Lower-bound binary search: the index of the item with this ID, or the bitwise complement
        /// of the index where it would go, as List.BinarySearch gives it.
        /// </summary>
        private int IndexOfID(int id)
        {
            int l = 0;
            int r = List.Count;
            while (l < r)
            {
                int m = l + ((r - l) / 2);
                if (List[m].ID < id)
                    l = m + 1;
                else
                    r = m;
            }
            return (l < List.Count && List[l].ID == id) ? l : ~l;
        }

        /// <summary>
        /// Returns false, and leaves the list as it was, when an item with the same ID is there.
        /// </summary>
        public virtual bool InsertItem(T item) { return InsertSorted(item); }

        private bool InsertSorted(T item)
        {
            // Items read in ID order go on the end without a search.
            if (List.Count == 0 || List[List.Count - 1].ID < item.ID)
            {
                List.Add(item);
                return true;
            }
            int index = IndexOfID(item.ID);
            if (index >= 0) return false;
            List.Insert(~index, item);
            return true;
        }

        public bool Add(T item) { return InsertItem(item); }

        public void Add(SortedIIDListBase<T> items) { AddRange(items); }

        public void AddRange(T item) { InsertItem(item); }

        public virtual void AddRange(IEnumerable<T> collection)
        {
            foreach (T item in collection) InsertItem(item);
        }

        /// <summary>
        /// Removes the item stored under item's ID; false when there is none.
        /// </summary>
        public virtual bool Remove(T item)
        {
            int index = IndexOfID(item.ID);
            if (index < 0) return false;
            List.RemoveAt(index);
            return true;
        }

        public virtual void Clear() { List.Clear(); }

        public void TrimExcess() { List.TrimExcess(); }

        /// <summary>
        /// Reorders the items in place; ID lookups need ID order, so use this only on a list that
        /// is read by enumeration afterwards.
        /// </summary>
        public void Sort(Comparison<T> comparison) { List.Sort(comparison); }

        /// <summary>
        /// The item with this ID, or null.
        /// </summary>
        public T FindByID(int id)
        {
            int index = IndexOfID(id);
            return index >= 0 ? List[index] : null;
        }

        public T Find(int id) { return FindByID(id); }
        public T FindById(int id) { return FindByID(id); }
        public T FindByIDOrDefault(int id) { return FindByID(id); }
        public T FindItem(int id) { return FindByID(id); }
        public T FindAspect(int id) { return FindByID(id); }
        public T FindByKey(int id) { return FindByID(id); }
        public T FirstItemWithID(int id) { return FindByID(id); }
        public T First(int id) { return FindByID(id); }
        public T Get(int id) { return FindByID(id); }
        public T GetByID(int id) { return FindByID(id); }
        public T GetById(int id) { return FindByID(id); }
        public T GetItem(int id) { return FindByID(id); }
        public T GetItemByID(int id) { return FindByID(id); }
        public T GetItemByGuid(int id) { return FindByID(id); }
        public T GetOrDefault(int id) { return FindByID(id); }
        public T TryGetValue(int id) { return FindByID(id); }
        public T getID(int id) { return FindByID(id); }
        public T GetAspect(int id) { return FindByID(id); }
        public T GetFunction(int id) { return FindByID(id); }
        public T GetFunctionByID(int id) { return FindByID(id); }
        public T GetIoObject(int id) { return FindByID(id); }
        public T GetNet(int id) { return FindByID(id); }
        public T GetObject(int id) { return FindByID(id); }
        public T GetSuspect(int id) { return FindByID(id); }
        public T GetSymbol(int id) { return FindByID(id); }
        public T AssertFromFunctionID(int id) { return FindByID(id); }
        public T AssertFromNetID(int id) { return FindByID(id); }

        /// <summary>
        /// The first item, in ID order, with this name (ordinal comparison), or null.
        /// </summary>
        public T GetByName(string name)
        {
            foreach (T item in List)
            {
                if (string.Equals(item.Name, name, StringComparison.Ordinal)) return item;
            }
            return null;
        }

        public IEnumerator<T> GetEnumerator() { return List.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return List.GetEnumerator(); }
    }
}
