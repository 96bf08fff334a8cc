/*
 * Works out which items are good, partially good, suspect or isolated for a diagnostic step. It
 * walks back through prior diagnostic steps and merges each step's recorded item statuses. Each
 * item ID is placed in at most one category, decided by the first step that reports it. It also
 * gathers the aspects of suspected repair items and raises CalculationCompleted when a result is
 * ready. StatusCalculated keeps a calculation from running twice until ClearStatuses or Reset
 * resets the lists and the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Collections;
using EVRALIX.Project.Design;
using EVRALIX.Project.Events;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Diagnostics
{
	public class ItemStatuses : IDisposable
	{
		#region Fields and Properties

        /// <summary>
        /// Set to the step passed to the latest calculation that had a non-null step.
        /// </summary>
        private AbstractStep calculatedStep;

        public event ItemStatusCalculatedHandler CalculationCompleted;

        /// <summary>
        /// Raised after a step calculation, after MergeStatuses, and by NotifyChildCalculated.
        /// </summary>
        protected virtual void OnItemStatusCalculated(EventArgs e)
        {
            if (this.CalculationCompleted != null)
                this.CalculationCompleted(this, e);
        }

        public SortedIntList Good { get; set; }
        public SortedIntList PartiallyGood { get; set; }
        public SortedIntList PrimarySuspect { get; set; }
        public SortedIntList SecondarySuspect { get; set; }
        public SortedIntList Isolated { get; set; }
        public SortedIntList IsolatedWithin { get; set; }

        /// <summary>
        /// Every item ID that has been offered a category, including items whose status is Unknown.
        /// HasMatchingStatus searches this list.
        /// </summary>
        public SortedIntList StatusSet { get; set; }
        public ItemAspectCollection SuspectedAspects { get; set; }

		/// <summary>
		/// True if the actual item statuses have been calculated; false otherwise. The default value is false.
		/// </summary>
		public bool StatusCalculated { get; set; }

        /// <summary>
        /// The union of the PrimarySuspect, Isolated and IsolatedWithin items, and of Suspects
        /// lists merged in from other instances.
        /// </summary>
        public SortedIntList Suspects { get; set; }
		
		#endregion

		#region Constructors

        public ItemStatuses()
        {
            Good = new SortedIntList();
            PartiallyGood = new SortedIntList();
            PrimarySuspect = new SortedIntList();
            SecondarySuspect = new SortedIntList();
            Isolated = new SortedIntList();
            IsolatedWithin = new SortedIntList();

            Suspects = new SortedIntList();
            SuspectedAspects = new ItemAspectCollection();
            StatusSet = new SortedIntList();

            StatusCalculated = false;
        }

		#endregion

		#region Methods

		#region Helper Methods

        #region Calculate Statuses

        /// <summary>
        /// The statuses argument is not read; this only raises CalculationCompleted for this
        /// instance.
        /// </summary>
        public void NotifyChildCalculated(ItemStatuses statuses)
        {
            OnItemStatusCalculated(new EventArgs());
        }

        /// <summary>
        /// Appends every category list and aspect of each instance to this one, then raises the
        /// event once for the whole batch. StatusCalculated is left unchanged.
        /// </summary>
        public void MergeStatuses(List<ItemStatuses> others)
        {
            foreach (ItemStatuses statuses in others)
            {
                SecondarySuspect.AddRange(statuses.SecondarySuspect);
                PrimarySuspect.AddRange(statuses.PrimarySuspect);
                PartiallyGood.AddRange(statuses.PartiallyGood);
                IsolatedWithin.AddRange(statuses.IsolatedWithin);
                Good.AddRange(statuses.Good);
                Isolated.AddRange(statuses.Isolated);
                foreach (ItemAspect aspect in statuses.SuspectedAspects)
                    SuspectedAspects.InsertItem(aspect);
                StatusSet.AddRange(statuses.StatusSet);
                Suspects.AddRange(statuses.Suspects);
            }
            OnItemStatusCalculated(new EventArgs());
        }

        /// <summary>
        /// Clearing first resets StatusCalculated, so the calculation below always runs, unlike a
        /// direct call to CalculateStepStatuses.
        /// </summary>
        public void CalculateForStep(AbstractStep step, SuspectedFailures suspectedfailures, ProjectData data)
        {
            ClearStatuses();
            CalculateStepStatuses(step, suspectedfailures, data);
        }

        public void SetNotTestedToFailing(AbstractStep step, SuspectedFailures suspectedfailures, ProjectData data) => CalculateForStep(step, suspectedfailures, data);

        public void CalculateStepStatuses(AbstractStep step, SuspectedFailures suspectedfailures, ProjectData projectdata)
        {
            // Does nothing, and raises no event, once statuses have been calculated.
            if (!StatusCalculated)
            {
                if (step != null)
                {
                    ClearStatuses();
                    calculatedStep = step;

                    // Any step that is not a DiagnosticStep must be a ChildStep, or the cast
                    // throws; a child step starts from its parent's data.
                    DiagnosticStep diagnosticStep = (step is DiagnosticStep) ? (DiagnosticStep)step : ((ChildStep)step).Parent;

                    // Steps are merged from the given step backwards. Because StatusSet.Add
                    // decides which merge categorises an item, the status from the step nearest
                    // the given one wins. A prior step that is not a DiagnosticStep ends the walk.
                    while (diagnosticStep != null && diagnosticStep.PriorStep != null)
                    {
                        MergeItemStatusData(diagnosticStep.ItemStatusData);

                        // For a child step, the walk stops after merging the nearest detection
                        // test, so earlier steps are not included.
                        if (diagnosticStep.IsDetectionTest && !(step is DiagnosticStep))
                            diagnosticStep = null;
                        else
                            diagnosticStep = diagnosticStep.PriorStep as DiagnosticStep;
                    }
                    // Reached only when the walk hit a step with no PriorStep; that first step's
                    // data is merged as well.
                    if (diagnosticStep != null)
                        MergeItemStatusData(diagnosticStep.ItemStatusData);
                    StatusCalculated = true;
                }

                // Runs even when step is null, but StatusCalculated then stays false. A failure
                // whose SuspectID gives no item is skipped.
                foreach (RootFailure failure in suspectedfailures.RepairItems)
                {
                    Item repair = projectdata.Items[failure.SuspectID];
                    if (repair != null)
                    {
                        foreach (ItemAspect aspect in repair.Aspects)
                            SuspectedAspects.InsertItem(aspect);
                        if (repair.Objects.Count > 0)
                        {
                            foreach (ItemObject itemObject in repair.Objects)
                            {
                                 foreach (ItemAspect aspect in itemObject.Aspects)
                                    SuspectedAspects.InsertItem(aspect);
                            }
                        }
                    }
                }
                OnItemStatusCalculated(new EventArgs());
            }
        }

        public void MergeItemStatusData(ItemStatusData data)
        {
            if (data != null)
            {
                // An item is placed in a category only when StatusSet.Add accepts its ID.
                // SecondarySuspect is never filled here.
                int max = data.ItemStatuses.Count, current = 0;
                while (current < max)
                {
                    int itemID = data.ItemStatuses[current].Item_ID;
                    if (StatusSet.Add(itemID))
                    {
                        switch (data.ItemStatuses[current].Status)
                        {
                            case Status.Good:
                                Good.Add(itemID);
                                break;
                            case Status.PartiallyGood:
                                PartiallyGood.Add(itemID);
                                break;
                            case Status.PrimarySuspect:
                                PrimarySuspect.Add(itemID);
                                Suspects.Add(itemID);
                                break;
                            case Status.Isolated:
                                Isolated.Add(itemID);
                                Suspects.Add(itemID);
                                break;
                            case Status.IsolatedWithin:
                                IsolatedWithin.Add(itemID);
                                Suspects.Add(itemID);
                                break;
                            // Unknown items are still recorded in StatusSet, so HasMatchingStatus
                            // returns true for them.
                            case Status.Unknown:
                            default:
                                break;
                        }
                    }
                    ++current;
                }
            }
        }

		/// <summary>
		/// Searches the calculated status set for the given item.
		/// </summary>
		/// <param name="itemID"></param>
        /// <returns>True if a status has been calculated for the item; false otherwise.</returns>
        public bool HasMatchingStatus(int itemID)
        {
            // Lower-bound binary search, which requires StatusSet to be sorted ascending. For
            // example, with [3, 7, 9] and itemID 8, low ends at 2, StatusSet[2] is 9, and the
            // result is false.
            int low = 0, high = StatusSet.Count;
            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (StatusSet[mid] >= itemID)
                    high = mid;
                else
                    low = mid + 1;
            }
            return low < StatusSet.Count && StatusSet[low] == itemID;
        }

        /// <summary>
        /// Clears all the SortedIntLists being used to hold the calculated status values.
        /// </summary>
        public void Reset() => ClearStatuses();

        public void ClearStatuses()
        {
            Good.Clear();
            StatusCalculated = false;
            StatusSet.Clear();
            Isolated.Clear();
            IsolatedWithin.Clear();
            PartiallyGood.Clear();
            PrimarySuspect.Clear();
            SecondarySuspect.Clear();

            SuspectedAspects.DetachItems(false);
            Suspects.Clear();
        }

		#endregion

		#endregion

		public void Dispose()
		{	
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Removes every handler from CalculationCompleted so subscribers are no longer referenced.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
            if (disposing && CalculationCompleted != null)
                foreach (ItemStatusCalculatedHandler method in CalculationCompleted.GetInvocationList())
                    CalculationCompleted -= method;
		}

		#endregion
	}
}
