using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Workbench.Session;

namespace EVRALIX.Project.Diagnostics
{
    /// <summary>
    /// Keeps its entries ordered by ascending IndependentProcedure.StartDiagnosticStep_ID, with at
    /// most one entry per start step ID when entries are added only through FindOrInsertDiagnosis,
    /// so lookups, inserts and removals can all use the same binary search.
    /// </summary>
    public class IndependentProcedureDiagnosisCollection : IEnumerable<IndependentProcedureDiagnosis>
    {
        #region Constructor
        public IndependentProcedureDiagnosisCollection()
        {
            _list = new List<IndependentProcedureDiagnosis>();
        }
        #endregion Constructor

        #region Public Members
        /// <summary>
        /// Inserts a diagnostic procedure as part of a diagnostic step and
        /// performs the work necessary to create the wrapping independent 
        /// procedure class when necessary.
        /// </summary>
        public IndependentProcedureDiagnosis FindOrInsertDiagnosis(DiagnosticStep step, DiagnosticProcedureDiagnosis d, TestResults results, WorkbenchSession session)
        {
            if (step == null) return (null); // nothing to do
            int diagnosticStepID = step.ID;

            // Binary search for the lower bound: lo ends at the first entry whose start step ID is
            // not less than the step's ID, or at Count if none is. For IDs [3,7,9] and step 8,
            // index 1 (7<8) sets lo=2, index 2 (9) sets hi=2, so lo=2.
            int lo = 0, hi = Count, index;

            while (lo < hi)
            {
                index = lo + (hi - lo) / 2;
                if (this[index].IndependentProcedure.StartDiagnosticStep_ID < diagnosticStepID)
                    lo = index + 1;
                else
                    hi = index;
            }
            // A match at lo means this step already has an entry, and that existing entry is
            // returned without building anything new.
            if (lo < Count && this[lo].IndependentProcedure.StartDiagnosticStep_ID == diagnosticStepID)
                return (this[lo]);



            IndependentProcedure independentProcedure = null;

            // d is dereferenced here, so a null d throws; a null DiagnosticProcedure gives null
            // project data, which is passed on to the IndependentProcedure constructor.
            ProjectData projectData = d.DiagnosticProcedure?.ParentStrategy.Design;
            DiagnosticProcedure diagnosticProcedure = d.DiagnosticProcedure;

            independentProcedure = new IndependentProcedure(step, projectData, diagnosticProcedure, results);

            IndependentProcedureDiagnosis independentProcedureDiagnosis = new IndependentProcedureDiagnosis(d, independentProcedure, session);

            // Placing the new entry at lo keeps the ordering; in the example above, step 8 goes in
            // at index 2, giving [3,7,8,9], and a step past every ID is appended.
            if (Count == lo)
            {
                _list.Add(independentProcedureDiagnosis);
            }
            else
            {
                _list.Insert(lo, independentProcedureDiagnosis);
            }


            return (independentProcedureDiagnosis);
        }


        /// <summary>
        /// Removes the independent procedure diagnosis whose start step
        /// is the supplied diagnostic step, if there is one.
        /// </summary>
        public IndependentProcedureDiagnosis GetIndependentProcedureDiagnosis(DiagnosticStep step, DiagnosticProcedureDiagnosis d, TestResults results, WorkbenchSession session) => FindOrInsertDiagnosis(step, d, results, session);

        public void RemoveForStep(DiagnosticStep step)
        {
            // A null step is ignored, and a step with no entry leaves the list unchanged.
            if (step == null) return;
            int diagnosticStepID = step.ID;

            int lo = 0;
            int hi = Count;

            // Same lower-bound search as FindOrInsertDiagnosis; only the entry at lo can match, so
            // at most one entry is removed.
            while (lo < hi)
            {
                int mid = lo + (hi - lo) / 2;
                if (this[mid].IndependentProcedure.StartDiagnosticStep_ID < diagnosticStepID)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid;
                }
            }

            int count = Count;
            if (lo < count && this[lo].IndependentProcedure.StartDiagnosticStep_ID == diagnosticStepID)
            {
                _list.RemoveAt(lo);
            }

        }

		public bool ContainsDiagnosis(IndependentProcedureDiagnosis item)
		{
            // A null item, or one without an IndependentProcedure, counts as not contained;
            // otherwise the check matches on start step ID only, not on the object itself.
            if ((item == null) || (item.IndependentProcedure == null))
            {
                return false;
            }
			return ContainsStepId(item.IndependentProcedure.StartDiagnosticStep_ID);
		}


