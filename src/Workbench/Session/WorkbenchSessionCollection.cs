/*
 * Keeps WorkbenchSession objects in ascending SessionStarted order and finds them by that time
 * with binary search. InsertSorted keeps the order and refuses a second session with the same
 * start ticks, which lets FindBySessionStarted land on a single match. Disposing the collection
 * disposes every held session and empties the list, so the collection owns what it holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Workbench.Session
{
    internal class WorkbenchSessionCollection : IEnumerable<WorkbenchSession>, IEnumerable, IDisposable
    {
        /// <summary>
        /// Strictly ascending by SessionStarted.Ticks; both search methods rely on this order.
        /// </summary>
        private List<WorkbenchSession> _list;

        private bool disposedValue;

        /// <summary>
        /// Passes straight through to the list; like List&lt;T&gt;, it throws
        /// ArgumentOutOfRangeException when set below the current count.
        /// </summary>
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

        public WorkbenchSessionCollection()
        {
            this._list = new List<WorkbenchSession>();
        }

        public void InsertSorted(WorkbenchSession session)
        {
            // Only ticks are compared, so a Local and a Utc start with equal ticks count as the
            // same start.
            DateTime sessionStarted = session.SessionStarted;
            long ticks = sessionStarted.Ticks;
            int low = 0;
            int count = this._list.Count;
            int high = count;
            while (low < high)
            {
                // Lower-bound binary search; this midpoint form avoids overflowing low + high.
                int mid = low + (high - low) / 2;
                sessionStarted = this._list[mid].SessionStarted;
                // Moving left on equal ticks finds the first session at or after the new start.
                // For example, with starts [10, 20, 30] and a new start of 20, low ends at 1.
                if (sessionStarted.Ticks >= ticks)
                {
                    high = mid;
                }
                else
                {
                    low = mid + 1;
                }
            }
            // A session with equal ticks can only sit at low, so one check rejects duplicates.
            if (low < count)
            {
                sessionStarted = this._list[low].SessionStarted;
                if (sessionStarted.Ticks == ticks)
                {
                    // On a duplicate start, the existing session stays and the new one is dropped
                    // without being disposed.
                    return;
                }
            }
            // If low equals count, the new start is later than every stored one, and Add appends
            // it.
            if (low == count)
            {
                this._list.Add(session);
            }
            else
            {
                this._list.Insert(low, session);
            }
        }

        /// <summary>
        /// Uses the same lower-bound search as InsertSorted. With starts [10, 20, 30], a query of
        /// 25 ends at low 2, whose ticks 30 differ, so null comes back.
        /// </summary>
        public WorkbenchSession FindBySessionStarted(DateTime sessionStarted)
        {
            long ticks = sessionStarted.Ticks;
            int low = 0;
            int count = this._list.Count;
            int high = count;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (this._list[mid].SessionStarted.Ticks >= ticks)
                {
                    high = mid;
                }
                else
                {
                    low = mid + 1;
                }
            }
            if (low < count && this._list[low].SessionStarted.Ticks == ticks)
            {
                return this._list[low];
            }
            return null;
        }

        public IEnumerator<WorkbenchSession> GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        /// <summary>
        /// Explicit generic implementation that returns the same list enumerator as the public
        /// method.
        /// </summary>
        IEnumerator<WorkbenchSession> IEnumerable<WorkbenchSession>.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue flag makes repeated calls do nothing; with disposing false,
            // nothing is released but the flag is still set.
            if (this.disposedValue)
            {
                return;
            }
            if (disposing)
            {
                using (List<WorkbenchSession>.Enumerator enumerator = this._list.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        WorkbenchSession workbenchSession = enumerator.Current;
                        // If a session throws from Dispose, the loop stops, later sessions stay
                        // undisposed, the list is not cleared, and disposedValue stays false.
                        workbenchSession.Dispose();
                    }
                }
                this._list.Clear();
            }
            this.disposedValue = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
