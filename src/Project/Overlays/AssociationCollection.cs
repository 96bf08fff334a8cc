/*
 * Keeps an ordered list of associations and tracks whether they need updating. Adding an
 * association subscribes the collection to that association's StateChanged event, so a change in
 * any subscribed member sets UpdateRequired, which raises UpdateStateChangedEvent. Adds, removals
 * and clears also raise CollectionChangedEvent. Lookups and status painting walk the list and
 * count an association as a match when AddReference returns true for the item. MarkAllDirty resets
 * the flag and has every association rebuild its views.
 */
namespace EVRALIX.Project.Overlays
{
    using EVRALIX.Project.Design;
    using EVRALIX.Project.Types;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;

    public class AssociationCollection : IEnumerable<Association>, IEnumerable
    {
        /// <summary>
        /// The List property and the explicit conversion to List hand out this same instance, so
        /// edits made through them raise no events and attach no StateChanged handlers.
        /// </summary>
        private List<Association> _list;
        private bool updateRequired;

        public event EventHandler UpdateStateChangedEvent;

        public event EventHandler CollectionChangedEvent;

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (this.UpdateStateChangedEvent != null)
            {
                this.UpdateStateChangedEvent(this, e);
            }
        }

        private void OnCollectionChanged(EventArgs e)
        {
            if (this.CollectionChangedEvent != null)
            {
                this.CollectionChangedEvent(this, e);
            }
        }

        public List<Association> List
        {
            get
            {
                return this._list;
            }
        }

