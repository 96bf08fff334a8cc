using System;
using System.Collections;
using System.Collections.Generic;

using EVRALIX.Serialization;
using EVRALIX.Workbench.Session;
using EVRALIX.Workbench.Reports;
using EVRALIX.Reports;
using EVRALIX.Workbench.Session.Report;

namespace EVRALIX.Project.Tests.Results
{	
	public class TestResultsCollection : IDisposable, IEnumerable<TestResults>, IDSISerializer
	{
		private static readonly Int16 FILEVER = 5;

		#region Events
		public event EventHandler CollectedResultsModified;
        protected void OnCollectedResultsChanged(EventArgs e)
        {
            if (this.CollectedResultsModified != null)
                this.CollectedResultsModified(this, e);
        }

        public event EventHandler CollectionModified;
        protected void OnCollectionChanged(EventArgs e)
        {
            if (this.CollectionModified != null)
                this.CollectionModified(this, e);
        }

        public event EventHandler GuidedResultsModified;
        protected void OnGuidedResultsChanged(EventArgs e)
        {
            if (this.GuidedResultsModified != null)
                this.GuidedResultsModified(this, e);
        }
        #endregion
		
		#region Fields
		private ProjectData _design = null;
        private bool updatingIsApplied = false;
        #endregion
		#region Properties
		public ProjectData Design
        {
            get { return this._design; }
            set
            {
                // The UUT values are refreshed only when the design really changes. Setting null
                // keeps the previous UUT values.
                if (this._design != value)
                {
                    this._design = value;
                    if (this.UUT == null)
                        this.UUT = new TestResultsUUT();
                    if (this._design != null)
                    {
                        this.UUT.Version = this._design.ModelVersion;
                        this.UUT.Model_ID = this._design.Model;
                        this.UUT.Unit_ID = "SN1234567";
                    }
                }
            }
        }

        public TestResultsUUT UUT { get; private set; }

        public TestResults CompiledResults { get; private set; }

        public List<List<TestResults>> HistoryResults { get; private set; }

        private List<TestResults> AllResults { get; set; }

        /// <summary>
        /// Gets the current guided test results that have been given to the collection.
        /// </summary>
        public TestResults CurrentGuidedResults
        {
            get
            {
                // The getter has a side effect: when no applied guided set exists, it builds one
                // from the UUT values and adds it without compiling. The same holds for the
                // fault-code and manual-entry getters.
                TestResults results = this.FindResultsBy(ResultBy.Guided);
                if (results is null)
                {
                    results = TestResults.New(UUT.Model_ID, UUT.Version, UUT.Unit_ID, this.Design);
                    this.AddResult(results, false);
                }

                return results;
            }
        }

        /// <summary>
        /// Gets the current fault code results that have been given to the collection.
        /// </summary>
        public TestResults CurrentFaultCodes
        {
            get
            {
                TestResults results = this.FindResultsBy(ResultBy.FaultCodes);
                if (results is null)
                {
                    results = TestResults.NewFC(UUT.Model_ID, UUT.Version, UUT.Unit_ID, this.Design);
                    this.AddResult(results, false);
                }

                return results;
            }
        }

        /// <summary>
        /// Gets all results that will be included when asked for current troubleshooting results for export.
        /// </summary>
        public TestResults CurrentTroubleshootingResults
        {
            get
            {
                // Builds a new set on every read and adds the same TestResult objects, not copies.
                // Only applied guided and fault-code sets take part, and guided results come
                // first.
                TestResults combinedResults = new TestResults();

                // Get the troubleshooting results if they exist and check each result
                TestResults guidedResults = this.FindResultsBy(ResultBy.Guided);
                if (guidedResults != null)
                {
                    foreach (TestResult testResult in guidedResults)
                        combinedResults.Add(testResult);
                }

				// Pull in the potential Fault test results if they exist and check each result
                TestResults faultResults = this.FindResultsBy(ResultBy.FaultCodes);
                if (faultResults != null)
                {
                    foreach (TestResult testResult in faultResults)
                        combinedResults.Add(testResult);
                }

                return combinedResults;
            }
        }

