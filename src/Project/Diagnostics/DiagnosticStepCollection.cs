/*
 * Keeps a list of steps sorted either by step ID or by execution ID, and uses binary search to
 * insert steps without duplicates and to look them up. The CollectionType setter points the public
 * Add and Find delegates at the matching pair of methods, so each constructor and Read sets it
 * before those delegates can be used. Read and the constructor that takes a sequence both sort by
 * ID, which keeps the list in the order FindByID expects. The indexer setter, AddChildSteps and
 * the Sort overloads change the list directly, so they can leave it out of the order the binary
 * searches rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Diagnostics
{
    public class DiagnosticStepCollection : IDSISerializer, IEnumerable<AbstractStep>, IDisposable
    {
        public delegate void AddStepHandler(AbstractStep step);

        public delegate AbstractStep FindStepHandler(int id);

        public enum StepCollectionType
        {
            IDSorted,
            ExecutionSorted,
            /// <summary>
            /// This has the same value as ExecutionSorted, so the setter's ExecutionSorted case
            /// also handles it.
            /// </summary>
            HybridIndexedContainer = ExecutionSorted
        }

        /// <summary>
        /// Write emits this as the first Int16 of the stream, and Read reads that Int16 and
        /// discards it.
        /// </summary>
        private static readonly short FILEVER = 5;
        private StepCollectionType collectionType;
        /// <summary>
        /// Callers invoke collection.Add(step) or collection.Find(id). Both delegates are
        /// reassigned whenever CollectionType changes.
        /// </summary>
        public AddStepHandler Add;
        public FindStepHandler Find;

        public StepCollectionType CollectionType
        {
            get => collectionType;

            private set
            {
                collectionType = value;
                switch (value)
                {
                    case StepCollectionType.IDSorted:
                        Add = AddByID;
                        Find = FindByID;
                        break;
                    case StepCollectionType.ExecutionSorted:
                        Add = AddByExecution;
                        Find = FindByExecutionID;
                        break;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When disposing, each step is disposed and then removed, which leaves the collection
        /// empty. With disposing false, nothing is done.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var step in List) step.Dispose();
                List.Clear();
            }
        }

        public List<AbstractStep> List { get; private set; }

        /// <summary>
        /// Returns a new, empty list that has no link to any collection instance.
        /// </summary>
        public static List<AbstractStep> CreateDiagnosticStepCollection() => new List<AbstractStep>();

        public DiagnosticStepCollection()
        {
            CollectionType = StepCollectionType.IDSorted;
            List = new List<AbstractStep>();
        }

        public DiagnosticStepCollection(StepCollectionType type)
        {
            CollectionType = type;
            List = new List<AbstractStep>();
        }

        public DiagnosticStepCollection(int initialCapacity)
        {
            CollectionType = StepCollectionType.IDSorted;
            List = new List<AbstractStep>(initialCapacity);
        }

        public DiagnosticStepCollection(IEnumerable<AbstractStep> steps)
        {
            CollectionType = StepCollectionType.IDSorted;
            List = new List<AbstractStep>(steps);
            // This sorts by ID so that the ID-based binary search works on the copied steps.
            List.Sort(CompareByID);
        }

        public AbstractStep this[int index]
        {
            get => List[index];
            // Replaces the element in place without re-sorting or checking for duplicate IDs.
            set => List[index] = value;
        }

        public int Count => List.Count;

        /// <summary>
        /// Does a lower-bound binary search on ID. For IDs [2,5,9] and a new ID of 7: index 1
        /// (5&lt;7) sets low to 2, then index 2 (9&gt;=7) sets high to 2, so the step is inserted
        /// at 2, giving [2,5,7,9]. Adding 5 instead stops at index 1, and because that ID already
        /// exists, the call returns without inserting.
        /// </summary>
        private void AddByID(AbstractStep step)
        {
            // go thru steps and find the position to insert based on ID.

            var high = List.Count;
            if (high == 0)
            {
                List.Add(step);
                return;
            }

            var low = 0;
            var searchID = step.ID;
            var index = 0;

            while (true)
            {
                if (low == high) break;
                // The midpoint is rounded down, so index is always at least low and less than
                // high.
                index = low + (int) Math.Floor((high - low) / 2.0);
                var testStep = List[index];
                if (testStep.ID < searchID)
                    low = index + 1;
                else
                    high = index;
            }

            // If an existing step has an equal ID, the new step is silently dropped, so each ID
            // appears at most once.
            if (low < List.Count)
                if (List[low].ID == searchID)
                    return;

            List.Insert(low, step);
        }

        private void AddByExecution(AbstractStep step)
        {
            // go thru steps and find the position to insert based on executionID.

            var high = List.Count;
            if (high == 0)
            {
                List.Add(step);
                return;
            }

            var low = 0;
            // This reads step.Execution, so every step added in this mode must have an Execution,
            // and so must the steps already in the list.
            var searchID = step.Execution.ID;
            var index = 0;

            while (low < high)
            {
                index = low + (int) Math.Floor((high - low) / 2.0);
                var testStep = List[index];
                if (testStep.Execution.ID < searchID)
                    low = index + 1;
                else
                    high = index;
            }

            if (low < List.Count)
                if (List[low].Execution.ID == searchID)
                    return;

            List.Insert(low, step);
        }

        public void AddChildSteps(IEnumerable<DiagnosticStep> steps)
        {
            // Appends at the end without searching or sorting, so duplicates and out-of-order IDs
            // are possible.
            foreach (var step in steps) List.Add(step);
        }

        public void AddChildSteps(IEnumerable<ChildStep> steps)
        {
            foreach (var step in steps) List.Add(step);
        }

        /// <summary>
        /// This is a linear membership test, unlike ContainsStep and ContainsID, which go through
        /// Find.
        /// </summary>
        public bool Contains(AbstractStep step)
        {
            return List.Contains(step);
        }

        public void Clear()
        {
            List.Clear();
        }

        /// <summary>
        /// Adds the read DiagnosticSteps after any steps already present, then switches to ID order
        /// and sorts the whole list.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            reader.ReadInt16();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                var diag = reader.ReadObject<DiagnosticStep>();
                List.Add(diag);
            }

            CollectionType = StepCollectionType.IDSorted;
            List.Sort(CompareByID);
        }

        private static int CompareByID(AbstractStep step1, AbstractStep step2)
        {
            return step1.ID.CompareTo(step2.ID);
        }

        /// <summary>
        /// Writes the version, the count and then each step's DiagnosticStep. The returned size
        /// sums only what WriteObject reports for the steps.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            var size = 0;
            writer.Write(FILEVER);

            var count = List.Count;
            writer.Write(count);

            for (var i = 0; i < count; i++)
                size += ProjectWriter.WriteObject(writer, List[i].GetDiagnosticStep());

            return size;
        }

        /// <summary>
        /// Uses the same lower-bound search as AddByID. It returns null for an empty list or a
        /// missing ID, and correct results need the list to be sorted by ID.
        /// </summary>
        public AbstractStep FindByID(int id)
        {
            var high = List.Count;
            var index = 0;
            var low = 0;

            while (low < high)
            {
                index = low + (int) Math.Floor((high - low) / 2.0);
                var step = List[index];
                if (step.ID < id)
                    low = index + 1;
                else
                    high = index;
            }

            if (low < List.Count)
                if (List[low].ID == id)
                    return List[low];

            return null;
        }

        public AbstractStep GetStepInside(int id) => Find(id);
        public AbstractStep GetStepFromID(int id) => Find(id);
        /// <summary>
        /// This is a linear scan that returns the first step whose Execution is a TestExecution
        /// with a matching TestID, or null if there is none.
        /// </summary>
        public AbstractStep GetByTestID(int testID) => List.Find(s => s.Execution is TestExecution && s.Execution.TestID == testID);
        /// <summary>
        /// This is a linear scan, so it finds equal IDs even when the list is unsorted or ordered
        /// by execution.
        /// </summary>
        public List<AbstractStep> FindAll(int id) => List.FindAll(s => s.ID == id);
        public List<AbstractStep> CreateCollectionOfNextSteps(int id) => FindAll(id);

        /// <summary>
        /// This mirrors FindByID but compares Execution.ID, so it needs the list to be sorted by
        /// execution ID.
        /// </summary>
        public AbstractStep FindByExecutionID(int id)
        {
            var high = List.Count;
            var index = 0;
            var low = 0;

            while (low < high)
            {
                index = low + (int) Math.Floor((high - low) / 2.0);
                var step = List[index];
                if (step.Execution.ID < id)
                    low = index + 1;
                else
                    high = index;
            }

            if (low < List.Count)
                if (List[low].Execution.ID == id)
                    return List[low];

            return null;
        }

        public bool ContainsStep(AbstractStep step)
        {
            return Find(step.ID) != null;
        }

        /// <summary>
        /// Goes through the Find delegate, so in ExecutionSorted mode the given number is matched
        /// against Execution.ID.
        /// </summary>
        public bool ContainsID(int id)
        {
            return Find(id) != null;
        }

        public IEnumerator GetStepEnumerator()
        {
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
#pragma warning disable IDE0007 // Use implicit type
            return List.GetEnumerator();
#pragma warning restore IDE0007 // Use implicit type
        }

        IEnumerator<AbstractStep> IEnumerable<AbstractStep>.GetEnumerator()
        {
#pragma warning disable IDE0007 // Use implicit type
            return List.GetEnumerator();
#pragma warning restore IDE0007 // Use implicit type
        }

        public void ForEachStep(Action<AbstractStep> change)
        {
            foreach (var step in List) change(step);
        }

        private static int CompareByExecutionID(AbstractStep step1, AbstractStep step2)
        {
            return step1.Execution.ID.CompareTo(step2.Execution.ID);
        }

        public void SortByID()
        {
            List.Sort(CompareByID);
        }

        public void SortByExecutionID()
        {
            List.Sort(CompareByExecutionID);
        }

        public void Sort(Comparison<AbstractStep> comparison)
        {
            List.Sort(comparison);
        }

        public void Sort(IComparer<AbstractStep> comparer)
        {
            List.Sort(comparer);
        }

        /// <summary>
        /// Keeps only the elements whose runtime type is DiagnosticStep or derives from it, in list
        /// order.
        /// </summary>
        public List<DiagnosticStep> GetDiagnosticSteps()
        {
            var res = new List<DiagnosticStep>();
            foreach (var step in List)
            {
                var d = step as DiagnosticStep;
                if (d != null)
                    res.Add(d);
            }

            return res;
        }

        public List<ChildStep> GetChildSteps()
        {
            var res = new List<ChildStep>();
            foreach (var step in List)
            {
                var d = step as ChildStep;
                if (d != null)
                    res.Add(d);
            }

            return res;
        }
    }
}