        /// <summary>
        /// Every set raises UpdateStateChangedEvent, even when the value is unchanged, so setting
        /// true twice notifies twice.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return this.updateRequired;
            }
            set
            {
                this.updateRequired = value;
                this.OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Resets the flag through the field, so UpdateStateChangedEvent does not fire, then has
        /// each association rebuild its views from the last index down to 0; on an empty list only
        /// the reset happens.
        /// </summary>
        public void MarkAllDirty()
        {
            this.updateRequired = false;
            int index = this._list.Count;
            while ((index = index - 1) >= 0)
            {
                this._list[index].RebuildViews();
            }
        }

        /// <summary>
        /// Copies through AddAssociation with markUpdate false, so each item gets the StateChanged
        /// handler and UpdateRequired stays unset; no listener can be attached yet, so the per-item
        /// change events reach no one.
        /// </summary>
        public AssociationCollection(List<Association> a)
        {
            this._list = new List<Association>();
            int count = a.Count;
            for (int i = 0; i < count; i++)
            {
                this.AddAssociation(a[i], false);
            }
        }

        public AssociationCollection()
        {
            this._list = new List<Association>();
        }

        public AssociationCollection(int size)
        {
            this._list = new List<Association>(size);
        }

        public Association this[int index]
        {
            get
            {
                return this._list[index];
            }
        }

        /// <summary>
        /// Scans from the last index down and returns true at the first association whose
        /// AddReference returns true for the item; an empty list gives false.
        /// </summary>
        public bool containsReferenceObject(IReferenceObject item)
        {
            int index = this._list.Count;
            while ((index = index - 1) >= 0)
            {
                if (this._list[index].AddReference(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The associations that reference the item.</summary>
        public List<Association> this[IReferenceObject item] => FindByReference(item);

        /// <summary>
        /// Because the scan runs from the last index down, matches come back in reverse list order,
        /// e.g. hits at indexes 1 and 4 give [4, 1].
        /// </summary>
        public List<Association> FindByReference(IReferenceObject item)
        {
            List<Association> matches = new List<Association>();
            int index = this._list.Count;
            while ((index = index - 1) >= 0)
            {
                if (this._list[index].AddReference(item))
                {
                    matches.Add(this._list[index]);
                }
            }
            return matches;
        }

        public int Count
        {
            get
            {
                return this._list.Count;
            }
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

        /// <summary>
        /// Subscribes before adding, so later state changes of the association mark the collection
        /// as needing an update; markUpdate only decides whether the add itself sets that flag.
        /// </summary>
        public void AddAssociation(Association association, bool markUpdate)
        {
            association.StateChanged += new EventHandler(this.item_UpdateStateChanged);
            this._list.Add(association);
            if (markUpdate)
            {
                this.UpdateRequired = true;
            }
            this.OnCollectionChanged(EventArgs.Empty);
        }

        private void item_UpdateStateChanged(object sender, EventArgs e)
        {
            this.UpdateRequired = true;
        }

        /// <summary>
        /// The sequence is enumerated twice, once to subscribe and once by List.AddRange, so it
        /// must yield the same items both times; UpdateRequired is set even for an empty range.
        /// </summary>
        public void AddRange(IEnumerable<Association> collection)
        {
            foreach (Association association in collection)
            {
                association.StateChanged += new EventHandler(this.item_UpdateStateChanged);
            }
            this._list.AddRange(collection);
            this.UpdateRequired = true;
            this.OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// The handler is detached and UpdateRequired set before removal is tried, so both happen
        /// even when the association was not in the list; only a real removal raises
        /// CollectionChangedEvent.
        /// </summary>
        public bool RemoveAssociation(Association association)
        {
            association.StateChanged -= new EventHandler(this.item_UpdateStateChanged);
            this.UpdateRequired = true;
            bool removed = this._list.Remove(association);
            if (removed)
            {
                this.OnCollectionChanged(EventArgs.Empty);
            }
            return removed;
        }

        public void ClearAssociations()
        {
            this._list.Clear();
            this.UpdateRequired = true;
            this.OnCollectionChanged(EventArgs.Empty);
        }

        public static explicit operator AssociationCollection(List<Association> list)
        {
            return new AssociationCollection(list);
        }

        public static explicit operator List<Association>(AssociationCollection list)
        {
            return list.List;
        }

        public IEnumerator<Association> GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.List.GetEnumerator();
        }

        /// <summary>
        /// Orders by Name with culture-sensitive string.Compare, under which a null Name sorts
        /// before any non-null one.
        /// </summary>
        public void SortByName()
        {
            this._list.Sort(new Comparison<Association>(this.CompareAssociationsByName));
        }

        private int CompareAssociationsByName(Association a1, Association a2)
        {
            return string.Compare(a1.Name, a2.Name);
        }

        public void AssociateObjectWithItemAspects(ProjectData project, EVRALIX.Project.Design.ItemAspectCollection aspects, int s) => ReinitializeAll(project, aspects, s);

        public void ReinitializeAll(ProjectData project, EVRALIX.Project.Design.ItemAspectCollection aspects, int s)
        {
            foreach (Association association in this._list)
            {
                association.AddReferences(project, aspects, s);
            }
        }

        /// <summary>
        /// Overwrites color and status on every association, whatever its current status.
        /// </summary>
        public void ApplyStatusColor(System.Drawing.Color color, ObjectStatus status)
        {
            int index = this.Count;
            while ((index = index - 1) >= 0)
            {
                this[index].FillColor = color;
                this[index].ObjectStatus = status;
            }
        }

        public void ApplyStatusColorTo(System.Drawing.Color color, ObjectStatus status, IItemObject item)
        {
            foreach (Association association in this._list)
            {
                if (!association.AddReference(item))
                {
                    continue;
                }
                // The four listed statuses always overwrite; any other status overwrites only when
                // the current status compares higher, so the lower one wins: current 5 and new 3
                // updates, current 3 and new 5 is left as it is.
                if (status == ObjectStatus.Unknown || status == ObjectStatus.Untested || status == ObjectStatus.NotApplicable || status == ObjectStatus.None || association.ObjectStatus > status)
                {
                    association.FillColor = color;
                    association.ObjectStatus = status;
                }
            }
        }

        public void ApplyStatusItems(List<EVRALIX.Project.Diagnostics.StatusItem> statusItems, EVRALIX.Project.IDs.SortedIIDList<ItemAspect> aspects, ObjectStatus status, System.Drawing.Color color)
        {
            foreach (Association association in this._list)
            {
                // Offers each referenced status item ID to the status items in order, stopping at
                // the first whose ApplyAssociation returns true.
                foreach (int id in association.References.StatusItemIDs)
                {
                    foreach (EVRALIX.Project.Diagnostics.StatusItem statusItem in statusItems)
                    {
                        if (statusItem.ApplyAssociation(association, id))
                        {
                            break;
                        }
                    }
                }
                // Then each aspect the association references can lower its status to the given
                // one, only when the current status compares higher, with the color set alongside.
                foreach (ItemAspect aspect in aspects)
                {
                    if (association.AddReference(aspect) && association.ObjectStatus > status)
                    {
                        association.ObjectStatus = status;
                        association.FillColor = color;
                    }
                }
            }
        }
    }
}
