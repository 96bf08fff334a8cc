/*
 * Groups fault groups into hash lists kept in ascending order of their hash code, with at most one
 * list per hash, so that lookups can run as a binary search. Adding, synchronizing and importing
 * all search for the insertion point and then either reuse the matching list or insert a new one
 * there. Each owned list's StateChanged event feeds back into UpdateRequired, which raises this
 * collection's own StateChanged. RefreshEntries clears the flag and applies updates, Synchronize
 * and PurgeUnfound reconcile against found flags, and WriteXml and Import round-trip the lists
 * under one element name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml;
using EVRALIX.Collections;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Xml;




namespace EVRALIX.Project.Maintenance
{
    /// <summary>
    /// Owns the hash lists in _list and disposes them in Dispose3, so callers must not dispose
    /// lists obtained through the indexer or enumerator.
    /// </summary>
    public class FaultGroupHashListCollection : IXmlReader, IDisposable, IEnumerable<FaultGroupHashList>
    {
        private EventHandler UpdateStateChanged;
        private List<FaultGroupHashList> _list;
        private bool updateRequired;

        public event EventHandler StateChanged
        {
            // Lock-free subscribe: the combined delegate is stored only if the field still holds
            // the value it was built from, otherwise the loop retries with the newer value so a
            // concurrent add or remove is not lost.
            add { EventHandler currentHandler; EventHandler previousHandler; currentHandler = this.UpdateStateChanged; do { previousHandler = currentHandler; EventHandler newHandler = (EventHandler)Delegate.Combine(previousHandler, value); currentHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, previousHandler); } while(currentHandler != (object)previousHandler); }
            remove { EventHandler currentHandler; EventHandler previousHandler; currentHandler = this.UpdateStateChanged; do { previousHandler = currentHandler; EventHandler newHandler = (EventHandler)Delegate.Remove(previousHandler, value); currentHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, previousHandler); } while(currentHandler != (object)previousHandler); }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void RefreshEntries()
        {
            // Clears the flag on the field directly, so no StateChanged is raised for the reset.
            updateRequired = false;
            foreach (FaultGroupHashList list in _list)
                list.ApplyUpdates();
        }

        public FaultGroup FirstFaultGroup
        {
            get
            {
                // Returns null on an empty collection; otherwise it returns the first group of the
                // lowest-hash list.
                if (_list.Count == 0) return null;
                return _list[0].FirstFaultGroup;
            }
        }

        public void ClearGroups()
        {
            _list.Clear();
            // Sets the field directly, so subscribers are not notified of the clear.
            updateRequired = true;
        }

        public FaultGroupHashList this[int index]
        {
            get { return _list[index]; }
        }

        public FaultGroupHashListCollection(FaultGroupCollection faultGroups)
        {
            _list = new List<FaultGroupHashList>();
            // Builds the sorted lists through AddFaultGroup, which also sets UpdateRequired as
            // lists are created.
            using (IEnumerator<FaultGroup> enumerator = faultGroups.GetFaultGroupEnumerator())
                while (enumerator.MoveNext())
                    AddFaultGroup(enumerator.Current);

            foreach (FaultGroupHashList list in _list)
                list.StateChanged += new EventHandler(FaultGroupHashList_UpdateStateChanged);
        }

        public FaultGroupHashListCollection()
        {
            _list = new List<FaultGroupHashList>();
        }

        public void Dispose()
        {
            // Suppressing finalization is the usual pattern; the class declares no finalizer of
            // its own.
            Dispose3(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing when temp is false; otherwise it detaches every external subscriber, then
        /// unhooks and disposes each owned list and empties _list.
        /// </summary>
        public void Dispose3(bool temp)
        {
            if (!temp) return;
            if (UpdateStateChanged != null)
            {
                foreach (EventHandler handler in UpdateStateChanged.GetInvocationList())
                    StateChanged -= handler;
            }
            foreach (FaultGroupHashList list in _list)
            {
                list.StateChanged -= new EventHandler(FaultGroupHashList_UpdateStateChanged);
                list.Dispose();
            }
            _list.Clear();
        }

        private void FaultGroupHashList_UpdateStateChanged(object sender, EventArgs e)
        {
            // Any change reported by an owned list marks the whole collection as needing an
            // update.
            UpdateRequired = true;
        }

        public void AddFaultGroup(FaultGroup faultGroup)
        {
            int thisHash = faultGroup.FaultGroupHashCode;
            // A hash of zero is treated as not yet computed, so it is computed on demand before
            // searching.
            if (thisHash == 0)
            {
                faultGroup.ComputeFaultGroupHashCode();
                thisHash = faultGroup.FaultGroupHashCode;
            }
            int minIndex = 0;
            int count = _list.Count;
            // Lower-bound binary search: it ends at the first index whose HashCode is not less
            // than thisHash. For hashes [3,7,9] and thisHash 8: current 1 (7<8) gives minIndex 2,
            // then current 2 (9 is not less than 8) gives count 2, so minIndex is 2.
            while (minIndex < count)
            {
                int current = (count + minIndex) / 2;
                if (_list[current].HashCode < thisHash)
                {
                    minIndex = current + 1;
                }
                else
                {
                    count = current;
                }
            }
            // A list with the same hash already exists; the group joins it and the method returns
            // without setting UpdateRequired.
            if (minIndex < _list.Count && _list[minIndex].HashCode == thisHash)
            {
                _list[minIndex].AddFaultGroup(faultGroup);
                return;
            }
            else
            {
                FaultGroupHashList newList = new FaultGroupHashList(faultGroup);
                // Inserting at minIndex keeps _list sorted; in the example, 8 is inserted at index
                // 2, giving [3,7,8,9].
                if (minIndex == _list.Count)
                    _list.Add(newList);
                else
                    _list.Insert(minIndex, newList);
                newList.StateChanged += new EventHandler(FaultGroupHashList_UpdateStateChanged);
            }

            UpdateRequired = true;
        }

        public void Synchronize(FaultGroupCollection faultGroups)
        {
            // Clears every list's found state first so that, after the loop, only groups present
            // in faultGroups are treated as found.
            foreach (FaultGroupHashList hashList in _list)
                hashList.SetFound(false);

            // Walks faultGroups from last to first, marking each group found and merging it in the
            // same way as AddFaultGroup.
            for (int index = faultGroups.Count; --index >= 0; )
            {
                FaultGroup faultGroup = faultGroups[index];

                faultGroup.FoundFaultGroup = true;
                int thisHash = faultGroup.FaultGroupHashCode;
                if (thisHash == 0)
                {
                    faultGroup.ComputeFaultGroupHashCode();
                    thisHash = faultGroup.FaultGroupHashCode;
                }
                int minIndex = 0;
                int count = _list.Count;
                while (minIndex < count)
                {
                    int current = (count + minIndex) / 2;
                    if (_list[current].HashCode < thisHash)
                    {
                        minIndex = current + 1;
                    }
                    else
                    {
                        count = current;
                    }
                }
                if (minIndex < _list.Count && _list[minIndex].HashCode == thisHash)
                {
                    _list[minIndex].AddFaultGroup(faultGroup);
                    continue;
                }
                else
                {
                    FaultGroupHashList newList = new FaultGroupHashList(faultGroup);
                    if (minIndex == _list.Count)
                        _list.Add(newList);
                    else
                        _list.Insert(minIndex, newList);
                    newList.StateChanged += new EventHandler(FaultGroupHashList_UpdateStateChanged);
                }

                // Reached only when a new hash list was created; joining an existing list does not
                // set the flag.
                UpdateRequired = true;
            }
            // Lists are left in _list whatever their contents; unlike PurgeUnfound, this loop
            // removes no hash list.
            foreach (FaultGroupHashList hashList in _list)
                hashList.PurgeNotFound();
        }

        public bool ContainsFaultGroup(FaultGroup faultGroup)
        {
            // Unlike AddFaultGroup, a zero hash is not computed here, so the stored value is
            // searched as it is.
            int thisHash = faultGroup.FaultGroupHashCode;
            int minIndex = 0;
            int count = _list.Count;

            while (minIndex < count)
            {
                int current = (count + minIndex) / 2;
                if (_list[current].HashCode < thisHash)
                {
                    minIndex = current + 1;
                }
                else
                {
                    count = current;
                }
            }

            if (minIndex >= _list.Count) return false;

            if (_list[minIndex].HashCode == thisHash)
                return _list[minIndex].ContainsFaultGroup(faultGroup);

            return false;
        }

        /// <summary>
        /// Looks up by the supplied hash rather than a group's own, then leaves it to the matching
        /// list to pick a group by the three ID lists; null when no list has that hash.
        /// </summary>
        public FaultGroup FindFaultGroup(int thisHashCode, SortedIntList rfaComponentIDs, SortedIntList iaFunctionIDs, SortedIntList tstpsIDs)
        {
            int minIndex = 0;
            int count = _list.Count;

            while (minIndex < count)
            {
                int current = (count + minIndex) / 2;
                if (_list[current].HashCode < thisHashCode)
                {
                    minIndex = current + 1;
                }
                else
                {
                    count = current;
                }
            }

            if (minIndex >= _list.Count) return null;

            if (_list[minIndex].HashCode == thisHashCode)
                return _list[minIndex].FindFaultGroup(rfaComponentIDs, iaFunctionIDs, tstpsIDs);

            return null;
        }

        public double GetFoundRatio(FaultGroupCollection ownerCollection)
        {
            // An empty collection yields 0.0 rather than dividing by zero.
            if (_list.Count == 0) return 0.0;
            int found = 0;
            using (IEnumerator<FaultGroup> enumerator = ownerCollection.GetFaultGroupEnumerator())
                while (enumerator.MoveNext())
                    if (ContainsFaultGroup(enumerator.Current))
                        found += 1;

            // The divisor is the number of hash lists, not of fault groups, so with 2 lists and 3
            // contained groups the result is 1.5.
            return found / ((double)_list.Count);
        }

        public void RemoveFaultGroup(FaultGroup faultGroup)
        {
            int thisHash = faultGroup.FaultGroupHashCode;
            int minIndex = 0;
            int count = _list.Count;

            while (minIndex < count)
            {
                int current = (count + minIndex) / 2;
                if (_list[current].HashCode < thisHash)
                {
                    minIndex = current + 1;
                }
                else
                {
                    count = current;
                }
            }

            // Only the matching list is changed; an emptied list stays in _list and UpdateRequired
            // is not set.
            if (minIndex >= _list.Count) return;

            if (_list[minIndex].HashCode == thisHash)
                _list[minIndex].RemoveFaultGroup(faultGroup);
        }

        public void SetAllFound(bool state)
        {
            foreach (FaultGroupHashList list in _list)
                list.SetFound(state);
        }

        public void PurgeUnfound()
        {
            // Iterates backwards so that RemoveAt does not shift the indices still to be visited.
            for (int ii = _list.Count; --ii >= 0; )
            {
                FaultGroupHashList fghl = _list[ii];
                fghl.PurgeNotFound();
                // Lists left without fault groups are disposed and dropped from _list.
                if (!fghl.ContainsFaultGroups)
                {
                    fghl.StateChanged += new EventHandler(FaultGroupHashList_UpdateStateChanged);
                    fghl.Dispose();
                    _list.RemoveAt(ii);
                }
            }
        }

        public bool Import(MlReader reader, string readAs)
        {
            // specialized version of AddFaultGroup(faultGroup)
            // because we don't want to re-create

            if (readAs != "FaultGroupHashListCollection") return false;

            FaultGroupHashList list;
            list = reader.ReadClassData<FaultGroupHashList>(readAs);
            // A null read still counts as handled, but nothing is added.
            if (list == null) return true;

            int thisHash = list.HashCode;
            int minIndex = 0;
            int count = _list.Count;
            while (minIndex < count)
            {
                int current = (count + minIndex) / 2;
                if (_list[current].HashCode < thisHash)
                {
                    minIndex = current + 1;
                }
                else
                {
                    count = current;
                }
            }
            // A list whose hash is already present is discarded, and the existing list is kept.
            if (minIndex < _list.Count && _list[minIndex].HashCode == thisHash) return true;

            if (minIndex == _list.Count)
                _list.Add(list);
            else
                _list.Insert(minIndex, list);
            // Import neither sets UpdateRequired nor raises StateChanged.
            list.StateChanged += new EventHandler(FaultGroupHashList_UpdateStateChanged);
            return true;
        }

        public void WriteXml(XmlWriter writer)
        {
            // The element name matches the one Import accepts, and the lists are written in
            // ascending hash order.
            writer.WriteStartElement("FaultGroupHashListCollection");
            foreach (FaultGroupHashList list in _list)
                list.SaveToXml(writer);
            writer.WriteEndElement();
        }

        #region IEnumerable<FaultGroupHashList> Members

        public IEnumerator<FaultGroupHashList> GetEnumerator()
        {
            // Enumerates _list directly; adding or removing lists during enumeration makes List<T>
            // throw InvalidOperationException.
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic path shares the same underlying enumerator as the generic one.
            return _list.GetEnumerator();
        }

        #endregion
    }
}
