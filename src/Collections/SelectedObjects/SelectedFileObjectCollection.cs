/*
 * Keeps FileObjects in a list ordered by FilenameHash, so membership, insertion and removal can
 * use a binary search instead of a full scan. Contains, TryInsertSorted and Remove each find the
 * lower bound for the object's hash. They then check the entries with that hash by reference
 * identity, so two distinct objects with equal filenames are separate entries. That ordering must
 * hold before any of them is called: TryInsertSorted and Sort keep it, and AddRangeSorted restores
 * it by re-sorting, while Add only appends and leaves ordering to a later Sort.
 */
namespace EVRALIX.Collections.SelectedObjects
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class SelectedFileObjectCollection : IEnumerable<FileObject>, IEnumerable
    {
        /// <summary>
        /// Sorted ascending by FilenameHash. Objects with equal hashes are in no particular order
        /// among themselves.
        /// </summary>
        private List<FileObject> _list;

        public SelectedFileObjectCollection()
        {
            this._list = new List<FileObject>();
        }

        public bool Contains(FileObject fob)
        {
            int hashcode = fob.FilenameHash;
            int count = this._list.Count;
            int low = 0;
            // high starts at count, not count - 1, so low can end at count when every stored hash
            // is smaller than the target.
            int high = count;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (this._list[mid].FilenameHash < hashcode)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            // low is the first index whose hash is not less than the target. For example, hashes
            // [3,5,5,8] with target 5 give low 1, and the loops below then check the neighbours
            // that also have hash 5.
            if (low < count && object.ReferenceEquals(this._list[low], fob))
            {
                return true;
            }
            int before = low - 1;
            while (before >= 0 && this._list[before].FilenameHash == hashcode)
            {
                if (object.ReferenceEquals(this._list[before], fob))
                {
                    return true;
                }
                before--;
            }
            int after = low + 1;
            while (after < count && this._list[after].FilenameHash == hashcode)
            {
                if (object.ReferenceEquals(this._list[after], fob))
                {
                    return true;
                }
                after++;
            }
            return false;
        }

        /// <summary>
        /// Returns false without changing the list when fob is already stored by reference.
        /// Otherwise it inserts at the lower bound, ahead of any existing equal hashes: with hashes
        /// [3,5,8], hash 5 goes to index 1, while hash 9 gives low 3, equal to count, so it is
        /// appended.
        /// </summary>
        public virtual bool TryInsertSorted(FileObject fob)
        {
            int hashcode = fob.FilenameHash;
            int count = this._list.Count;
            int low = 0;
            int high = count;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (this._list[mid].FilenameHash < hashcode)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            if (low < count && object.ReferenceEquals(this._list[low], fob))
            {
                return false;
            }
            int before = low - 1;
            while (before >= 0 && this._list[before].FilenameHash == hashcode)
            {
                if (object.ReferenceEquals(this._list[before], fob))
                {
                    return false;
                }
                before--;
            }
            int after = low + 1;
            while (after >= 0 && after < count && this._list[after].FilenameHash == hashcode)
            {
                if (object.ReferenceEquals(this._list[after], fob))
                {
                    return false;
                }
                after++;
            }
            if (low >= count)
            {
                this._list.Add(fob);
            }
            else
            {
                this._list.Insert(low, fob);
            }
            return true;
        }

        public int Capacity
        {
            get
            {
                return this._list.Capacity;
            }
            set
            {
                this._list.Capacity = value;
            }
        }

        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        public FileObject this[int index]
        {
            get
            {
                return this._list[index];
            }
        }

        public virtual void AddRangeSorted(IEnumerable<FileObject> collection)
        {
            // Appends everything first and then sorts once, which costs one O(n log n) sort rather
            // than a search and a shift per item.
            this._list.AddRange(collection);
            this.Sort();
        }

        /// <summary>
        /// Appends without sorting. The binary searches in Contains, TryInsertSorted and Remove
        /// rely on ordering that only Sort brings back.
        /// </summary>
        public virtual void Add(FileObject fob)
        {
            this._list.Add(fob);
        }

        public void Sort()
        {
            Comparison<FileObject> comparison = (o1, o2) => o1.FilenameHash.CompareTo(o2.FilenameHash);
            this._list.Sort(comparison);
        }

        public virtual bool Remove(FileObject fob)
        {
            int hashCode = fob.FilenameHash;
            int count = this._list.Count;
            int low = 0;
            int high = count;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (this._list[mid].FilenameHash < hashCode)
                {
                    low = mid + 1;
                }
                else
                {
                    high = mid;
                }
            }
            // Removal uses reference identity, so only this exact instance is removed even when
            // another object shares its hash. A false result means it was not found.
            if (low < count && object.ReferenceEquals(this._list[low], fob))
            {
                this._list.RemoveAt(low);
                return true;
            }
            int before = low - 1;
            while (before >= 0 && this._list[before].FilenameHash == hashCode)
            {
                if (object.ReferenceEquals(this._list[before], fob))
                {
                    this._list.RemoveAt(before);
                    return true;
                }
                before--;
            }
            int after = low + 1;
            while (after < count && this._list[after].FilenameHash == hashCode)
            {
                if (object.ReferenceEquals(this._list[after], fob))
                {
                    this._list.RemoveAt(after);
                    return true;
                }
                after++;
            }
            return false;
        }

        public virtual void Clear()
        {
            this._list.Clear();
        }

        public IEnumerator<FileObject> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        /// <summary>
        /// Uses the same ordering as the lambda in Sort: ascending FilenameHash.
        /// </summary>
        internal static int CompareByFilenameHash(FileObject obj1, FileObject obj2)
        {
            return obj1.FilenameHash.CompareTo(obj2.FilenameHash);
        }
    }
}
