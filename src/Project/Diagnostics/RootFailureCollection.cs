/*
 * Keeps root failures in a list sorted by ascending SuspectID, so every lookup, insert and remove
 * uses the same lower-bound binary search. As long as items enter through the add methods, each
 * suspect has at most one entry. The add variants differ only when the suspect already exists:
 * they upgrade the isolated flag, add to a repair probability, replace the entry, or keep the old
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.Diagnostics
{
    public class RootFailureCollection :
        IEnumerable<RootFailure>
    {
        /// <summary>
        /// The binary searches depend on this list staying ordered by SuspectID.
        /// </summary>
        private List<RootFailure> failures = new List<RootFailure>();

        public RootFailureCollection() { }

        /// <summary>
        /// The setter writes in place without re-sorting, so the value stored must keep the
        /// SuspectID order for the searches to stay correct.
        /// </summary>
        public RootFailure this[int index]
        {
            get { return failures[index]; }
            set { failures[index] = value; }
        }

        #region Add Methods
        /// <summary>
        /// Adds a plain RootFailure at its sorted position. For a suspect that already exists, it
        /// can only turn Isolated on, never off, and leaves the entry otherwise unchanged.
        /// </summary>
        public void RecordFailure(int suspectID, bool isolated)
        {
            /// If the suspect is an Isolated RootFailure, then there can be just one
            /// entry for the suspect.
            int max = failures.Count;
            if (max == 0)
            {
                failures.Add(new RootFailure(suspectID, isolated));
                return;
            }

            // Lower-bound search for the first index whose SuspectID is at least the target. For
            // IDs 3, 7, 9 and target 8: mid 1 (7 < 8) sets low to 2, then mid 2 (9 >= 8) sets high
            // to 2, so 8 is inserted at index 2.
            int low = 0;
            int high = max;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (failures[mid].SuspectID >= suspectID)
                    high = mid;
                else
                    low = mid + 1;
            }

            if (low < max && failures[low].SuspectID == suspectID)
            {
                if (isolated)
                    failures[low].Isolated = isolated;
                return;
            }

            failures.Insert(low, new RootFailure(suspectID, isolated));
        }

        public void Add(int suspectID, bool isolated) => RecordFailure(suspectID, isolated);
        public void SetValue(int suspectID, bool isolated) => RecordFailure(suspectID, isolated);

        /// <summary>
        /// Adds a RepairItem that carries a failure probability. Repeated reports for the same
        /// suspect add their probabilities, so 0.2 then 0.3 gives 0.5. A report can set Isolated
        /// but cannot clear it.
        /// </summary>
        public void RecordRepairFailure(int suspectID, bool isolated, double isolatedFailProb)
        {
            /// If the suspect is an Isolated RootFailure, then there can be just one
            /// entry for the suspect.
            int max = failures.Count;
            if (max == 0)
            {
                failures.Add(new RepairItem(suspectID, isolated, isolatedFailProb));
                return;
            }

            int low = 0;
            int high = max;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (failures[mid].SuspectID >= suspectID)
                    high = mid;
                else
                    low = mid + 1;
            }

            if (low < max && failures[low].SuspectID == suspectID)
            {
                // If the existing entry is a plain RootFailure rather than a RepairItem, the cast
                // gives null and the new report is dropped.
                RepairItem failure = failures[low] as RepairItem;
                if (failure != null)
                {
                    failure.IsolatedFailProb += isolatedFailProb;
                    if (isolated)
                        failure.Isolated = isolated;
                }
                return;
            }

            failures.Insert(low, new RepairItem(suspectID, isolated, isolatedFailProb));
        }

        /// <summary>
        /// Places an ItemRepairItem at its sorted position. Unlike the other add methods, it
        /// replaces any existing entry for the suspect with the new object.
        /// </summary>
        public void InsertItemRepair(ItemRepairItem failure)
        {
            /// If the suspect is a RepairItem, then there can be just one
            /// entry for the suspect.
            int max = failures.Count;
            if (max == 0)
            {
                failures.Add(failure);
                return;
            }

            int suspectID = failure.SuspectID;
            int low = 0;
            int high = max;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (failures[mid].SuspectID >= suspectID)
                    high = mid;
                else
                    low = mid + 1;
            }

            if (low < max && failures[low].SuspectID == suspectID)
            {
                failures[low] = failure;
                return;
            }

            failures.Insert(low, failure);
        }

        /// <summary>
        /// Places a HierRepairItem only if the suspect is absent. An existing entry of any kind is
        /// kept, and the new one is discarded.
        /// </summary>
        public void InsertHierRepair(HierRepairItem failure)
        {
            /// If the suspect is a RepairItem, then there can be just one
            /// entry for the suspect.
            int max = failures.Count;
            if (max == 0)
            {
                failures.Add(failure);
                return;
            }

            int suspectID = failure.SuspectID;
            int low = 0;
            int high = max;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (failures[mid].SuspectID >= suspectID)
                    high = mid;
                else
                    low = mid + 1;
            }

            if (low < max && failures[low].SuspectID == suspectID)
                return;

            failures.Insert(low, failure);
        }
        #endregion

        #region Clear Methods
        public void ClearFailures()
        {
            failures.Clear();
        }
        #endregion

        #region Contains Methods
        /// <summary>
        /// With an empty list the search ends at low 0, which equals max, so the result is false.
        /// </summary>
        public bool ContainsSuspect(int id)
        {
            int max = failures.Count;
            int low = 0;
            int high = max;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (failures[mid].SuspectID >= id)
                    high = mid;
                else
                    low = mid + 1;
            }

            if (low < max && failures[low].SuspectID == id)
                return true;
            return false;
        }
        #endregion

        #region Find Methods
        /// <summary>
        /// Returns the entry for the suspect, or null when the suspect is absent.
        /// </summary>
        public RootFailure FindBySuspect(int id)
        {
            int max = failures.Count;
            int low = 0;
            int high = max;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (failures[mid].SuspectID >= id)
                    high = mid;
                else
                    low = mid + 1;
            }

            if (low < max && failures[low].SuspectID == id)
                return failures[low];
            return null;
        }
        #endregion

        #region Remove Methods
        public void Remove(int id) => RemoveBySuspect(id);

        /// <summary>
        /// Removing a suspect that is absent does nothing.
        /// </summary>
        public void RemoveBySuspect(int id)
        {
            int max = failures.Count;
            int low = 0;
            int high = max;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (failures[mid].SuspectID >= id)
                    high = mid;
                else
                    low = mid + 1;
            }

            if (low < max && failures[low].SuspectID == id)
                failures.RemoveAt(low);
        }
        #endregion

        #region Iterate Methods
        /// <summary>
        /// Returns an enumerator over the root failures.
        /// </summary>
        /// <returns>Returns the enumerator of the root failures.</returns>
        public IEnumerator<RootFailure> GetEnumerator() => GetFailureEnumerator();

        /// <summary>
        /// Items come out in ascending SuspectID order, and changing the collection during
        /// enumeration makes the List enumerator throw.
        /// </summary>
        public IEnumerator<RootFailure> GetFailureEnumerator()
        {
            return failures.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return failures.GetEnumerator();
        }

        IEnumerator<RootFailure> IEnumerable<RootFailure>.GetEnumerator()
        {
            return failures.GetEnumerator();
        }

        /// <summary>
        /// Runs the action on each entry in SuspectID order.
        /// </summary>
        public void ForEachFailure(Action<RootFailure> action)
        {
            failures.ForEach(action);
        }
        #endregion
        public int Count
        {
            get { return failures.Count; }
        }
    }
}