        /// <summary>
        /// Gets the current manual entry results that have been given to the collection.
        /// </summary>
        public TestResults CurrentManualEntryResults
        {
            get
            {
                TestResults results = this.FindResultsBy(ResultBy.ManualEntry);
                if (results is null)
                {
                    results = TestResults.NewManualEntry(UUT.Model_ID, UUT.Version, UUT.Unit_ID, this.Design);
                    this.AddResult(results, false);
                }

                return results;
            }
        }
        #endregion
        #region Properties - Index
        /// <summary>
        /// Gets the earliest posted applied results of the given kind, or null when there are none.
        /// </summary>
        public TestResults FindResultsBy(ResultBy resultID)
        {
            // Only applied sets are considered. With several matches the oldest PostedOn wins, so
            // a newer applied set of the same kind is not returned here.
            List<TestResults> resultsModules = new List<TestResults>();
            foreach (TestResults results in this.AllResults)
            {
                if (results.ResultBy == resultID && results.IsApplied == true)
                    resultsModules.Add(results);
            }

            if (resultsModules.Count > 0)
            {
                if (resultsModules.Count > 1)
                    resultsModules.Sort((r1, r2) => r1.PostedOn.CompareTo(r2.PostedOn));
                return resultsModules[0];
            }
            else
                return null;
        }

        public TestResults this[int index]
        {
            get { return this.AllResults[index]; }
            set { this.AllResults[index] = value; }
        }

        public int Count
        {
            get { return this.AllResults.Count; }
        }
        #endregion
        #region Constructors & Destructor

        public TestResultsCollection()
        {
            this.Initialize();
            this.Design = null;
        }

        public TestResultsCollection(ProjectData design)
        {
            this.Initialize();
            this.Design = design;
        }

        private void Initialize()
        {
            this.UUT = new TestResultsUUT();
            this.CompiledResults = new TestResults();
            this.HistoryResults = new List<List<TestResults>>();
            this.AllResults = new List<TestResults>();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                #region Events
                // Removes every subscriber so that listeners do not keep this object alive after
                // disposal.
                if (this.CollectedResultsModified != null)
                    foreach (var handler in this.CollectedResultsModified.GetInvocationList())
                        CollectedResultsModified -= (EventHandler)handler;
                if (this.CollectionModified != null)
                    foreach (var handler in this.CollectionModified.GetInvocationList())
                        CollectionModified -= (EventHandler)handler;
                if (this.GuidedResultsModified != null)
                    foreach (var handler in this.GuidedResultsModified.GetInvocationList())
                        this.GuidedResultsModified -= (EventHandler)handler;
                #endregion
                #region Objects
                // Clearing first disposes the sets and raises the events while the design is still
                // set. Design is set to null afterwards, which leaves the UUT values unchanged.
                this.ClearAllResults(); // clear all results
                this.Design = null;
                this.CompiledResults = null;
                #endregion
            }
        }
        #endregion

        #region Resource Manipulation - Tests
        /// <summary>
        /// Gets the compiled result of a test.
        /// </summary>
        /// <param name="test">The required test.</param>
        /// <returns></returns>
        public TestResult GetCompiledResult(Test test)
        {
            return this.CompiledResults.GetTestResult(test.ID);
        }

        /// <summary>
        /// Initializes the compiled results again for the current design.
        /// </summary>
        public void ReloadCompiledResults()
        {
            this.CompiledResults.Initialize(this.Design);
        }

