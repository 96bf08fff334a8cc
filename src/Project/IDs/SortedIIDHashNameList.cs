/*
 * Groups IID items into buckets keyed by a hash of their Name, with buckets sorted by hash code.
 * AddOrMerge hashes the name and either adds the item to the bucket with that hash or inserts a
 * new bucket at the sorted position. FindByName hashes the query the same way, then asks the
 * bucket to pick the item by its full name.
 */
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.IDs
{
    internal class SortedIIDHashNameList<T>
        where T: IID
    {
        private List<IIDHashCollection> _list;

        public SortedIIDHashNameList()
        {
            this._list = new List<IIDHashCollection>();
        }

        /// <summary>
        /// The binary searches need _list in ascending HashCode order; this sort restores that
        /// order.
        /// </summary>
        public void SortHashCollections()
        {
            _list.Sort((a, b) => a.HashCode.CompareTo(b.HashCode));
        }

        public void AddOrMerge(T item)
        {
            int hash = StringHasher.Hash(item.Name);
            
            // Binary Searching
            int l = 0;
            int r = _list.Count;;


            // Binary Searching
            while (l < r)
            {
                int m = l + ((r - l) / 2);
                if (_list[m].HashCode < hash)
                {
                    l = m + 1;
                }
                else
                {
                    r = m;
                }
            }

            // An existing bucket takes the item through AddIID. This covers different names that
            // hash alike as well as repeated names.
            if (l < _list.Count && _list[l].HashCode == hash)
            {
                _list[l].AddIID(item);
                return;
            }

            if (l >= _list.Count)
            {
                _list.Add(new IIDHashCollection(item, hash));
            }
            else
            {
                _list.Insert(l, new IIDHashCollection(item, hash));
            }

        }


        /// <summary>
        /// The caller must pass the same name string that was stored, since StringHasher.Hash
        /// decides which bucket is searched.
        /// </summary>
        public T FindByName(string name)
        {
            int hash = StringHasher.Hash(name);


            // Binary Searching
            int l = 0;
            int r = _list.Count;

            while (l < r)
            {
                int m = l + ((r - l) / 2);
                if (_list[m].HashCode < hash)
                {
                    l = m + 1;
                }
                else
                {
                    r = m;
                }
            }



			// Finding Right Hash Bucket
            if (l < _list.Count && _list[l].HashCode == hash)
            {
                // FindIID returns a value that is cast to T here.
                return (T)_list[l].FindIID(name);
            }

            // Returns default(T) when no bucket has the hash. For reference types this is null.
            return default(T);
        }
    }
}
