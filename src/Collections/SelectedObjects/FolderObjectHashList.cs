/*
 * Two in-memory collections used for selections. FolderObjectHashList holds folder objects matched
 * by DirectoryName through linear scans, and carries a hash code taken from the first folder
 * passed to its constructor. SelectedMessageCollection keeps messages in ascending ID order, so
 * lookup, insert and remove can use a lower-bound binary search. Add appends without ordering, so
 * SortById must run before any ID-based search after Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Project;
using EVRALIX.Workbench;
using EVRALIX.Workbench.PopupMessages;
namespace EVRALIX.Collections.SelectedObjects
{
    public class FolderObjectHashList : IEnumerable<FolderObject>, IEnumerable
    {
        /// <summary>
        /// Only the constructors set this: zero for an empty list, otherwise the first folder's
        /// DirectoryHash; later adds and removals leave it unchanged.
        /// </summary>
        private int _hashCode;
        private List<FolderObject> _list;
        public int HashCode
        {
            get
            {
                return _hashCode;
            }
        }
        public FolderObjectHashList()
        {
            _hashCode = 0;
            _list = new List<FolderObject>();
        }
        public FolderObjectHashList(FolderObject fo)
        {
            _hashCode = fo.DirectoryHash;
            _list = new List<FolderObject>();
            _list.Add(fo);
        }
        /// <summary>
        /// On a name match, the existing entry takes the new folder's data through CopyFrom and fo
        /// itself is not stored, giving false; otherwise fo is appended and true is returned.
        /// </summary>
        public bool AddIfAbsent(FolderObject fo)
        {
            foreach (FolderObject r in _list)
            if (r.DirectoryName == fo.DirectoryName)
            {
                r.CopyFrom(fo);
                return false;
            }
            _list.Add(fo);
            return true;
        }
        /// <summary>
        /// HashCode keeps its value after clearing.
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }
        public FolderObject FindByName(string name)
        {
            foreach (FolderObject r in _list)
            if (r.DirectoryName == name)
                return r;
            return null;
        }
        public FolderObject RemoveByName(string name)
        {
            // Scans backwards from Count-1 down to 0, so if two entries share a name, the later
            // one is removed.
            for (int i = _list.Count; (--i) >= 0; )
            if (_list[i].DirectoryName == name)
            {
                FolderObject r = _list[i];
                _list.RemoveAt(i);
                return r;
            }
            return null;
        }
        public IEnumerator<FolderObject> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
    public class SelectedMessageCollection : IEnumerable<Message>, IEnumerable
    {
        private List<Message> _list;
        public SelectedMessageCollection()
        {
            _list = new List<Message>();
        }
        public Message this[int index]
        {
            get { return _list[index]; }
        }

        /// <summary>
        /// Narrows [b,e) to the first index whose ID is at least id; the list must already be
        /// sorted by ID. Example with IDs 3,5,9 and id 5: p=1 sets e=1, p=0 sets b=1, and
        /// _list[1].ID is 5, so the result is true; for id 6, b ends at 2 and 9 is not 6.
        /// </summary>
        public bool ContainsId(int id)
        {
            int b = 0, e = _list.Count, p;
            while (b < e)
            {
                // Written as b+(e-b)/2 so that b+e cannot overflow.
                p = b + (e - b) / 2;
                if (_list[p].ID < id)
                    b = p + 1;
                else
                    e = p;
            }
            return !(b >= _list.Count || _list[b].ID != id);
        }
        public bool Contains(Message msg)
        {
            return ContainsId(msg.ID);
        }
        public Message FindById(int id)
        {
            int b = 0, e = _list.Count, p;
            while (b < e)
            {
                p = b + (e - b) / 2;
                if (_list[p].ID < id)
                    b = p + 1;
                else
                    e = p;
            }
            return !(b >= _list.Count || _list[b].ID != id) ? _list[b] : null;
        }

        /// <summary>
        /// Linear scan using BaseMessage.isSameMessage, returning the first match in list order.
        /// </summary>
        public Message FindByName(string name)
        {
            int imax = _list.Count;
            for (int i = 0; i < imax; i++)
            if (BaseMessage.isSameMessage(_list[i].Name, name))
                return _list[i];
            return null;
        }

        public int Count { get { return _list.Count; } }
        public int Capacity
        {
            get { return _list.Capacity; }
            set { _list.Capacity = value; }
        }
        /// <summary>
        /// Returns the insertion point, which equals Count when every ID is smaller than id.
        /// </summary>
        private int BinarySearch(int id)
        {
            int b = 0, e = _list.Count, p;
            while (b < e)
            {
                p = b + (e - b) / 2;
                if (_list[p].ID < id)
                    b = p + 1;
                else
                    e = p;
            }
            return b;
        }
        /// <summary>
        /// Rejects only when the same reference sits at the insertion point; a different message
        /// with an equal ID is inserted in front of it.
        /// </summary>
        public virtual bool InsertSorted(Message m)
        {
            int index = BinarySearch(m.ID);
            if (index < _list.Count)
            if (_list[index] == m)
                return false;
            else
                _list.Insert(index, m);
            else
                _list.Add(m);
            return true;
        }
        /// <summary>
        /// Appends, then re-sorts the whole list; List.Sort is unstable, so messages with equal IDs
        /// may change order.
        /// </summary>
        public virtual void AddRangeSorted(IEnumerable<Message> collection)
        {
            _list.AddRange(collection);
            SortById();
        }
        public virtual void Add(Message message)
        {
            _list.Add(message);
        }
        public void SortById()
        {
            _list.Sort(CompareIIDByID);
        }
        /// <summary>
        /// Checks only the lower-bound slot, so if m shares its ID with an earlier entry, it is not
        /// found and false is returned.
        /// </summary>
        public virtual bool Remove(Message m)
        {
            int index = BinarySearch(m.ID);
            if (index < _list.Count && _list[index] == m)
            {
                _list.RemoveAt(index);
                return true;
            }
            return false;
        }
        public virtual void Clear()
        {
            _list.Clear();
        }
        public IEnumerator<Message> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        /// <summary>
        /// Ascending-ID comparison used by SortById.
        /// </summary>
        internal static int CompareIIDByID(Message obj1, Message obj2)
        {
            int id = obj1.ID;
            return id.CompareTo(obj2.ID);
        }
    }

}
