using System;
using System.Collections.Generic;

using EVRALIX.Project.Diagnostics;
using EVRALIX.Project;

namespace EVRALIX.Workbench
{
    /// <summary>
    /// Contains a collection of the WorkbenchStrategy objects that either belongs to a designs or a workbench.
    /// </summary>
    public class WorkbenchStrategyCollection : IEnumerable<WorkbenchStrategy>, IDisposable
    {
        List<WorkbenchStrategy> _list;

        /// <summary>
        /// Event handler when the collection of WorkbenchStrategy objects changes.
        /// </summary>
        public event EventHandler CollectionChangedEvent;

        /// <summary>
        /// Event handler when the state of updating the WorkbenchStrategy objects changes.
        /// </summary>
        public event EventHandler UpdateStateChangedEvent;

        /// <summary>
        /// Gets or sets whether there are strategies requiring an update.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                updateRequired = value;
                // Raised on every set, even when the value does not change.
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        private bool updateRequired;

        /// <summary>
        /// Triggers the <see cref="CollectionChangedEvent"/> event handler on the current <see cref="WorkbenchStrategyCollection"/> object.
        /// </summary>
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChangedEvent != null)
            {
                CollectionChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Clears the update flag and updates the procedures of all WorkbenchStrategy objects in the collection.
        /// </summary>
        public void RefreshStrategies()
        {
            // The field is set directly, so UpdateStateChangedEvent is not raised when the flag is
            // cleared.
            updateRequired = false;
            foreach (WorkbenchStrategy ws in _list)
            {
                ws.UpdateProcedures();
            }
        }

        /// <summary>
        /// Triggers the <see cref="UpdateStateChangedEvent"/> event handler on the current <see cref="WorkbenchStrategyCollection"/> object.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChangedEvent != null)
            {
                UpdateStateChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Sets UpdateRequired to true when a WorkbenchStrategy changes.
        /// </summary>
        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Gets the main diagnostic WorkbenchStrategy object in the collection or null.
        /// </summary>
        public WorkbenchStrategy MainStrategy
        {
            get
            {
                // The first entry, which has the lowest ID, counts as the main strategy.
                if (_list.Count > 0)
                {
                    return _list[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets whether the collection has any usuable strategies in the collection.
        /// </summary>
        public bool HasStrategies
        {
            get
            {
                return _list.Count > 0;
            }
        }

        /// <summary>
        /// Creates a new <see cref="WorkbenchStrategyCollection"/> object and initializes all data structures.
        /// </summary>
        public WorkbenchStrategyCollection()
        {
            _list = new List<WorkbenchStrategy>();
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Disposes of WorkbenchStrategyCollection and its contents.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The handlers are removed one at a time from the invocation list, so no
                    // subscriber stays referenced after disposal.
                    if (CollectionChangedEvent != null)
                    {
                        Delegate[] list = CollectionChangedEvent.GetInvocationList();

                        for (int i = 0; i < list.Length; i++)
                        {
                            EventHandler delEven = (EventHandler)list[i];
                            CollectionChangedEvent -= delEven;
                        }
                    }

                    if (UpdateStateChangedEvent != null)
                    {
                        Delegate[] list = UpdateStateChangedEvent.GetInvocationList();

                        for (int i = 0; i < list.Length; i++)
                        {
                            EventHandler delEven = (EventHandler)list[i];
                            UpdateStateChangedEvent -= delEven;
                        }
                    }

                    // Called after the handlers are gone, so the change events it raises reach no
                    // subscribers.
                    RemoveUnfoundStrategies();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(Boolean disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Inserts the WorkbenchStrategy object provided in order of the strategy ID's.
        /// </summary>
        public void AddStrategy(WorkbenchStrategy s, bool notify)
        {
            if (s == null)
            {
                return;
            }

            // Binary search for the lower bound: the first index whose ID is not less than id. The
            // list must stay sorted ascending by ID, and FindStrategyById relies on that order
            // too.
            int id = s.ID;
            int min = 0;
            int max = _list.Count;
            int mid;

            while (min < max)
            {
                // Written as min + (max - min) / 2 so the midpoint cannot overflow int when the
                // bounds are large.
                mid = min + (max - min) / 2;

                if (id > _list[mid].ID)
                {
                    min = mid + 1;
                }
                else
                {
                    max = mid;
                }
            }

            // A strategy whose ID is already present is ignored without an error, so IDs stay
            // unique and the duplicate is not hooked to StateChanged.
            if (min < _list.Count && _list[min].ID == id)
            {
                return;
            }

            //Insert the workbench diagnostic
            if (min == _list.Count)
            {
                _list.Add(s);
            }
            else
            {
                _list.Insert(min, s);
            }

            // Subscribed only after a successful insert. RemoveUnfoundStrategies unsubscribes the
            // same handler before disposing.
            s.StateChanged += Object_UpdateStateChanged;

            if (notify)
            {
                // UpdateRequired is set before the collection event is raised, so handlers of
                // CollectionChangedEvent already see the flag as true.
                UpdateRequired = true;
                OnCollectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Synchronizes the strategies of the given WorkbenchDiagnostic with the diagnostic strategies
        /// of the given project and removes the strategies that are not found.
        /// </summary>
        public void ApplyDiagnostics(WorkbenchDiagnostic wd, ProjectData project)
        {
            if (wd == null)
            {
                return;
            }

            if (project == null)
            {
                return;
            }

            //Set old strategies and procedures not found
            foreach (WorkbenchStrategy ws in wd.WorkbenchStrategies)
            {
                ws.found = false;
                foreach (WorkbenchProcedure wp in ws.WorkbenchProcedures)
                {
                    wp.found = false;
                }
            }

            // A project strategy without a match is created and inserted with notify true. A
            // matched one gets its design strategy and procedures refreshed instead.
            foreach (DiagnosticStrategy s in project.DiagnosticStrategies)
            {
                //Look for the strategy
                WorkbenchStrategy ws = wd.WorkbenchStrategies.FindStrategyFor(s);

                if (ws == null)
                {
                    //Create the strategy
                    ws = new WorkbenchStrategy(s);
                    wd.WorkbenchStrategies.AddStrategy(ws, true);
                }
                else
                {
                    //Assign the design strategy
                    ws.DesignStrategy = s;

                    //Add the procedures
                    ws.WorkbenchProcedures.AddProcedures(wd, ws, s.DiagnosticProcedures);
                }

                ws.found = true;
            }

            //Delete strategies not found
            for (int i = _list.Count; --i >= 0;)
            {
                WorkbenchStrategy ws = _list[i];
                if (ws.found == false)
                {
                    _list.RemoveAt(i);
                }
                else
                {
                    // Only strategies that are kept have their stale procedures deleted.
                    ws.WorkbenchProcedures.DeleteStaleNodes();
                }
            }
        }

        /// <summary>
        /// Removes and disposes all the WorkbenchStrategy objects that are found in the collection.
        /// </summary>
        /// <summary>
        /// Removes from every procedure the fault groups whose maintenance type is not Fixed, so that
        /// the update rebuilds them from the design; Fixed groups are kept.
        /// </summary>
        public void ClearNonFixedFaultGroups(WorkbenchDiagnostic wd, ProjectData design)
        {
            foreach (WorkbenchStrategy ws in _list)
                foreach (WorkbenchProcedure wp in ws.WorkbenchProcedures)
                    for (int i = wp.FaultGroups.Count - 1; i >= 0; i--)
                        if (wp.FaultGroups[i].MaintenanceType != EVRALIX.Project.Maintenance.MainType.Fixed) wp.FaultGroups.RemoveAt(i);
        }

        public void Clear() => RemoveUnfoundStrategies();
        public void RemoveUnfoundStrategies()
        {
            // Despite its name this disposes and clears every strategy, not only the unfound ones.
            // It always raises CollectionChangedEvent and sets UpdateRequired, even when the list
            // is already empty.
            for (int i = 0, iLen = _list.Count; i < iLen; i++)
            {
                WorkbenchStrategy ws = _list[i];
                if (ws != null)
                {
                    // The handler is detached before Dispose, so a disposed strategy can no longer
                    // set UpdateRequired on this collection.
                    ws.StateChanged -= Object_UpdateStateChanged;
                    ws.Dispose();
                }
            }

            _list.Clear();
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }

        /// <summary>
        /// Gets the WorkbenchStrategy object with the given ID or null if not found.
        /// </summary>
        public WorkbenchStrategy GetByID(int id) => FindStrategyById(id);
        public WorkbenchStrategy GetStrategyById(DiagnosticStrategy s) => FindStrategyFor(s);
        public WorkbenchStrategy FindStrategyById(int id)
        {
            // Same lower-bound search as AddStrategy. It returns null when the list is empty or
            // the ID is absent.
            int min = 0;
            int max = _list.Count;
            int mid;

            while (min < max)
            {
                mid = min + (max - min) / 2;

                if (id > _list[mid].ID)
                {
                    min = mid + 1;
                }
                else
                {
                    max = mid;
                }
            }

            if (min < _list.Count && _list[min].ID == id)
            {
                return _list[min];
            }

            return null;
        }

        /// <summary>
        /// Gets the WorkbenchStrategy object with the given diagnostic strategy source or null if not found.
        /// </summary>
        public WorkbenchStrategy FindStrategyFor(DiagnosticStrategy s)
        {
            if (s == null)
            {
                return null;
            }

            return FindStrategyById(s.ID);
        }

        #region Enumerators
        public IEnumerator<WorkbenchStrategy> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion

        internal void CreateStrategiesForDesign(ProjectData design, bool notify)
        {
            // Clears and disposes the existing strategies first, so the result holds only the
            // design's strategies.
            RemoveUnfoundStrategies();

            for (int i = 0, iLen = design.DiagnosticStrategies.Count; i < iLen; i++)
            {
                DiagnosticStrategy ds = design.DiagnosticStrategies[i];

                WorkbenchStrategy ws = new WorkbenchStrategy(ds);
                int q = ds.DiagnosticProcedures.Count;
                for (int j = 0; j < q; j++)
                {
                    WorkbenchProcedure wp = new WorkbenchProcedure(ds.DiagnosticProcedures[j]);
                    ws.WorkbenchProcedures.AddProcedures(wp, notify);
                }
                // Strategies are added through AddStrategy, so they stay ordered by ID and later
                // duplicates are dropped.
                AddStrategy(ws, notify);
            }
        }

        internal void CheckForValidItems()
        {
            // Iterates backwards so entries can be removed while looping. Null entries are removed
            // and the rest validate their procedures.
            for (int i = _list.Count; --i >= 0;)
            {
                WorkbenchStrategy s = _list[i];
                if (s == null)
                {
                    _list.RemoveAt(i);
                }
                else
                {
                    s.WorkbenchProcedures.CheckForValidItems();
                }
            }
        }

        /// <summary>
        /// Linear search across all strategies. It returns the first procedure with the ID, or
        /// null.
        /// </summary>
        public WorkbenchProcedure FindProcedureById(int ID)
        {
            foreach (WorkbenchStrategy strat in _list)
            {
                foreach (WorkbenchProcedure proc in strat.WorkbenchProcedures)
                {
                    if (proc.ID == ID)
                    {
                        return proc;
                    }
                }
            }

            return null;
        }
    }
}
