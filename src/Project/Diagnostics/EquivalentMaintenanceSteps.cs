/*
 * Groups maintenance-procedure steps whose repair-item, failure-mode and function hash codes add
 * up to the same key. The collection keeps its groups sorted ascending by that key, which lets
 * AddStep and FindByHashCode use the same lower-bound binary search. AddStep either adds a step to
 * the matching group or inserts a new group at the search position. Steps of any other execution
 * kind are rejected.
 */
using EVRALIX.Project.IDs;
using EVRALIX.Project.Types;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.Diagnostics
{
    /// <summary>
    /// One set of steps sharing a combined hash; FoundInFaultGroups starts false and nothing here
    /// changes it.
    /// </summary>
    internal class EquivalentMaintenanceSteps
    {
        public int HashCode { get; private set; }

        public SortedIIDList<DiagnosticStep> EquivalentSteps { get; private set; }

        public bool FoundInFaultGroups { get; set; }

        public EquivalentMaintenanceSteps(DiagnosticStep step, int hashCode)
        {
            EquivalentSteps = new SortedIIDList<DiagnosticStep>();

            HashCode = hashCode;
            _ = step.Execution;
            EquivalentSteps.Add(step);
            FoundInFaultGroups = false;
        }
    }

    internal class EquivalentMaintenceStepsCollection : IEnumerable<EquivalentMaintenanceSteps>
    {
        private List<EquivalentMaintenanceSteps> _list;

        public EquivalentMaintenceStepsCollection()
        {
            _list = new List<EquivalentMaintenanceSteps>();
        }

        public bool AddStep(DiagnosticStep s)
        {
            MaintenanceProcedureExecution mp;
            int x;
            ExecutionType y = s.Execution.ExecutionKind;

            if (y == ExecutionType.maintenanceprocedure)
            {
                mp = s.Execution as MaintenanceProcedureExecution;

                // The three hash codes are summed in an unchecked context, so overflow wraps; for
                // example 10 + 20 + 30 gives the key 60, and different steps with equal sums land
                // in one group.
                x = mp.RepairItemsHashCode + mp.FailureModesHashCode + mp.FunctionsHashCode;

                {
                    // Lower-bound search: left ends at the first group whose HashCode is >= x;
                    // with keys [10, 60, 90], x = 60 gives left = 1 (found) and x = 70 gives left
                    // = 2, where a new group is inserted to keep the order.
                    int left = 0;
                    int right = _list.Count;
                    while (left < right)
                    {
                        int middle = left + (right - left) / 2; // Equivalent to (left + right) / 2 but avoids potential int overflow.
                        if(_list[middle].HashCode < x)
                            left = middle + 1;
                        else
                            right = middle;                    }
                    // An existing group returns whatever the step list's Add reports; a new group
                    // always yields true.
                    if (left < _list.Count && _list[left].HashCode == x)
                        return _list[left].EquivalentSteps.Add(s);
                    else
                    {
                        EquivalentMaintenanceSteps n = new EquivalentMaintenanceSteps(s, x);

                        _list.Insert(left, n);
                    }
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Uses the same lower-bound search as AddStep and returns null when no group has the key,
        /// including when the list is empty.
        /// </summary>
        public EquivalentMaintenanceSteps FindByHashCode(int h)
        {
            int min = 0, max = _list.Count, mid;

            while(min < max)
            {
                mid = min + (max - min) / 2;

                if (_list[mid].HashCode < h)
                    min = mid + 1;
                else
                    max = mid;
            }

            if (min < _list.Count && min >= 0 && _list[min].HashCode == h)
                return _list[min];
            else
                return null;
        }

        /// <summary>
        /// Groups come out in ascending HashCode order.
        /// </summary>
        public IEnumerator<EquivalentMaintenanceSteps> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator<EquivalentMaintenanceSteps> IEnumerable<EquivalentMaintenanceSteps>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
