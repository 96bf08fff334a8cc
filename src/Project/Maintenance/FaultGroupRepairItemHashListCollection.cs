using System;
using System.Collections.Generic;
using System.Linq;

namespace EVRALIX.Project.Maintenance
{
    /// <summary>
    /// Entries are kept sorted ascending by HashCode, with at most one entry per hash, so lookups
    /// can use a binary search and matching groups are merged into one entry.
    /// </summary>
    public class FaultGroupRepairItemHashListCollection : EVRALIX.Xml.IXmlReader, IDisposable, IEnumerable<FaultGroupRepairItemHashList>
    {
        #region Events
        private void OnUpdateStateChanged(EventArgs e)
        {
            // The handler is copied to a local first, so that a subscriber removed on another
            // thread between the null check and the call cannot cause a null invocation.
            EventHandler temp = StateChanged;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        public event EventHandler StateChanged;
        #endregion

        // Variables
        private List<FaultGroupRepairItemHashList> _list;
        private bool updateRequired;

        #region Properties
        public FaultGroupRepairItemHashList this[int index]
        {
            get { return _list[index]; }
        }

        public FaultGroupRepairItemHashListCollection() { _list = new List<FaultGroupRepairItemHashList>(); }

        public void Dispose(
            )
        {
            DisposeCore(true);
            GC.SuppressFinalize(this);
        }

        public void DisposeCore(bool disposing)
        {
            if (disposing)
            {
                // Every subscriber is removed one by one, so that listeners no longer keep this
                // collection reachable after disposal.
                if (StateChanged != null)
                {
                    Delegate[] invList = StateChanged.GetInvocationList();
                    for (int i = 0; i < invList.Length; i++)
                    {
                        StateChanged -= (invList[i] as EventHandler);
                    }
                }

                foreach (FaultGroupRepairItemHashList item in _list)
                {
                    // The child handler is detached before the child is disposed, so that a
                    // disposing child cannot raise UpdateRequired on this collection.
                    item.UpdateStateChanged -= FaultGroupRepairItemHashList_UpdateStateChanged;

                    item.Dispose();
                }

                _list.Clear();
            }
        }

        public int NextStepID
        {
            get
            {
                // An empty list starts numbering at 0.
                if (_list.Count == 0)
                {
                    return 0;
                }

                // The next ID is the highest ID plus one, not the count, so gaps stay unused. For
                // example, IDs 0 and 3 give 4.
                return _list.Max(item => item.ID) + 1;
            }
        }
        #endregion Properties

        #region Public methods
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // StateChanged is raised on every set, even when the value does not change.
            set
            {
                updateRequired = value;

                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Resets the update required indicator of all child elements.
        /// </summary>
        public void RefreshItems()
        {
            // The field is set directly rather than through the property, so resetting does not
            // raise StateChanged.
            updateRequired = false;

            foreach (FaultGroupRepairItemHashList item in _list)
            {
                item.ClearUpdateRequired();
            }
        }

        /// <summary>
        /// Adds Repair items to the collection. Locates the appropriate <c>FaultGroupRepairItemHashList</c> and adds
        /// the item into that <c>FaultGroupRepairItemHashList</c>
        /// </summary>
        /// <param name="faultGroup">The <c>FaultGroup</c> who's repair items need to be added to this collection.</param>
        /// <param name="projectData">Reference to the test's <c>ProjectData</c> instance.</param>
        public void AddOrMergeGroup(FaultGroup faultGroup, ProjectData projectData)
        {
            FaultGroupRepairItemHashList item;
            // This method keys on RepairItemsHashCode.
            int hashValue = faultGroup.RepairItemsHashCode;

            // Compute the Repair Items Hash Code when it has not been set yet
            if (hashValue == 0)
            {
                faultGroup.ClearRepairItemsHashCode();
                hashValue = faultGroup.RepairItemsHashCode;
            }

            int first = 0;
            int last = _list.Count;
            int mid;

            // Find the lowest index of a Fault Group Hash Code in the List that matches faultGroup
            while (first < last)
            {
                mid = (last + first) / 2;

                if (_list[mid].HashCode >= hashValue)
                {
                    last = mid;
                }
                else
                {
                    first = mid + 1;
                }
            }

            // A FaultGroupHashCode match found
            if (first < _list.Count && _list[first].HashCode == hashValue)
            {
                _list[first].AddLink(faultGroup);
                return;
            }

            // No match found, create a new item to insert into the list at the location pointed to by the first 
            // variable
            item = new FaultGroupRepairItemHashList(NextStepID, faultGroup, projectData);
            if (first == _list.Count)
            {
                _list.Add(item);
            }
            else
            {
                _list.Insert(first, item);
            }
            // The new entry is subscribed so that its changes set UpdateRequired on this
            // collection.
            item.UpdateStateChanged += new EventHandler(FaultGroupRepairItemHashList_UpdateStateChanged);
        }

        private void FaultGroupRepairItemHashList_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Used to load the collection with Fault Groups. Individual Fault Groups are merged into like Repair Item lists,
        /// regardless of the Display status of a Fault Group's Fault.
        /// </summary>
        /// <param name="faultGroups">The collection of Fault Groups to load the collection from.</param>
        /// <param name="projectData">Reference to the test's project data instance</param>
        public void AddOrMergeGroups(FaultGroupCollection faultGroups, ProjectData projectData)
        {
            // The input groups are walked from last to first. The first group met for a hash
            // creates the entry and takes the ID, and later groups with that hash are only linked
            // to it.
            int i = faultGroups.Count;
            while (--i >= 0)
            {
                AddOrMergeGroup(faultGroups[i], projectData);
            }
        }

        /// <summary>
        /// Returns null when no entry has this hash. The search relies on the list staying sorted
        /// by HashCode.
        /// </summary>
        public FaultGroupRepairItemHashList FindByHash(int faultGroupHash)
        {
            int first = 0;
            int last = _list.Count;
            int mid;

            // Find the lowest index of a Fault Group Hash Code in the List that matches faultGroup
            while (first < last)
            {
                mid = (last + first) / 2;

                if (_list[mid].HashCode >= faultGroupHash)
                {
                    last = mid;
                }
                else
                {
                    first = mid + 1;
                }
            }

            // A FaultGroupHashCode match found?
            if (first < _list.Count && _list[first].HashCode == faultGroupHash)
            {
                return _list[first];
            }

            return null;
        }

        public void DetachHandlers()
        {
            foreach (FaultGroupRepairItemHashList item in _list)
            {
                // A freshly created delegate removes the existing subscription, because delegates
                // compare equal by target and method. The entries are cleared without being
                // disposed.
                item.UpdateStateChanged -= new EventHandler(FaultGroupRepairItemHashList_UpdateStateChanged);
            }
            _list.Clear();
        }

        public void PruneAndApply(ProjectData projectData, EVRALIX.Workbench.Defaults.FaultGroupDefaults defaults,
            EVRALIX.Workbench.PopupMessages.MessagesCollection messages)
        {
            // The loop runs backwards so that RemoveAt does not shift entries that are still to be
            // visited.
            int i = _list.Count;
            while (--i >= 0)
            {
                // Entries with no fault groups are dropped. Only the entries that remain are
                // validated.
                int c = _list[i].FaultGroups.Count;
                if (c != 0)
                {
                    _list[i].Validate(projectData, defaults, messages);
                }
                else
                {
                    _list.RemoveAt(i);
                }
            }
        }

        #region XML
        public bool Import(EVRALIX.Xml.MlReader reader, string importTag)
        {
            FaultGroupRepairItemHashList fgHashItem;
            FaultGroupRepairItemHashList item;
            int hashValue;

            int first;
            int last;
            int mid;

            // Entries are read for as long as the reader is positioned on importTag.
            while (reader.IsAtStartOrEndElementOf(importTag))
            {
                item = reader.ReadClassData<FaultGroupRepairItemHashList>(importTag);
                // Returning false here leaves any entries already imported in the list.
                if (item == null)
                {
                    // default construction failed; something is bad
                    return false;
                }
                fgHashItem = item;

                first = 0;
                last = _list.Count;
                hashValue = fgHashItem.HashCode;

                // Find the lowest index of a Fault Group Hash Code in the List that matches faultGroup
                while (first < last)
                {
                    mid = (last + first) / 2;

                    if (_list[mid].HashCode >= hashValue)
                    {
                        last = mid;
                    }
                    else
                    {
                        first = mid + 1;
                    }
                }

                // A FaultGroupHashCode match found
                if (first < _list.Count && _list[first].HashCode == hashValue)
                {
                    continue;
                }

                // No match found, create a new item to insert into the list at the location pointed to by the first variable
                if (first == _list.Count)
                {
                    _list.Add(fgHashItem);
                }
                else
                {
                    _list.Insert(first, fgHashItem);
                }

                // Only the imported entries that are inserted are subscribed to update
                // notifications.
                fgHashItem.UpdateStateChanged += new EventHandler(FaultGroupRepairItemHashList_UpdateStateChanged);
            }

            return true;
        }

        public void SaveToXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(EVRALIX.Project.Maintenance.XmlDescriptions.RepairItemsHashCodes.Tag);

            // Entries are written in list order, which is ascending by hash.
            foreach (FaultGroupRepairItemHashList item in _list)
            {
                item.Export(writer);
            }

            writer.WriteEndElement();
        }
        #endregion XML
        #endregion Public methods

        #region IEnumerable Members

        public IEnumerator<FaultGroupRepairItemHashList> GetEnumerator() { return _list.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }
        #endregion IEnumerable members
    }
}
