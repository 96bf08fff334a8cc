namespace EVRALIX.Project.Tests
{
    using Diagnostics;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Stores a list of TestProcedures according to their Extension ID Hash
    /// </summary>
    class SortedTestProcedureExtIDHashList
    {
        private List<TestProcedure> _list;

        public SortedTestProcedureExtIDHashList()
        {
            _list = new List<TestProcedure>();
        }

        /// <summary>
        /// Inserts a TestProcedure in the list
        /// </summary>
        /// <param name="tp">the TestProcedure to be inserted</param>
        /// <returns>true if the TestProcedure was inserted, false if one with the same ID already exists</returns>
        public bool InsertIfAbsent(TestProcedure tp)
        {
            int hi;
            int lo;
            int mid;
            // The list must stay sorted ascending by Ext_ID_Hash for the binary search below to
            // find the right position.
            int hashKey = tp.Ext_ID_Hash;
            //check if the hash key already exists
            lo = 0;
            hi = _list.Count;
            while (lo < hi)
            {
                // Computed as lo + half the gap rather than (lo + hi) / 2, so the sum cannot
                // overflow int on very large lists.
                mid = lo + ((hi - lo) / 2);

                // This is a lower-bound search: lo ends at the first entry whose hash is not less
                // than hashKey, or at Count if there is none. For hashes [3, 7, 7, 9] and key 7,
                // lo ends at 1.
                if (_list[mid].Ext_ID_Hash < hashKey)
                    lo = mid + 1;
                else
                    hi = mid;
            }

            // Different IDs can share a hash, so every entry with an equal hash is compared by its
            // string ID before a duplicate is reported.
            if (lo < _list.Count)
            {
                //if items with the same hash exists, check if they are different based on actual ID
                if (_list[lo].String_Ext_ID == tp.String_Ext_ID)
                    return false;

                //search items with same ID below lo
                int i;
                // Walks down from just below the lower bound while hashes still equal the key.
                for (i = lo - 1; i >= 0; i--)
                    if (_list[i].Ext_ID_Hash != hashKey)
                        break;
                    else if (_list[i].String_Ext_ID == tp.String_Ext_ID)
                        return false;

                //search items with same ID from lo - 1 upwards
                for (i = lo - 1; i >= 0 && i < _list.Count; i++)
                    if (_list[i].Ext_ID_Hash != hashKey)
                        break;
                    else if (_list[i].String_Ext_ID == tp.String_Ext_ID)
                        return false;
            }

            //Found Lower bound => insert
            if (lo >= _list.Count)
                _list.Add(tp);
            else
                _list.Insert(lo, tp);
            // Inserting at the lower bound places the new entry before any existing entries with
            // the same hash, so the order by hash is kept.
            return true;
        }

        /// <summary>
        /// Inserts collection of TestProcedures in the list
        /// </summary>
        /// <param name="range">the TestProcedures to be inserted</param>
        public virtual void AddRange(IEnumerable<TestProcedure> range)
        {
            // The range is appended without a duplicate check, unlike InsertIfAbsent.
            _list.AddRange(range);
            // Re-sorting restores the order that the binary searches depend on.
            Sort();
        }

        /// <summary>
        /// Sorts the list according to the Extension IDs hash of TestProcedures
        /// </summary>
        public void Sort()
        {
            // List.Sort is not stable, so entries with equal hashes may change their relative
            // order. Lookups scan all entries with an equal hash, so this does not affect them.
            _list.Sort((t1, t2) => t1.Ext_ID_Hash.CompareTo(t2.Ext_ID_Hash));
        }

        /// <summary>
        /// Find a TestProcedure inserted in the list
        /// </summary>
        /// <param name="strID">the ID of the TestProcedure</param>
        /// <returns>the TestProcedure or null if it doesn't exist</returns>
        public TestProcedure FindByExtId(string strID)
        {
            int hi;
            int lo;
            int mid;

            // A null, empty or whitespace-only ID always returns null, before any hash is taken.
            if (String.IsNullOrWhiteSpace(strID))
                return null;

            // An entry is found only if its stored Ext_ID_Hash equals the GetHashCode of this same
            // string. string.GetHashCode can vary between processes, so stored hashes must come
            // from the current process.
            int hashKey = strID.GetHashCode();

            lo = 0;
            hi = _list.Count;
            while (lo < hi)
            {
                mid = lo + ((hi - lo) / 2);

                if (_list[mid].Ext_ID_Hash < hashKey)
                    lo = mid + 1;
                else
                    hi = mid;
            }

            // Checks the lower-bound entry first. The loops below then scan the entries with an
            // equal hash on either side of it.
            if (lo < _list.Count)
                if (_list[lo].String_Ext_ID == strID)
                    return _list[lo];

            int i = lo - 1;
            while (i >= 0 && _list[i].Ext_ID_Hash == hashKey)
                if (_list[i].String_Ext_ID == strID)
                    return _list[i];
                else
                    --i;

            i = lo + 1;
            while (i >= 1 && i < _list.Count && _list[i].Ext_ID_Hash == hashKey)
                if (_list[i].String_Ext_ID == strID)
                    return _list[i];
                else
                    ++i;

            return null;
        }
    }

    /// <summary>
    /// This class is used to encapsulate the DiagProcedure so that it can be used as a Test
    /// </summary>
    class DiagnosticProcedureTest : Test
    {
        /// <summary>
        /// The Diagnostic procedure
        /// </summary>
        public DiagnosticProcedure DiagnosticProcedure { get; private set; }

        /// <summary>
        /// Gets and sets the ID of the diag procedure
        /// </summary>
        public override int ID
        {
            // ID and TestProcedure_ID both read and write the wrapped procedure's ID, so setting
            // either one changes both.
            get { return DiagnosticProcedure.ID; }
            set { DiagnosticProcedure.ID = value; }
        }

        /// <summary>
        /// Gets and sets the ID of the diag procedure
        /// </summary>
        public override int TestProcedure_ID
        {
            get { return DiagnosticProcedure.ID; }
            set { DiagnosticProcedure.ID = value; }
        }

        /// <summary>
        /// Gets and sets the name of the diagnostic procedure
        /// </summary>
        public override string Name
        {
            get { return DiagnosticProcedure.Name; }
            set { DiagnosticProcedure.Name = value; }
        }

        /// <summary>
        /// Gets and sets the description of the diagnostic procedure
        /// </summary>
        public override string Description
        {
            get { return DiagnosticProcedure.Description; }
            set { DiagnosticProcedure.Description = value; }
        }

        /// <summary>
        /// Gets and sets the parent design of the diagnostic procedure
        /// </summary>
        public override ProjectData ParentDesign
        {
            // The design is always taken from the wrapped procedure's strategy. Assignments are
            // ignored.
            get { return DiagnosticProcedure.ParentStrategy.Design; }
            set { return; }
        }

        /// <summary>
        /// Creates a new instance of this class and initializes the corresponding diagnostic procedure
        /// </summary>
        /// <param name="diagProcedure">the diagnostic procedure to be encapsulated</param>
        public DiagnosticProcedureTest(DiagnosticProcedure diagProcedure)
            : base(true)
        {
            DiagnosticProcedure = diagProcedure;
            // The inner procedure wraps the same DiagnosticProcedure, so edits made through either
            // object reach the same data.
            Procedure = new DiagnosticProcedureTestProcedure(diagProcedure);
        }
    }

    /// <summary>
    /// Class used for the Procedure of DiagProcedureTest
    /// </summary>
    class DiagnosticProcedureTestProcedure : TestProcedure
    {

        public DiagnosticProcedure DiagnosticProcedure { get; private set; }

        public override int ID
        {
            get { return DiagnosticProcedure.ID; }
            set { DiagnosticProcedure.ID = value; }
        }

        public override string Name
        {
            get { return DiagnosticProcedure.Name; }
            set { DiagnosticProcedure.Name = value; }
        }

        public override string Description
        {
            get { return DiagnosticProcedure.Description; }
            set { DiagnosticProcedure.Description = value; }
        }

        public override Types.TestOutcomeCollection Outcomes
        {
            get
            {
                // The outcomes are re-imported from the wrapped procedure on every read, so they
                // reflect its current state.
                base.Outcomes.ImportProcedure(DiagnosticProcedure);
                return base.Outcomes;
            }
            set
            {
                base.Outcomes = value;
            }
        }

        public override List<Types.Parameter> Parameters
        {
            get { return DiagnosticProcedure.Parameters; }
            set { DiagnosticProcedure.Parameters = value; }
        }

        public override Types.DiagMLVersion Version
        {
            get { return DiagnosticProcedure.Version; }
            set { DiagnosticProcedure.Version = value; }
        }

        public override TestType ComplexTextType
        {
            // This type is fixed as FailureOutcome. Assignments are ignored.
            get { return TestType.FailureOutcome; }
            set { return; }
        }

        public override TestType TestType
        {
            get { return TestType.FailureOutcome; }
            set { return; }
        }

        public override TestType TreeTestType
        {
            get { return TestType.FailureOutcome; }
        }

        public DiagnosticProcedureTestProcedure(DiagnosticProcedure diagnosticProcedure)
            : base(true)
        {
            DiagnosticProcedure = diagnosticProcedure;
        }
    }
}
