using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Serialization;

namespace EVRALIX.Collections
{
    /// <summary>
    /// A list of IDs kept in ascending order without repeats. Every change raises
    /// <see cref="CollectionChanged"/>. Only AddExpand and ImportWithoutUpdate append as-is (fast
    /// import); MakeStrict restores the order afterwards.
    /// </summary>
    public class SortedIntList : IEnumerable<int>, IDSISerializer, IDisposable
    {
        private readonly List<int> items;

        public SortedIntList() { items = new List<int>(); }

        public SortedIntList(SortedIntList other) { items = new List<int>(other.items); }

        public event EventHandler CollectionChanged;
        public event EventHandler UpdateStateChanged { add { CollectionChanged += value; } remove { CollectionChanged -= value; } }
        public event EventHandler ItemsChanged { add { CollectionChanged += value; } remove { CollectionChanged -= value; } }

        private void OnChanged() => CollectionChanged?.Invoke(this, EventArgs.Empty);

        public int Count => items.Count;

        public int this[int index]
        {
            get { return items[index]; }
        }

        public int ValueAtIndex(int index) => items[index];
        public int GetItem(int index) => items[index];

        public IEnumerator<int> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        /// <summary>Adds the value at its sorted place; false (and no change) when it is already there.</summary>
        public bool Add(int value)
        {
            int index = items.BinarySearch(value);
            if (index >= 0)
                return false;
            items.Insert(~index, value);
            OnChanged();
            return true;
        }

        public bool AddUniqueItem(int value) => Add(value);
        public bool AddSortedUnique(int value) => Add(value);
        public bool Set(int value) => Add(value);
        public bool Insert(int value) => Add(value);

        public void AddRange(IEnumerable<int> values)
        {
            bool changed = false;
            foreach (int value in values)
            {
                int index = items.BinarySearch(value);
                if (index < 0)
                {
                    items.Insert(~index, value);
                    changed = true;
                }
            }
            if (changed)
                OnChanged();
        }

        /// <summary>Appends without keeping order, for bulk import; call MakeStrict when done.</summary>
        public void AddExpand(int value) => items.Add(value);
        public void ImportWithoutUpdate(int value) => AddExpand(value);

        /// <summary>Sorts and removes repeats after AddExpand.</summary>
        public void MakeStrict()
        {
            items.Sort();
            for (int i = items.Count - 1; i > 0; i--)
                if (items[i] == items[i - 1])
                    items.RemoveAt(i);
        }

        public void Sort() => MakeStrict();
        public void Normalize() => MakeStrict();

        /// <summary>Drops the 0 entries that stand for IDs the import could not resolve, and restores order.</summary>
        public void RemoveMissingItems()
        {
            MakeStrict();
            if (items.Remove(0))
                OnChanged();
        }

        public void EnsureIdsExist() => RemoveMissingItems();

        public bool Contains(int value) => items.BinarySearch(value) >= 0;
        public bool HasSortedValue(int value) => Contains(value);
        public bool ContainsKey(int value) => Contains(value);
        public bool Exists(int value) => Contains(value);

        public bool IsNull() => items.Count == 0;

        public bool Remove(int value)
        {
            int index = items.BinarySearch(value);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
            OnChanged();
        }

        /// <summary>Removes every value that is in the other list.</summary>
        public void Sub(SortedIntList other)
        {
            if (items.RemoveAll(other.Contains) > 0)
                OnChanged();
        }

        /// <summary>How many values both lists hold.</summary>
        public int IntersectCount(SortedIntList other)
        {
            int count = 0;
            foreach (int value in items)
                if (other.Contains(value))
                    count++;
            return count;
        }

        public void Clear()
        {
            if (items.Count == 0)
                return;
            items.Clear();
            OnChanged();
        }

        public void TrimExcess() => items.TrimExcess();

        /// <summary>Drops the values and the subscribers.</summary>
        public void Dispose()
        {
            items.Clear();
            CollectionChanged = null;
        }

        public override bool Equals(object obj)
        {
            SortedIntList other = obj as SortedIntList;
            if (other == null || other.items.Count != items.Count)
                return false;
            for (int i = 0; i < items.Count; i++)
                if (items[i] != other.items[i])
                    return false;
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (int value in items)
                hash = hash * 31 + value;
            return hash;
        }

        #region Reading and writing

        /// <summary>The count, then the values in order; a null list is written as empty.</summary>
        public static int Write(ProjectWriter writer, SortedIntList list)
        {
            int size = writer.Write(list == null ? 0 : list.Count);
            if (list != null)
                foreach (int value in list.items)
                    size += writer.Write(value);
            return size;
        }

        public static SortedIntList Read(ProjectReader reader)
        {
            SortedIntList list = new SortedIntList();
            list.ReadFrom(reader);
            return list;
        }

        /// <summary>Replaces the contents with what Write wrote, keeping the sorted-unique rule.</summary>
        internal void ReadFrom(ProjectReader reader)
        {
            int count = reader.ReadInt32();
            items.Clear();
            for (int i = 0; i < count; i++)
                items.Add(reader.ReadInt32());
            MakeStrict();
        }

        public int WriteEmbedded(ProjectWriter writer) => Write(writer, this);

        void IDSISerializer.Read(ProjectReader reader) => ReadFrom(reader);
        int IDSISerializer.Write(ProjectWriter writer) => Write(writer, this);

        #endregion
    }
}
