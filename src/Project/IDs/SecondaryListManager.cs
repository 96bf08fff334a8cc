/*
 * Collects references grouped by integer ID in a list kept ascending by ID with one entry per ID.
 * Adding a reference for an ID that is already present appends it to that entry instead of
 * creating a new one. Lookups use the same lower-bound binary search, and enumeration walks the
 * entries in ID order. IDChecker stores a reference string and derives from it an integer form and
 * a parse flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project.Design;

namespace EVRALIX.Project.IDs
{
    internal class SortedSecondaryIDObjectReference<T1, T2>
        : IEnumerable<SecondaryIDObjectReference<T1, T2>>
        where T1 : class, IID, EVRALIX.Serialization.IDSISerializer, new()
        where T2 : class, new()
    {
        #region PROPERTIES
        /// <summary>
        /// The list holds one entry per ID in ascending ID order, and FindReference relies on that
        /// order.
        /// </summary>
        private List<SecondaryIDObjectReference<T1, T2>> _list;
        #endregion
        #region METHODS
        public SortedSecondaryIDObjectReference()
        {
            _list = new List<SecondaryIDObjectReference<T1, T2>>();
        }

        /// <summary>
        /// The first call for an id creates an entry through the constructor; later calls for that
        /// id pass offset, length, key and scope to the existing entry's References.Add.
        /// </summary>
        public void AddReference(int id, int offset, int length, T1 key, T2 scope)
        {
            // find insert point and insert
            int min = 0;
            int max = _list.Count; // easier with last and not length
            while (min < max)
            {
                int index = min + ((max - min) / 2);
                if (_list[index].ID < id)
                    min = index + 1;
                else
                    max = index;
            }
            // check for item found
            if (min < _list.Count)
                if (_list[min].ID == id)
                {
                    // add to existing reference (item was already found earlier)
                    _list[min].References.Add(offset, length, key, scope);
                    // This return stops the found case from falling through and inserting a second
                    // entry with the same ID.
                    return;
                }
            // item not found
            if (min >= _list.Count)
                _list.Add(new SecondaryIDObjectReference<T1, T2>(id, offset, length, key, scope));
            else
                _list.Insert(min, new SecondaryIDObjectReference<T1, T2>(id, offset, length, key, scope));
        }

        /// <summary>
        /// Returns null when no entry has exactly this ID.
        /// </summary>
        public SecondaryIDObjectReference<T1, T2> FindReference(int id)
        {
            int min = 0;
            int max = _list.Count;
            while (min < max)
            {
                int index = min + ((max - min) / 2);
                if (_list[index].ID < id)
                    min = index + 1; // not inclusive
                else
                    max = index; // max length not inclusive 
            }
            if (min < _list.Count)
                if (_list[min].ID == id)
                    return _list[min];
            return null;
        }
        #endregion

        #region IEnumerable<SecondaryIDObjectReference<T1,T2>> Members

        /// <summary>
        /// Every enumerator here comes from the list, so entries arrive in ascending ID order, and
        /// adding a reference that inserts a new entry during enumeration makes List&lt;T&gt;'s
        /// enumerator throw.
        /// </summary>
        public IEnumerator<SecondaryIDObjectReference<T1, T2>> GetTypedEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator<SecondaryIDObjectReference<T1, T2>> IEnumerable<SecondaryIDObjectReference<T1, T2>>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion
    }
    internal class IDChecker
    {
        private string diagMLID;
        public string DiagMLID
        {
            get
            {
                return this.diagMLID;
            }
            set
            {
                this.diagMLID = value;
                int parse;
                // CanParse is assigned inside the condition. A null or non-numeric value sets
                // IntID to -1, but "-1" also parses to -1, so only CanParse tells the cases apart.
                if (this.CanParse = int.TryParse(value, out parse))
                {
                    this.IntID = parse;
                }
                else
                {
                    this.IntID = -1;
                }
                // Every assignment resets IsUsed, even when the same string is set again.
                this.IsUsed = false;
            }

        }
        public int IntID { get; set; }
        public bool IsUsed { get; set; }
        public bool CanParse { get; set; }
        public IDChecker(string diagmlRef)
        {
            // The constructor goes through the setter so that IntID, CanParse and IsUsed are set
            // from the start.
            this.DiagMLID = diagmlRef;
        }
    }

}