        /// <summary>
        /// Does all compiling into CompiledResults based on all the applied results.
        /// </summary>
        public void CompileResults()
        {
             //clear out any existing results in CompiledResults
            this.CompiledResults.Clear();
            //look through all results and compile them into CompiledResults by test id.
            foreach (TestResults results in this.AllResults)
            {
                if (results.IsApplied == true)
                {
                    // PostedOn becomes the latest of any applied set's PostedOn and any test's
                    // EndDateTime. For example, a set posted at 10:00 holding a test that ended at
                    // 10:05 gives 10:05.
                    if (this.CompiledResults.PostedOn < results.PostedOn)
                    {
                        this.CompiledResults.PostedOn = results.PostedOn;
                    }

                    // A later applied set overwrites test entries from an earlier one through
                    // UpdateFrom, so list order decides which value wins. Tests met for the first
                    // time are cloned, so the compiled view does not share objects with the source
                    // sets.
                    foreach (TestResult testResult in results)
                    {
                        TestResult compiledTest = this.GetCompiledResult(testResult.Test);
                        if (compiledTest != null)
                        {
                            compiledTest.UpdateFrom(testResult);
                            if (this.CompiledResults.PostedOn < compiledTest.EndDateTime)
                            {
                                this.CompiledResults.PostedOn = compiledTest.EndDateTime;
                            }
                        }
                        else
                        {
                            this.CompiledResults.Add(testResult.Clone());
                            if (this.CompiledResults.PostedOn < testResult.EndDateTime)
                            {
                                this.CompiledResults.PostedOn = testResult.EndDateTime;
                            }
                        }
                    }
                }
            }
            // Fires even when nothing is applied, so listeners also see an emptied view.
            this.OnCollectedResultsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Delete particular Test in all the measurements.
        /// </summary>
        /// <param name="test">Selected Test to be deleted</param>
        public void RemoveResultsForTest(Test test)
        {
            // A null test is ignored. Entries are removed from every set whether it is applied or
            // not, and the compiled view is not rebuilt.
            if (test is null) return;
            foreach (TestResults testresult in this.AllResults)
            {
                TestResult result = testresult.GetResult(test);
                if (result != null)
                {
                    testresult.Remove(result);
                }
            }
        }

        /// <summary>
        /// Delete particular TestResults with ID in all measurements.
        /// </summary>
        /// <param name="id">ID of TestResults to be deleted</param>
        public void RemoveResultsByTestId(int id)
        {
            foreach (TestResults testresult in this.AllResults)
            {
                TestResult result = testresult.GetTestResult(id);
                if (result != null)
                {
                    testresult.Remove(result);
                }
            }
        }
        #endregion
        #region Resource Manipulation - Measurements
        /// <summary>
        /// Applies fault code results to the collection.
        /// </summary>
        /// <param name="session">The session that supplies the unit information.</param>
        /// <param name="results">The results that are to be applied.</param>
        /// <param name="clearTestResults">Indicates whether the existing results are moved to the history first.</param>
        public void ApplyFaultCodes(EVRALIX.Workbench.Session.WorkbenchSession session, FaultCodes results, bool clearTestResults)
        {
            bool compile = false;
            // The old sets are copied into HistoryResults as a new list, so clearing AllResults
            // does not empty the history entry. Handlers are detached so the archived sets no
            // longer trigger compiles here.
            if (clearTestResults)
            {
                this.HistoryResults.Add(new List<TestResults>(this.AllResults));
                foreach (TestResults result in AllResults)
                    result.IsAppliedChanged -= results_IsAppliedChanged;
                AllResults.Clear();
                compile = true;
            }

            // Reading CurrentFaultCodes adds an empty fault-code set when none is applied. After a
            // clear, fc is always that fresh set, so the else branch never runs and the incoming
            // codes are copied into it instead.
            FaultCodes fc = this.CurrentFaultCodes as FaultCodes;
            if (fc != null && fc.IsApplied)
            {
                // When the caller passes the set already in use, nothing is copied, which avoids
                // adding each result to itself.
                if (fc != results)
                {
                    foreach (TestResult result in results)
                        fc.Results.Add(result);
                    compile = true;
                }
            }
            else
            {
                if (fc != null)
                    compile = true;
                AllResults.Add(results);
            }

            if (clearTestResults)
            {
                // A new guided set is created only when fault codes are present. Without a design,
                // the fixed placeholder model, version and unit values are used.
                if (!results.IsEmpty)
                {
                    TestResults ef = this.Design != null ? TestResults.New(session.Model, session.ModelVersion, session.UUT.UnitID, this.Design) : TestResults.New("N/A", "1.00", "000000", this.Design);
                    AllResults.Add(ef);
                    OnGuidedResultsChanged(EventArgs.Empty);
                }

                // Handlers are attached to every set again, including the fresh ones, because they
                // were all detached above.
                foreach (TestResults result in AllResults)
                    result.IsAppliedChanged += results_IsAppliedChanged;
            }

            if (compile)
                CompileResults();
        }

        /// <summary>
        /// Add collection of results.
        /// </summary>
        /// <param name="results">Specific result to be added.</param>
        /// <param name="clearTestResults">Indicates whether the results are compiled after adding.</param>
        public void AddResult(TestResults results, bool clearTestResults)
        {
            this.MergeResults<INullableMultiResults>(results, false, false, clearTestResults);
        }

        /// <summary>
        /// Add collection of results.
        /// </summary>
        /// <param name="results">Specific result to be added.</param>
        /// <param name="otherResultsCompiled">Indicates whether guided results already in the collection are removed.</param>
        /// <param name="clearBySource">Indicates whether guided and manual entry results already in the collection are removed.</param>
        /// <param name="clearTestResults">Indicates whether the results are compiled after adding.</param>
        public void MergeResults<T>(TestResults results, bool otherResultsCompiled, bool clearBySource, bool clearTestResults)
            where T : IMultiResults, new()
        {
            if (results is null)
                return;
            // Returns without adding anything when no design is set. This also makes the
            // current-set getters return a set that is not in the collection.
            if (this.Design is null)    // ensure design is loaded before anything is applied
                return;

            // The set is initialized against the design before any comparison or add, so its tests
            // match the current design.
            results.Initialize(this.Design);

            results.IsAppliedChanged += this.results_IsAppliedChanged;

            int i = AllResults.Count;
            int referencedCount = 0;
            // Walks backwards so RemoveAt does not shift the items still to be visited. Import
            // sets with a reference to the same source as the incoming set are replaced; the
            // others are only counted, and that count decides below whether the multiple-result
            // merge runs.
            while (--i >= 0)
            {
                TestResults item = AllResults[i];
                if (item.ResultBy == ResultBy.Import && item.Reference != null)
                {
                    if (item.Reference == results.Reference)
                        AllResults.RemoveAt(i);
                    else
                        referencedCount++;
                    continue;
                }

                // && binds tighter than ||, so this removes guided sets when either flag is set,
                // and the guided-changed event fires only when the incoming set is not itself
                // guided, since that case raises it after the add.
                if (otherResultsCompiled && item.ResultBy == ResultBy.Guided || clearBySource && item.ResultBy == ResultBy.Guided)
                {
                    AllResults.RemoveAt(i);
                    if (results.ResultBy != ResultBy.Guided)
                        OnGuidedResultsChanged(EventArgs.Empty);
                    continue;
                }

                if (clearBySource && item.ResultBy == ResultBy.ManualEntry)
                    AllResults.RemoveAt(i);
            }

            // Perform the multiple result compile
            if (referencedCount > 0)
            {
                T mr = new T();
                mr.AddResults(this, results);
                mr.Dispose();
            }

            // The new set is added after the removal pass, so it can never remove itself even when
            // its reference matches.
            this.AllResults.Add(results);	// Add the new result
            if (results.ResultBy == ResultBy.Guided)
                OnGuidedResultsChanged(EventArgs.Empty);

            if (clearTestResults == true)
                this.CompileResults();		// Perform the compile for the new module
            
            this.OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Keeps a single guided result applied and compiles the new test results.
        /// </summary>
        private void results_IsAppliedChanged(object sender, EventArgs e)
        {
            // Setting IsApplied on another set raises this handler again. The flag keeps those
            // nested calls from recompiling once for every set switched off.
            if (this.updatingIsApplied) return;
            TestResults ar = sender as TestResults;
            if (ar is null) return;
            // Only a guided set becoming applied switches the others off. Sets whose ResultBy
            // passes IsCodeEighteen lose IsApplied here, so at most one of them stays applied.
            // Every other change just recompiles.
            if (ar.IsApplied && ar.ResultBy == ResultBy.Guided)
            {
                // Update results to see if there is more than one applied
                foreach (TestResults t in AllResults)
                {
                    if (t.IsApplied == true)
                    {
                        if (!ResultByExtensions.IsCodeEighteen(t.ResultBy))
                            continue;
                        if (t == ar)
                            continue;

                        this.updatingIsApplied = true;
                        t.IsApplied = false;
                        this.updatingIsApplied = false;
                    }
                }
            }
            // Runs for every IsApplied change, including a set switched off, so CompiledResults
            // always follows the applied sets.
            this.CompileResults();
        }

        /// <summary>
        /// Remove particular TestResults.
        /// </summary>
        /// <param name="results">Selected TestResults to be removed</param>
        public void RemoveResult(TestResults results)
        {
            if (results is null)
                return;

            // Detach event handlers
            results.IsAppliedChanged -= results_IsAppliedChanged;

            // The handler is detached even when the set was not in the collection. No event or
            // compile happens in that case.
            if (!this.AllResults.Remove(results))
                return;

            this.OnCollectionChanged(EventArgs.Empty);
            this.CompileResults();
        }

        /// <summary>
        /// Remove a range of TestResults.
        /// </summary>
        /// <param name="range">Range of TestResults to be removed</param>
        public void RemoveResults(List<TestResults> range)
        {
            if (range == null || range.Count == 0)
                return;

            // Detach Event handler.
            foreach (TestResults results in range)
            {
                results.IsAppliedChanged -= results_IsAppliedChanged;
                this.AllResults.Remove(results);
            }
            this.CompileResults();
            this.OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Clear all TestResults stored.
        /// </summary>
        public void ClearAllResults()
        {
            // Each set is detached before it is disposed, so disposal cannot call back into this
            // collection. Walking backwards keeps RemoveAt valid.
            for (int i = this.AllResults.Count - 1; i >= 0; i--)
            {
                TestResults results = this.AllResults[i];

                results.IsAppliedChanged -= results_IsAppliedChanged; // Event handler Detach.
                this.AllResults.RemoveAt(i);
                results.Dispose();
            }

            this.CompileResults();
            this.OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Method to return an IEnumerator which can iterate over all the TestResults.
        /// </summary>
        /// <returns>IEnumerator of all the TestResults.</returns>
        public IEnumerator<TestResults> GetResultEnumerator()
        {
            return this.AllResults.GetEnumerator();
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.AllResults.GetEnumerator();
        }

        IEnumerator<TestResults> System.Collections.Generic.IEnumerable<TestResults>.GetEnumerator()
        {
            return this.AllResults.GetEnumerator();
        }
        #endregion

        #region Reading and Writing
        public void Read(ProjectReader reader)
        {
            // The order here must match Write: header, then UUT, then the list. The sets read in
            // get no IsAppliedChanged handler here.
            FileHeader.ReadSignatureAndVersion(reader);

            // Read uut results info
            reader.ReadClassData(this.UUT);

            // Read results collection
            reader.ReadList(this.AllResults);

            // Perform the initial compile for the test results
            this.CompileResults();
        }

        public int Write(ProjectWriter writer)
        {
            // Write Header
            EVRALIX.Serialization.FileHeader.WriteSignatureAndVersion(writer, FILEVER);

            int bytes;

            // Write UUT results info
            bytes = writer.WriteClassData(this.UUT);

            // Write results collection
            bytes += writer.WriteList(this.AllResults);

            // The byte count includes the fixed header size on top of what the writer reports for
            // the UUT and the list.
            return FileHeader.Size + bytes;
        }
        #endregion
		

        public TestResults FindResultByReferenceName(string resultName)
        {
            TestResults foundResult = null;
		    foreach(var result in this.AllResults)
		    {
		    	if (result.Reference != null)
		    	{
				    if (result.Reference.Name == resultName)
		    		{
				    	// When several sets share the name, the newest PostedOn wins, unlike
				    	// FindResultsBy.
				    	if (foundResult is null || foundResult.PostedOn < result.PostedOn)
		    				foundResult = result;
		    		}
		    	}
		    }
		    return foundResult;
		}
		
		
        #region Report helper

        private string GetHeaderValue(TestResultsCollection results, string source, string sourceField, string defaultValue)
        {
            string resultHeaderName = sourceField;

            // Find the most recent test results by name of the test results
            TestResults testResults = results.FindResultByReferenceName(source);
            if (!(testResults is null))
            {
                // See if the header field exists
                ResultHeader header = testResults.Headers.Find(h => { return h.Name == resultHeaderName; });
                // If the field exists then return the value of it otherwise fall through to the default value                 
                if (!(header is null))
                    return header.Value;
            }
            // We don't have a value yet so we must return the default
            return defaultValue;
        }

        internal ReportRecord GetReportRecord(SessionHeaderOption headerOptions, TestResultsCollection results, string defaultCaption, string defaultValue)
        {
            string caption;
            string value;
            // A constant source, or hidden or missing options, falls back to defaultValue. The
            // option caption is used only when the options are displayed.
            if (!(headerOptions is null) && headerOptions.Display)
            {
                // fetch value
                if (headerOptions.Source != SessionHeaderOption.SourceValueConstant)
                    value = GetHeaderValue(results, headerOptions.Source, headerOptions.SourceField, defaultValue);
                else
                    value = defaultValue;

                caption = headerOptions.Caption; // use the option caption
            }
            else
            {
                value = defaultValue;
                caption = defaultCaption; // use the default caption
            }

            return new ReportRecord(caption, value, true, null);
        }

        internal ListRecord GetListRecord(SessionHeaderOption headerOptions, TestResultsCollection results, string defaultCaption, string defaultValue)
        {
            string caption;
            string value;
            if (!(headerOptions is null) && headerOptions.Display)
            {
                // fetch value
                if (headerOptions.Source != SessionHeaderOption.SourceValueConstant)
                    value = GetHeaderValue(results, headerOptions.Source, headerOptions.SourceField, defaultValue);
                else
                    value = defaultValue;

                caption = headerOptions.Caption; // use the option caption
            }
            else
            {
                value = defaultValue;
                caption = defaultCaption; // use the default caption
            }

            return new ListRecord(caption, value, true, null);
        }
        #endregion

        public void RecordTestResult(Test test, ResultBy resultByType, Result result, DateTime startTime, DateTime endTime, string multipleid, string comment, OutcomeType outcome)
        {
            TestResult process = this.CompiledResults.GetTestResult(test.ID);
            TestResults total = null, target = null;

            // The test has no compiled entry yet, so the new result is added to the applied set of
            // the requested kind. Fault-code and history kinds have no target and are dropped.
            // CompiledResults is not recompiled here.
            if (process is null)
            {
                switch (resultByType)
                {
                    case ResultBy.Import: target = this.FindResultsBy(ResultBy.Import); break;
                    case ResultBy.ManualEntry: target = this.FindResultsBy(ResultBy.ManualEntry); break;
                    case ResultBy.Guided: target = this.FindResultsBy(ResultBy.Guided); break;
                }

                if (target != null)
                {
                    TestResult newresult = new TestResult(test, resultByType, result, startTime, endTime, multipleid, comment, outcome);
                    target.Add(newresult);
                }
                return;
            }

            // The same kind edits the compiled entry and its applied source entry in place. The
            // false arguments are passed to each setter.
            if (process.ResultBy == resultByType)
            {
                TestResult source = this.FindResultsBy(resultByType)?.GetTestResult(test.ID);
                foreach (TestResult entry in new[] { process, source })
                {
                    if (entry == null)
                        continue;
                    entry.SetResultAndOutcome(result, outcome, false);
                    entry.SetStartDateTime(startTime, false);
                    entry.SetEndDateTime(endTime, false);
                    entry.SetFailOutcomeID(comment, false);
                }
                return;
            }

            // Another kind owns the test, so its entry is deleted from the owning applied set
            // before the new one is added to the requested kind.
            switch (process.ResultBy)
            {
                case ResultBy.Import: total = this.FindResultsBy(ResultBy.Import); break;
                case ResultBy.ManualEntry: total = this.FindResultsBy(ResultBy.ManualEntry); break;
                case ResultBy.Guided: total = this.FindResultsBy(ResultBy.Guided); break;
                case ResultBy.FaultCodes: total = this.FindResultsBy(ResultBy.FaultCodes); break;
                case ResultBy.History: total = this.FindResultsBy(ResultBy.History); break;
            }

            if (total != null)
                total.DeleteResult(test.ID);

            switch (resultByType)
            {
                case ResultBy.Import: target = this.FindResultsBy(ResultBy.Import); break;
                case ResultBy.ManualEntry: target = this.FindResultsBy(ResultBy.ManualEntry); break;
                case ResultBy.Guided: target = this.FindResultsBy(ResultBy.Guided); break;
            }

            // With no target set for the requested kind, the old entry has already been deleted
            // and nothing replaces it.
            if (target is null)
                return;

            TestResult added = new TestResult(test, resultByType, result, startTime, endTime, multipleid, comment, outcome);
            target.Add(added);
        }
    }

}
