/*
 * Holds an ordered list of path nodes built either by Add or by Import from an MlReader, plus a
 * snapshot list used to tell whether the live list has changed. AcceptChanges copies clones of the
 * current nodes into the snapshot. HasChanged compares the two lists position by position, so the
 * snapshot is a meaningful baseline only after AcceptChanges has run. Add raises ItemsChanged
 * after appending, while Import appends to the same list without raising it. Enumeration, Count
 * and the indexer all read the live list.
 */
using System;
using System.Collections.Generic;

using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    public class PathNodeCollection
        : IXmlReader
        , IEnumerable<PathNode>
    {
        #region Events

        #region ItemsChanged

        /// <summary>
        /// Backing delegate for ItemsChanged. The custom accessors below update it, and
        /// OnCollectionChanged invokes it.
        /// </summary>
        private EventHandler CollectionChanged;
        public event EventHandler ItemsChanged
        {
            // Lock-free subscribe: combines the handler into a snapshot of the delegate and
            // retries if another thread replaced the field between the read and the
            // CompareExchange, so concurrent subscriptions are not lost.
            add
            {
                EventHandler oldEvent;
                EventHandler newEvent;
                do
                {
                    oldEvent = this.CollectionChanged;
                    newEvent = (EventHandler)Delegate.Combine(oldEvent, value);
                } while (System.Threading.Interlocked.CompareExchange(ref CollectionChanged, newEvent, oldEvent) != oldEvent);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the delegate unchanged.
            remove
            {
                EventHandler oldEvent;
                EventHandler newEvent;
                do
                {
                    oldEvent = this.CollectionChanged;
                    newEvent = (EventHandler)Delegate.Remove(oldEvent, value);
                } while (System.Threading.Interlocked.CompareExchange(ref CollectionChanged, newEvent, oldEvent) != oldEvent);
            }
        }

        #endregion

        #endregion

        #region Event Publishers

        #region OnCollectionChanged

        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (this.CollectionChanged != null)
                this.CollectionChanged(this, e);
        }

        #endregion

        #endregion

        #region Fields

        private List<PathNode> _list;
        /// <summary>
        /// Baseline copy filled only by AcceptChanges. It starts empty, so a collection holding any
        /// items reports HasChanged until AcceptChanges is called.
        /// </summary>
        private List<PathNode> _orgList;

        #endregion

        #region Property Values

        #region Count

        public int Count
        {
            get { return this._list.Count; }
        }

        #endregion

        #region HasChanged

        public bool HasChanged
        {
            get
            {
                // A length mismatch is a change on its own, e.g. 3 live nodes against 2 saved
                // returns true without comparing any items. With equal lengths, items are compared
                // at the same index using PathNode.Equals.
                int upperLimit = this._list.Count;
                if (upperLimit == this._orgList.Count)
                {
                    for (int index = upperLimit - 1; index >= 0; index--)
                    {
                        if (!this._list[index].Equals(this._orgList[index]))
                            return true;
                    }
                    return false;
                }
                return true;
            }
        }

        #endregion

        #region this

        public PathNode this[int index]
        {
            get
            {
                return this._list[index];
            }
        }

        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public PathNodeCollection()
        {
            // Child Collections
            this._list = new List<PathNode>();
            this._orgList = new List<PathNode>();
        }
        #endregion

        #region Add
        public void Add(PathNode item)
        {
            this._list.Add(item);
            this.OnCollectionChanged(EventArgs.Empty);
        }
        #endregion

        #region AcceptChanges

        public void AcceptChanges()
        {
            this._orgList.Clear();
            // Stores clones rather than the live node references, so the baseline is a separate
            // set of objects from the ones later edited in the live list.
            foreach (PathNode pn in this._list)
                this._orgList.Add(pn.Clone());
        }
        #endregion

        #region Import

        /// <summary>
        /// Returns false when it has consumed a Sequence or And element and true for any other
        /// name. A Sequence element is read as a PathOrdered. An And element is read as a plain
        /// PathNode when its type attribute is "combined" and as a PathDecision otherwise. A null
        /// result from the reader is skipped, yet the method still returns false.
        /// </summary>
        public bool Import(MlReader mlReader, string elementName)
        {
            if (elementName == "Sequence")
            {
                PathOrdered item = mlReader.ReadClassData<PathOrdered>(elementName);
                if (item != null)
                    this._list.Add(item);
            }
            else if (elementName == "And")
            {
                if (MlReader.GetAttribute(mlReader, "type")=="combined")
                {
                    PathNode item = mlReader.ReadClassData<PathNode>(elementName);
                    if (item != null)
                        this._list.Add(item);
                }
                else
                {
                    PathDecision item = mlReader.ReadClassData<PathDecision>(elementName);
                    if (item != null)
                        this._list.Add(item);
                }

            }
            else
                return true;
            return false;
        }

        #endregion

        #region GetEnumerator

        public IEnumerator<PathNode> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }
        #endregion
    }
}
