/*
 * Keeps FunctionChildren entries in a list ordered by ascending ParentID with one entry per
 * parent, so every lookup and insert shares the same lower-bound binary search. AddChild is the
 * only path that grows the list. It either adds to an existing parent's Children or inserts a new
 * entry at the searched index, which preserves the order. Handlers attached through Changed run
 * after an add that changed something.
 */
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Design
{
    public class SortedFunctionChildrenCollection
    {

        //Event Handler object.
        private EventHandler CollectionChanged;
		
		private List<FunctionChildren> _list;

        public int Count => _list.Count;

        public int Capacity
        {
            get { return _list.Capacity; }
            set { _list.Capacity = value; }
        } 

        public SortedFunctionChildrenCollection()
        {
            _list = new List<FunctionChildren>();
        }


        //return true if the ParentFunctionChildrenCollection contains parentID.
        public bool IsParentMissing(int pID)
        {
            var length = _list.Count;
            var low = 0;
            var high = length;

            // This is a lower-bound search over the half-open range [low, high): it ends at the
            // first index whose ParentID is not below pID, or at Count if none is.
            while (low != high)
            {
                var mid = low + (high - low) / 2;
                if (_list[mid].ParentID < pID)
                    low = mid + 1;
                else
                    high = mid;
            }

            return (low < length && _list[low].ParentID == pID);
        }

        public FunctionChildren FindForFunction(Function f)
        {
            return FindByParentId(f.ID);
        }

        public FunctionChildren FindByParentId(int fID)      
        {
            int length = _list.Count;
            int low = 0;
            int high = length;

            while (low != high)
            {
                int mid = low + (high - low) / 2;
                if (_list[mid].ParentID < fID)
                    low = mid + 1;
                else
                    high = mid;
            }

            if (low < length && _list[low].ParentID == fID)
            {
                return _list[low];
            }

            return null;
        }


        //Add a function-child relationship in this collection.

        public bool AddChild(int parentID, int childID)
        {
            int length = _list.Count;
            int low = 0;
            int high = length;

            while (low != high)
            {
                int mid = low + (high - low) / 2;
                if (_list[mid].ParentID < parentID)
                    low = mid + 1;
                else
                    high = mid;
            }

            // Example with ParentIDs 3, 7, 9 and parentID 8: mid 1 gives 7 < 8, so low becomes 2;
            // mid 2 gives 9 >= 8, so high becomes 2. Index 2 holds 9, so a new entry is inserted
            // there, giving 3, 7, 8, 9.
            if (low < length && _list[low].ParentID == parentID)
            {
                bool result = _list[low].Children.Add(childID);
                // The event fires only when Children.Add reports a change, so handlers are not
                // called for an add that returned false.
                if (result)
                    OnCollectionChanged(EventArgs.Empty);

                return result;
            }
            else
            {
                FunctionChildren fc = new FunctionChildren(parentID, childID);
                if (low == length)       //faster if adding at the end
                    _list.Add(fc);
                else
                    _list.Insert(low, fc);

                OnCollectionChanged(EventArgs.Empty); 
            }

            return true;
        }
	
        //Remove all elements from this collection.
        public void Clear()
        {
            _list.Clear();
        }

       
        public event EventHandler Changed
        {
            add { CollectionChanged = (EventHandler)Delegate.Combine(CollectionChanged, value); }
            remove { CollectionChanged = (EventHandler)Delegate.Remove(CollectionChanged, value); }
        }
        //Fire the event.
        private void OnCollectionChanged(EventArgs e)
        {
            // The null check skips the call when no handler is attached, since invoking a null
            // delegate throws.
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }



    }
}
