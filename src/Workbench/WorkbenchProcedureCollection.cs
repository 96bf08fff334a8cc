/*
 * Keeps WorkbenchProcedure items sorted by ascending ID with no duplicate IDs, using a binary
 * search both to place new items and to look them up. Each inserted item's StateChanged event is
 * wired to set UpdateRequired, which raises StateUpdated; ApplyUpdates clears the flag without an
 * event and resets every member. SyncFromDiagnostics marks matched or newly created items as found
 * so that RemoveUnfound can drop the others afterwards. Dispose detaches all subscribers and then
 * clears the items, disposing each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Workbench
{
    public class WorkbenchProcedureCollection : IEnumerable<WorkbenchProcedure>, IDisposable
    {
        public event EventHandler ItemsChanged;

        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (ItemsChanged != null) ItemsChanged(this, e);
        }

        public int Count { get { return _list.Count; } }

        private List<WorkbenchProcedure> _list;

        public event EventHandler StateUpdated;

        private bool updateRequired;

        /// <summary>
        /// The setter raises StateUpdated on every assignment, even when the value does not change
        /// or is set to false.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void ApplyUpdates()
        {
            // Writes the field directly, so clearing the flag raises no StateUpdated event.
            updateRequired = false;
            foreach (WorkbenchProcedure p in this._list) p.ResetState();
        }

        /// <summary>
        /// Attached to each member's StateChanged in Insert, so a change to any member flags the
        /// whole collection.
        /// </summary>
        private void Member_UpdateStateChanged(object sender, EventArgs e) { UpdateRequired = true; }

        private void OnUpdateStateChanged(EventArgs e) { if (StateUpdated != null) StateUpdated(this, e); }
        public WorkbenchProcedureCollection() { this._list = new List<WorkbenchProcedure>(); }

        #region IDisposable Support
        bool disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Dispose of managed objects
                    if (ItemsChanged != null)
                    {
                        // Every handler is removed, so no subscriber is called after disposal and
                        // the collection stops referencing them.
                        Delegate[] delegates = ItemsChanged.GetInvocationList();
                        for (int i = 0; i < delegates.Length; ++i) ItemsChanged -= (EventHandler)delegates[i];
                    }

                    if (StateUpdated != null)
                    {
                        Delegate[] delegates = StateUpdated.GetInvocationList();
                        for (int i = 0; i < delegates.Length; ++i) StateUpdated -= (EventHandler)delegates[i];
                    }

                    // Runs after the handlers are removed, so the ItemsChanged and StateUpdated
                    // events that ClearItems raises reach no one.
                    ClearItems();
                }

                disposedValue = true;
            }
        }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

        #endregion

        public void Insert(WorkbenchProcedure p, bool saveChanges)
        {
            if (p == null) return;

            int ID = p.ID;

            // Find the insertion location for the ID.
            // We do not allow duplicate keys,
            // so if a matching key is found, just return.
            int low = 0;
            // Lower-bound search: for IDs [2,5,9] and ID 7, mid=1 (5<7) gives low=2, then mid=2
            // (9>=7) gives high=2, so 7 goes before 9 at index 2.
            int high = _list.Count;
            while (low < high)
            {
                int mid = low + ((high - low) / 2);
                if (_list[mid].ID < ID) low = mid + 1;
                else high = mid;
            }

            // A duplicate ID is ignored silently: with ID 5 the search stops at index 1, which
            // already holds 5, so nothing is added or subscribed.
            if ((low < _list.Count) && (_list[low].ID == ID)) return;

            if (low == _list.Count) _list.Add(p);
            else _list.Insert(low, p);

            p.StateChanged += new EventHandler(Member_UpdateStateChanged);

            // When saveChanges is false, the item is still added and subscribed, but neither the
            // flag nor ItemsChanged is raised.
            if (saveChanges)
            {
                UpdateRequired = true;
                OnCollectionChanged(EventArgs.Empty);
            }
        }

        public void AddProcedures(WorkbenchProcedure p, bool saveChanges) => Insert(p, saveChanges);
        public void AddProcedures(WorkbenchDiagnostic diagnostic, WorkbenchStrategy workbenchStrategy, DiagnosticProcedureCollection diagnosticProcedures) => SyncFromDiagnostics(diagnostic, workbenchStrategy, diagnosticProcedures);
        /// <summary>
        /// Works on workbenchStrategy.WorkbenchProcedures rather than on this instance. Beyond its
        /// null checks, diagnostic is not used, and both workbenchStrategy and diagnosticProcedures
        /// must be non-null.
        /// </summary>
        public void SyncFromDiagnostics(WorkbenchDiagnostic diagnostic, WorkbenchStrategy workbenchStrategy, DiagnosticProcedureCollection diagnosticProcedures)
        {
            if (diagnostic == null) return;

            if (diagnostic.Design == null) return;

            IEnumerator<DiagnosticProcedure> enumerator = diagnosticProcedures.GetProcedureEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DiagnosticProcedure p = enumerator.Current;
                    WorkbenchProcedure newOne = workbenchStrategy.WorkbenchProcedures.FindByDiagnostic(p);
                    if (newOne == null)
                    {
                        newOne = new WorkbenchProcedure(p);
                        // Inserting with saveChanges true raises UpdateRequired and ItemsChanged
                        // once for each new item.
                        workbenchStrategy.WorkbenchProcedures.Insert(newOne, true);
                    }
                    else
                    {
                        newOne.DesignProcedure = p;
                    }
                    // Both new and existing matches are marked, and RemoveUnfound relies on this
                    // flag to keep them.
                    newOne.found = true;
                }
            }
            finally
            {
                if (enumerator != null) enumerator.Dispose();
            }
        }

        public void ClearItems()
        {
            int count = _list.Count;

            // Null entries are skipped because they have no handler to detach and nothing to
            // dispose.
            for (int i = 0; i < count; ++i)
            {
                WorkbenchProcedure p = _list[i];
                if (p == null) continue;

                // A new delegate instance still removes the handler, because delegate equality
                // compares the target and the method.
                p.StateChanged -= new EventHandler(Member_UpdateStateChanged);
                p.Dispose();
            }

            _list.Clear();

            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);
        }

        public void DeleteStaleNodes() => RemoveUnfound();
        public void RemoveUnfound()
        {
            int i = _list.Count;
            // Walks backwards so that RemoveAt does not shift entries not yet visited; no events
            // are raised here.
            while (--i >= 0)
            {
                bool deleteIt = !_list[i].found;
                if (!deleteIt) continue;
                _list.RemoveAt(i);
            }
        }

        public WorkbenchProcedure GetByID(int ID) => FindById(ID);
        public WorkbenchProcedure GetProcedureById(DiagnosticProcedure d) => FindByDiagnostic(d);
        public WorkbenchProcedure FindById(int ID)
        {
            int low = 0;
            int high = _list.Count;
            while (low < high)
            {
                int mid = low + ((high - low) / 2);
                if (_list[mid].ID < ID) low = mid + 1;
                else high = mid;
            }

            // Also covers an empty list, where low stays 0 and equals Count, so the result is
            // null.
            if ((low < _list.Count) && (low >= 0))
            {
                if (_list[low].ID == ID) return _list[low];
            }

            return null;
        }

        public WorkbenchProcedure FindByDiagnostic(DiagnosticProcedure d)
        {
            if (d == null) return null;
            return FindById(d.ID);
        }

        public IEnumerator<WorkbenchProcedure> GetEnumerator() { return _list.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return _list.GetEnumerator(); }

        /// <summary>
        /// Removes null entries, walking backwards for the same index-shift reason as
        /// RemoveUnfound, and raises no events.
        /// </summary>
        internal void CheckForValidItems()
        {
            int i = _list.Count;
            while (--i >= 0)
            {
                WorkbenchProcedure t = _list[i];
                if (t != null) continue;
                _list.RemoveAt(i);
            }
        }
    } // end of WorkbenchProcedureCollection
}