        #region Contains(step)
        /// <summary>
        /// Determines if an independent procedure diagnosis in this
        /// collection has the supplied step id as it's Start step.
        /// </summary>
        public bool ContainsStep(DiagnosticStep step)
        {
            if (step == null) return (false);
            return ContainsStepId(step.ID);
        }
        #endregion Contains(step)

        #region Contains(stepID)
        /// <summary>
        /// Determines if an independent procedure diagnosis in this
        /// collection has the supplled step id as it's Start step.
        /// </summary>
        public bool ContainsStepId(int stepID)
        {
            // Lower-bound search over the sorted list; for IDs [3,7,9] and stepID 7 it ends with
            // lo=1, where the ID matches.
            int lo = 0;
            int hi = Count;

            while (lo < hi)
            {
                int mid = lo + (hi - lo) / 2;
                if (this[mid].IndependentProcedure.StartDiagnosticStep_ID < stepID)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid;
                }
            }
            int count = Count;
            if (lo < count && this[lo].IndependentProcedure.StartDiagnosticStep_ID == stepID)
                return (true);
            return (false);
        }
        #endregion Contains(stepID)

        /// <summary>
        /// Removes all the procedures from the list.
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }

        #region PopulateWith
        public void CollectSuspectedFailures(ProjectData designData, ItemStatuses statusLogger, bool skipHiddenProcedures, IndependentProcedureDiagnosis rootProcedure)
        {
            AbstractStep currentStep = null;
            SuspectedFailures suspectedFailures = null;

            // When hidden procedures are not skipped, every entry adds its statuses to the shared
            // statusLogger, but only if it has both a current step and suspected failures.
            if (skipHiddenProcedures == false)
            {
                foreach (IndependentProcedureDiagnosis proc in this._list)
                {
                    currentStep = proc.CurrentStep;
                    suspectedFailures = proc.SuspectedFailures;
                    if ((currentStep != null) && (suspectedFailures != null))
                    {
                        statusLogger.CalculateStepStatuses(currentStep, suspectedFailures, designData);
                    }
                }
            }
            else
            {
                // When hidden procedures are skipped, only the root procedure is evaluated; its
                // current step and failures are passed on without a null check.
                if (rootProcedure == null)
                {
                    return;
                }
                currentStep = rootProcedure.CurrentStep;
                suspectedFailures = rootProcedure.SuspectedFailures;
                statusLogger.CalculateStepStatuses(currentStep, suspectedFailures, designData);
            }
        }
        #endregion

        #region GetStatuses()
        public List<ItemStatuses> GetItemStatuses()
        {
            // Returns one ItemStatuses per entry in start-step order; entries whose ItemStatuses
            // is null contribute null elements.
            var itemStatuses = new List<ItemStatuses>();
            _list.ForEach(proc => itemStatuses.Add(proc.ItemStatuses));
            return (itemStatuses);
        }
        #endregion GetStatuses()
          
       #region GetEnumerator
        public IEnumerator<IndependentProcedureDiagnosis> Enumerate()
        {
            // Returns the underlying list's enumerator, so inserting or removing entries during
            // enumeration throws InvalidOperationException on the next step.
            return (_list.GetEnumerator());
        }
        #region IEnumerable implementation
        IEnumerator IEnumerable.GetEnumerator()
        {
            return (_list.GetEnumerator());
        }
        IEnumerator<IndependentProcedureDiagnosis> IEnumerable<IndependentProcedureDiagnosis>.GetEnumerator()
        {
            return (_list.GetEnumerator());
        }
        #endregion IEnumerable implementation
        #endregion GetEnumerator


        #region Parameters
        public int Count { get { return (_list.Count); } }
        /// <summary>
        /// Read-only indexer; callers cannot replace entries, which keeps the start-step ordering
        /// that the searches rely on.
        /// </summary>
        public IndependentProcedureDiagnosis this[int index]
        {
            get { return (_list[index]); }
        }
        /// <summary>
        /// Sets all of the contained IndependentProcedureDiagnosis in/out of the tree.
        /// </summary>
        /// <param name="value"></param>
        public void UpdateConclusions()
        {
            // Marks every entry as pending recalculation; nothing is computed here.
            foreach (IndependentProcedureDiagnosis ipd in _list)
            {
                ipd.CalculationPending = true;
            }
        }
        /// <summary>
        /// Applies the same InTree value to every entry.
        /// </summary>
        public void SetInTree(bool value)
        {
            foreach (IndependentProcedureDiagnosis ipd in _list)
            {
                ipd.InTree = value;
            }
        }
        #endregion Parameters
        #endregion Public Members
        #region Variables
        /// <summary>
        /// Owned by this class and only reordered through the sorted insert and remove methods
        /// above; Clear empties it.
        /// </summary>
        private List<IndependentProcedureDiagnosis> _list;
        #endregion Variables
    }
}
