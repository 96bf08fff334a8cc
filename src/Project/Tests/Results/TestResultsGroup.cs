/*
 * Merges several result sources into one CompiledResults set. ApplyAll clears that set and then
 * applies monitor results, fault codes, guided troubleshooting and manual entry in that order, so
 * a later source overwrites an earlier one for the same test through UpdateFrom. A source is
 * skipped unless it is IsApplied. PostedOn only moves forward, to the latest posting or end time
 * seen. The public guided and manual properties take precedence over the private fallback sets.
 */
using EVRALIX.Diagnostics;
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Tests.Results
{
    internal class TestResultsGroup
    {
       public event EventHandler ResultsChangedEvent;

       protected void OnCollectedResultsChanged(EventArgs e)
       {
           if (ResultsChangedEvent != null)
           {
               ResultsChangedEvent(this, e);
           }
       }

        public TestResults GuidedTroubleshootingResults { get; set; }
        public TestResults ManualEntryResults { get; set; }
        public List<TestResults> MonitorResults { get; private set; }
        public TestResults CompiledResults { get; private set; }
        public FaultCodes FaultCodes { get; private set; }

        private TestResults guidedResults;
        private TestResults manualResults;

        public TestResultsGroup()
        {
            guidedResults = null;

            this.FaultCodes = null;

            this.CompiledResults = new TestResults();

            this.manualResults = null;

            this.MonitorResults = new List<TestResults>();
        }

        /// <summary>
        /// codes must not be null, because IsEmpty is read directly. When there is at least one
        /// code, an empty private guided set is created as a fallback, and the group is then
        /// compiled at once and the change event raised.
        /// </summary>
        public TestResultsGroup(FaultCodes codes)
            : this()
        {
            this.FaultCodes = codes;

            if (!this.FaultCodes.IsEmpty)
            {
                this.guidedResults = new TestResults();
            }

            ApplyAll(true);
        }

        /// <summary>
        /// This constructor does not compile the results, so CompiledResults stays empty until
        /// ApplyAll is called. beaResults must not be null, because AddRange reads it.
        /// </summary>
        public TestResultsGroup(TestResults guidedResults, TestResults manualResults, List<TestResults> beaResults, FaultCodes faultCodes)
            : this()
        {
            this.GuidedTroubleshootingResults = guidedResults;

            this.ManualEntryResults = manualResults;

            this.FaultCodes = faultCodes;

            this.MonitorResults.AddRange(beaResults);
        }

        #region Public Compile Method


        public static void CreateForFaultCodes(FaultCodes faultCodes)
        {
            TestResultsGroup dummyGroup = new TestResultsGroup();
            dummyGroup.FaultCodes = faultCodes;

        }

        public void ApplyAll(bool triggerTestResultsChanged = true)
        {
            
            // Clearing first makes each call rebuild the compiled set from scratch instead of
            // stacking on the previous run.
            this.CompiledResults.ClearTestResults();

            foreach (TestResults bea in this.MonitorResults)
            {
                ApplyResults(bea);
            }

            if (this.FaultCodes != null)
            {
                ApplyResults(this.FaultCodes);
            }

            // A null public property falls back to the private set, which only the fault-code
            // constructor creates.
            TestResults guided = this.GuidedTroubleshootingResults ?? guidedResults;
            if (guided != null)
            {
                ApplyResults(guided);
            }

            TestResults manual = this.ManualEntryResults ?? manualResults;
            if (manual != null)
            {
                ApplyResults(manual);
            }

            if (triggerTestResultsChanged)
            {
                OnCollectedResultsChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Applies one result set to the compiled result.
        /// </summary>
        private void ApplyResults(TestResults results)
        {
            if (!results.IsApplied)
            {
                return;
            }

            // For example, if compiled PostedOn is 10:00 and this source's is 11:00, it becomes
            // 11:00, while an earlier source never moves it back.
            if (CompiledResults.PostedOn < results.PostedOn)
            {
                CompiledResults.PostedOn = results.PostedOn;
            }

            foreach (TestResult sourceResult in results)
            {
                TestResult result = FindResultForTest(sourceResult.Test);
                if (result != null)
                {
                    result.UpdateFrom(sourceResult);

                    if (CompiledResults.PostedOn < result.EndDateTime)
                    {
                        CompiledResults.PostedOn = result.EndDateTime;
                    }
                }
                else
                {
                    // A new test enters through Clone rather than as the source object itself, and
                    // later sources for the same test update this stored entry.
                    CompiledResults.Add(sourceResult.Clone());

                    if (CompiledResults.PostedOn < sourceResult.EndDateTime)
                    {
                        CompiledResults.PostedOn = sourceResult.EndDateTime;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the test ID to find a TestResult in the Compiled Results.
        /// </summary>
        public TestResult FindResultForTest(Test aTest)
        {
            // Lookup is by test ID, so Test objects that share an ID map to one compiled entry.
            return CompiledResults.FindResult(aTest.ID);
        }

        #endregion Public QueryMethods
    }


}
