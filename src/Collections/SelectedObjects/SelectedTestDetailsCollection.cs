/*
 * Keeps TestGroup objects in a private list ordered ascending by ID, so that Contains, FindById,
 * InsertSorted and Remove can find an item with a lower-bound binary search. The order holds only
 * while items arrive through InsertSorted or AddRangeAndSort, or after Sort is called. Add appends
 * at the end without reordering, so Sort must run before the next lookup by ID. FindByName ignores
 * the order and scans linearly, and the indexer and enumeration give items in list order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using EVRALIX.IO;
using EVRALIX.Collections;
using EVRALIX.Project.Tests;

namespace EVRALIX.Collections.SelectedObjects
{
    public class SelectedTestDetailsCollection : IEnumerable<TestDetails>
    {
        /// <summary>
        /// Holds the items in the same positions the indexer and the enumerator expose.
        /// </summary>
        private List<TestDetails> _list;

        public SelectedTestDetailsCollection()
        {
            _list = new List<TestDetails>();
        }

        public TestDetails this[int index] 
        {
            get { return _list[index]; }
        }

        // --------------------------
        // Binary search 
        // --------------------------

        public bool Contains(int id)
        {
            int iMid;
            int iLow = 0;
            int iHigh = _list.Count();

            // Lower-bound search over the half-open range [iLow, iHigh) that stops at the first
            // index whose ID is not less than id. For IDs [2,5,5,9] and id 5, iHigh goes 4→2→1,
            // then iLow becomes 1, the first 5; for id 7 it ends at index 3 (ID 9), which fails
            // the equality test below.
            while (iLow < iHigh)
            {
                // Adding half the difference to iLow, rather than computing (iLow + iHigh) / 2,
                // keeps the sum from overflowing int.
                iMid = iLow + ((iHigh - iLow) >> 1);
                if (_list[iMid].ID < id)
                {
                    iLow = iMid + 1;
                }
                else
                {
                    iHigh = iMid;
                }
            }

            // iLow equals Count when the list is empty or id exceeds every ID, so the bounds check
            // has to come before the indexing.
            if ((iLow < _list.Count()) && (_list[iLow].ID == id)) return true;
            return false;
        }

        public bool Contains(TestDetails obj)
        {
            // Throws NullReferenceException when obj is null, and matches any item with the same
            // ID, not only obj itself.
            return Contains(obj.ID);
        }

        /// <summary>
        /// Returns null if not found.
        /// </summary>
        public TestDetails FindById(int id)
        {
            // Uses the same lower-bound search as Contains(int), so with duplicate IDs the match
            // at the lowest index is returned.
            int iMid;
            int iLow = 0;
            int iHigh = _list.Count();

            while (iLow < iHigh)
            {
                iMid = iLow + ((iHigh - iLow) >> 1);
                if (_list[iMid].ID < id)
                {
                    iLow = iMid + 1;
                }
                else
                {
                    iHigh = iMid;
                }
            }

            if ((iLow < _list.Count()) && (_list[iLow].ID == id)) return _list[iLow];
            return null;
        }

        /// <summary>
        /// Returns null if not found
        /// </summary>
        public TestDetails FindByName(string name)
        {
            int i;
            // Linear scan in list order where the first Name equal to name wins; i reaching Count
            // means no item matched.
            for (i = 0; i < _list.Count(); i++)
            {
                if (_list[i].Name.Equals(name)) break;
            }
            if (i == _list.Count()) return null;
            return _list[i];
        }

        public int Count
        {
            get { return _list.Count(); }
        }

        /// <summary>
        /// List throws ArgumentOutOfRangeException if this is set below Count; raising it only
        /// reserves space.
        /// </summary>
        public int Capacity
        {
            get { return _list.Capacity; }
            set { _list.Capacity = value; }
        }


        // --------------------------
        // Binary insert 
        // --------------------------
        public virtual bool InsertSorted(TestDetails obj)
        {
            // Throws when obj is null; the search finds the first position whose ID is not less
            // than obj.ID, and inserting there keeps ascending order.
            int id = obj.ID;

            int iMid;
            int iLow = 0;
            int iHigh = _list.Count();

            while (iLow < iHigh)
            {
                iMid = iLow + ((iHigh - iLow) >> 1);
                if (_list[iMid].ID < id)
                {
                    iLow = iMid + 1;
                }
                else
                {
                    iHigh = iMid;
                }
            }

            // Only the item at that position is compared with obj using ==; when they match,
            // nothing is inserted and false is returned.
            if ((iLow < _list.Count()) && (_list[iLow] == obj)) return false;

            // iLow equals Count when the list is empty or obj.ID exceeds every ID, so obj is
            // appended at the end.
            if (iLow >= _list.Count())
            {
                _list.Add(obj);
            }
            else
            {
                _list.Insert(iLow, obj);
            }

            return true;
        }

        public virtual void AddRangeAndSort(IEnumerable<TestDetails> list)
        {
            // Appends every item and then re-sorts the whole list, which restores the order the
            // binary searches depend on.
            _list.AddRange(list);
            Sort();

        }

        public virtual void Add(TestDetails obj)
        {
            // Appends without sorting, so call Sort before using Contains, FindById, InsertSorted
            // or Remove.
            _list.Add(obj);
        }

        // --------------------------
        // Sort 
        // --------------------------
      
        public void Sort()
        {
            // List.Sort is not stable, so items that share an ID may change their relative order.
            _list.Sort(
                    delegate (TestDetails o1, TestDetails o2)
                    {
                        return CompareIIDByID(o1, o2);
                    }
                ); 
            
        }



        // --------------------------
        // Removal. 
        // --------------------------
        public virtual bool Remove(TestDetails obj)
        {
            // Removes only when the item at the lower-bound position == obj. For IDs [3,8] and an
            // obj with ID 5, the search stops at index 1 (ID 8) and false is returned.
            int id = obj.ID;

            int iMid;
            int iLow = 0;
            int iHigh = _list.Count();

            while (iLow < iHigh)
            {
                iMid = iLow + ((iHigh - iLow) >> 1);
                if (_list[iMid].ID < id)
                {
                    iLow = iMid + 1;
                }
                else
                {
                    iHigh = iMid;
                }
            }

            if ((iLow < _list.Count()) && (_list[iLow] == obj))
            {
                _list.RemoveAt(iLow);
                return true;
            }
            return false;
        }

        public virtual  void Clear()
        {
            _list.Clear();
        }



        public IEnumerator<TestDetails> GetEnumerator()
        {
            return _list.GetEnumerator();
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Used for sorting (in ascending order) 
        /// </summary>
        internal static int CompareIIDByID(TestDetails obj1, TestDetails obj2)
        {
            // Gives a negative, zero or positive result as obj1.ID is less than, equal to or
            // greater than obj2.ID; int.CompareTo cannot overflow as a subtraction could.
            return obj1.ID.CompareTo(obj2.ID);
        }
    }



}
