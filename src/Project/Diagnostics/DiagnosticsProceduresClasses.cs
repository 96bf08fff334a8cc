/*
 * Defines the common base for troubleshooting procedures, a sorted index that groups diagnostic
 * steps under a shared integer ID, and a small family of failure and repair records. A procedure
 * exposes a name that raises a change event, a step collection with a configured starting step,
 * and disposal that drops event subscribers. EquivalentIDsCollection keeps its groups ordered by
 * ID using a lower-bound binary search, so both insertion and lookup find their position without
 * scanning. Repair records build on RootFailure, which holds a suspect ID and an isolation flag,
 * by adding a failure probability, an item object, or both.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Scripting;
using System.ComponentModel;
using EVRALIX.Project.Design;

namespace EVRALIX.Project.Diagnostics
{
    public abstract class ITroubleshootingProcedure : IDisposable, IScriptedObject
    {
        #region Events

        /// <summary>
        /// Backing delegate for the public Changed event; despite the event's general name, it is
        /// raised only from OnNameChanged.
        /// </summary>
        private EventHandler NameChanged;

        public event EventHandler Changed
        {
            add { NameChanged += value; }
            remove { NameChanged -= value; }
        }

        #endregion

        #region Fields

        protected string _name;

        #endregion

        public abstract int TestID { get; internal set; }

        public virtual int ID { get; internal set; }

        public virtual string Name
        {
            get { return _name; }
            set
            {
                // Assigning the current name again returns early, so subscribers are not notified
                // when nothing changed.
                if (_name == value)
                    return;
                _name = value;
                OnNameChanged(EventArgs.Empty);
            }
        }

        public virtual string Description { get; set; }

        public virtual int StartDiagnosticStep_ID { get; protected set; }

        //ID of configured Step that should be initially displayed in a DiagnosticsSuite console IFF this Procedure is executed.
        //You can override DiagnosticProcedure startID if you are unsure which part of the Procedure should be active and diagnostics
        //are nested within diagnostics.

        public virtual DiagnosticStepCollection DiagnosticSteps { get; protected set; }

        public virtual ScriptedObjectObjectScriptCollection Scripts { get; protected set; }

        public virtual ProcedureLevel Level { get; set; }

        /// <summary>
        /// Resolved on every read by looking up StartDiagnosticStep_ID in DiagnosticSteps, so
        /// DiagnosticSteps must be assigned before this is used.
        /// </summary>
        public AbstractStep FirstStep
        {
            get
            {
                return DiagnosticSteps.Find(StartDiagnosticStep_ID);
            }
        }

        public virtual DiagnosticStrategy ParentStrategy { get; set; }

        public virtual Test RepairTestCheck { get; set; }

        public virtual DateTime RepairStartTime { get; set; }

        public bool InTree { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The delegate is cleared whatever the disposing flag is, releasing references held by
        /// subscribers.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            NameChanged = null;
        }

        public DiagnosticProcedure GetDiagnosticProcedure()
        {
            if (this is DiagnosticProcedure)
            {
                return this as DiagnosticProcedure;
            }
            // Any instance that is not a DiagnosticProcedure is cast to IndependentProcedure; an
            // instance of any other subclass makes this cast throw InvalidCastException.
            return ((IndependentProcedure)this).ParentProcedure;
        }

        protected virtual void OnNameChanged(EventArgs e)
        {
            if (NameChanged != null)
                NameChanged(this, e);
        }
    }

    /// <summary>
    /// Groups one or more steps under a single ID; the constructor seeds the list with one step, so
    /// a new group is never empty.
    /// </summary>
    internal class EquivalentIDs
    {
        public int ID { get; private set; }

        public List<DiagnosticStep> EquivalentSteps { get; private set; }

        public EquivalentIDs(int id, DiagnosticStep step)
        {
            ID = id;
            EquivalentSteps = new List<DiagnosticStep>();
            EquivalentSteps.Add(step);
        }

        public void AddEquivalentStep(DiagnosticStep step)
        {
            if (EquivalentSteps.Count == 0)
            {
                EquivalentSteps.Add(step);
                return;
            }

            // Insertion here keeps the list ordered by step ID and skips a step whose ID is
            // already present.
            int stepID = step.ID;
            int min, max, count;
            count = EquivalentSteps.Count;
            min = 0;
            max = count;
            // Lower-bound search ending at the first index whose ID is not below stepID. Example:
            // IDs 3, 7, 9 and stepID 8 give middle 1 (7 < 8, min becomes 2), then middle 2 (9 is
            // not below 8, max becomes 2), so the step is inserted at index 2, giving 3, 7, 8, 9.
            while (min < max)
            {
                var middle = min + (max - min) / 2;
                if (EquivalentSteps[middle].ID < stepID)
                    min = middle + 1;
                else
                    max = middle;
            }

            // An existing step with the same ID leaves the list unchanged.
            if (min < count && EquivalentSteps[min].ID == stepID)
            {
                return;
            }
            EquivalentSteps.Insert(min, step);
        }
    }

    /// <summary>
    /// Holds groups ordered by ascending ID; AddStep is the only method here that adds, and it
    /// inserts each new group at its sorted position.
    /// </summary>
    internal class EquivalentIDsCollection : IEnumerable<EquivalentIDs>
    {
        private List<EquivalentIDs> List;

        public EquivalentIDsCollection()
        {
            List = new List<EquivalentIDs>();
        }

        public EquivalentIDs this[int index]
        {
            get { return List[index]; }
            set
            {
                List[index] = value;
            }
        }

        public void AddStep(int id, DiagnosticStep step)
        {
            int count = List.Count;
            if (count == 0)
            {
                List.Add(new EquivalentIDs(id, step));
                return;
            }

            int min, max;
            min = 0;
            max = count;
            while (min < max)
            {
                int middle = min + (max - min) / 2;
                if (List[middle].ID < id)
                    min = middle + 1;
                else
                    max = middle;
            }

            // When the ID already has a group, the step is appended straight to that group's list,
            // bypassing AddEquivalentStep, so no ordering or duplicate check applies.
            if (min < count && List[min].ID == id)
            {
                List[min].EquivalentSteps.Add(step);
                return;
            }

            // Inserting at the lower-bound index keeps the list sorted, which FindByID's binary
            // search depends on.
            List.Insert(min, new EquivalentIDs(id, step));
        }

        /// <summary>
        /// Returns null when the collection is empty or no group has the requested ID.
        /// </summary>
        public EquivalentIDs FindByID(int id)
        {
            var count = List.Count;
            if (count == 0)
            {
                return null;
            }

            int min = 0;
            int max = count;

            while (min < max)
            {
                int guess = min + (max - min) / 2;
                if (List[guess].ID < id)
                    min = guess + 1;
                else
                    max = guess;
            }
            if (min < count && List[min].ID == id)
                return List[min];
            return null;
        }

        /// <summary>
        /// Yields groups in the list's sorted ID order, the same as the interface enumerators
        /// below.
        /// </summary>
        public IEnumerator<EquivalentIDs> Enumerate() { return List.GetEnumerator(); }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return List.GetEnumerator(); }

        IEnumerator<EquivalentIDs> IEnumerable<EquivalentIDs>.GetEnumerator() { return List.GetEnumerator(); }
    }

    /// <summary>
    /// Pairs a suspect ID with whether that suspect has been isolated.
    /// </summary>
    public class RootFailure
    {
        public int SuspectID { get; set; }

        public bool Isolated { get; set; }

        public RootFailure(int suspectID, bool isolated)
        {
            SuspectID = suspectID;
            Isolated = isolated;
        }
    }

    /// <summary>
    /// Adds an isolated failure probability to the base suspect record.
    /// </summary>
    public class RepairItem : RootFailure
    {
        public double IsolatedFailProb { get; set; }

        public RepairItem(int suspectID, bool isolated, double prob) : base(suspectID, isolated)
        {
            IsolatedFailProb = prob;
        }
    }

    /// <summary>
    /// Carries an item object alongside the suspect record but, unlike ItemRepairItem, no
    /// probability.
    /// </summary>
    public class HierRepairItem : RootFailure, IHRepairItem
    {
        public IItemObject ItemObject { get; set; }

        public HierRepairItem(IItemObject io, int suspectID, bool isolated) : base(suspectID, isolated)
        {
            ItemObject = io;
        }
    }

    public class ItemRepairItem : RepairItem, IHRepairItem
    {
        //If at a Subsystem or higher level, this is the object or a list of objects to replace to fix a RootFailureStep or Failure Mode.
        //  Determined by Locator section in Repairs tab of Failure Mode Suspect entry.  If this is one object, it's likely a step reference and fixes a RootFailureStep.
        //  If it's a list of objects, it's a Failure Mode Suspect entry.
        //If at a Component level, this is the specific object to replace to fix this part of a Failure Mode.

        public IItemObject ItemObject { get; set; }

        public ItemRepairItem(IItemObject io, int suspectID, bool isolated, double prob) : base(suspectID, isolated, prob)
        {
            ItemObject = io;
        }
    }
}
