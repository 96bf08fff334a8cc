/*
 * Groups objects into buckets keyed by a hash of their ID list, with buckets sorted by hash code.
 * AddObject hashes an object's IDList and puts the object into the matching bucket or a new one.
 * FindBySortedIds hashes the given ids the same way, finds the bucket, and lets the bucket pick
 * the matching objects.
 */
using System.Collections.Generic;

namespace EVRALIX.Project.IDs
{
    internal class SortedIIDHashList
    {
        private List<IIDHashList> _list;


        public SortedIIDHashList()
        {
            this._list = new List<IIDHashList>();
        }

        /// <summary>
        /// The binary searches need _list in ascending HashCode order; this sort restores that
        /// order.
        /// </summary>
        public void SortHashLists()
        {
            _list.Sort((a, b) => a.HashCode.CompareTo(b.HashCode));
        }



        public void AddObject(IIDListObject item)
        {
            // Doesn't Have Secondary IDs, skip
            if (item.IDList.Count == 0) { return; }

            int hash = IDListHash.Compute(item.IDList);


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

            // Objects whose ID lists hash alike share a bucket, even when the lists themselves
            // differ.
            if (l < _list.Count && _list[l].HashCode == hash)
            {
                _list[l].IDObjects.Add(item);
                return;
            }

            if (l >= _list.Count)
            {
                _list.Add(new IIDHashList(item, hash));
            }
            else
            {
                _list.Insert(l, new IIDHashList(item, hash));
            }

        }



        /// <summary>
        /// Both this method and AddObject must use IDListHash.Compute, or equal lists would land in
        /// different buckets.
        /// </summary>
        public List<IIDListObject> FindBySortedIds(EVRALIX.Collections.SortedIntList ids)
        {
            int hash = IDListHash.Compute(ids);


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
                // The bucket's GetMatchingObjects does the final selection, so a shared hash alone
                // does not decide the result.
                return _list[l].GetMatchingObjects(ids);
            }

            // Returns a new empty list, never null, when no bucket has this hash.
            return new List<IIDListObject>();
        }
    }
}
