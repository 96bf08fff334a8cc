using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Serialization;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.Results
{
    /// <summary>
    /// Class is used to selectively filter out the required test results based on certain criteria.
    /// </summary>
    public sealed class TestResultsFilter : IDSISerializer, IXmlReader, IDisposable
    {

        #region Event Declarations

        /// <summary>
        /// Dispatched when any value of this filter has changed, i.e. this event is the notification
        /// that any objects using this filter should update their results to take into account the
        /// new filter.
        /// </summary>
        public event EventHandler FilterChangedEvent;
        #endregion  //  Event Declarations



        /// <summary>
        /// If <see langword="false"/> then filters out all <see cref="TestResult"/>s with their 
        /// <see cref="TestResult.Result"/> member set to <see cref="Result.Pass"/>. If
        /// <see langword="true"/> then <see cref="TestResult"/>s with their <see cref="TestResult.Result"/>
        /// member set to <see cref="Result.Pass"/> are not filtered out.
        /// </summary>
        /// <remarks>Default is <see langword="true"/> i.e. Pass results are not filtered out.</remarks>
        private bool passedTests;
        /// <summary>
        /// If <see langword="false"/> then filters out all <see cref="TestResult"/>s with their 
        /// <see cref="TestResult.Result"/> member set to <see cref="Result.Fail"/>. If
        /// <see langword="true"/> then <see cref="TestResult"/>s with their <see cref="TestResult.Result"/>
        /// member set to <see cref="Result.Fail"/> are not filtered out.
        /// </summary>
        /// <remarks>Default is <see langword="true"/> i.e. Fail results are not filtered out.</remarks>
        private bool failedTests;
        /// <summary>
        /// If <see langword="false"/> then filters out all <see cref="TestResult"/>s with their 
        /// <see cref="TestResult.Result"/> member set to <see cref="Result.Unknown"/>. If
        /// <see langword="true"/> then <see cref="TestResult"/>s with their <see cref="TestResult.Result"/>
        /// member set to <see cref="Result.Unknown"/> are not filtered out.
        /// </summary>
        /// <remarks>Default is <see langword="false"/> i.e. unknown results are filtered out.</remarks>
        private bool unknownTests;
        /// <summary>
        /// If <see langword="false"/> then filters out all <see cref="TestResult"/>s for detection
        /// tests. If <see langword="true"/> then includes results for the detection tests.
        /// </summary>
        /// <remarks>Default is <see langword="true"/> i.e. show results for detection tests.</remarks>
        private bool detectionTests;
        /// <summary>
        /// If <see langword="false"/> then filters out all <see cref="TestResult"/>s for isolation
        /// tests. If <see langword="true"/> then includes results for the isolation tests.
        /// </summary>
        /// <remarks>Default is <see langword="true"/> i.e. show results for isolation tests.</remarks>
        private bool isolationTests;
        /// <summary>
        /// The set up of the <see cref="TestGroup"/>s to be inlcluded in the results.
        /// </summary>
        public TestGroupSelectionCollection TestGroupSelections { get; private set; }
        /// <summary>
        /// The type of filtering to use against the set of <see cref="TestResult"/>s.
        /// </summary>
        private TestFilterMethod filterMethod;
        /// <summary>
        /// Allows the set of results to be filtered by name or by signal.
        /// </summary>
        private string textFilter;



        /// <summary>
        /// Raises the <see cref="FilterChangedEvent"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private void OnFilterChanged(EventArgs e)
        {
            if (FilterChangedEvent != null)
            {
                FilterChangedEvent(this, e);
            }
        }   //  End OnFilterChanged()






        /// <summary>
        /// If <see langword="true"/> then <see cref="TestResult"/>s with their <see cref="TestResult.Result"/>
        /// member set to <see cref="Result.Pass"/> are not filtered out.
        /// </summary>
        /// <remarks>Default is <see langword="true"/> i.e. Pass results are not filtered out.</remarks>
        public bool PassedTests
        {
            get
            {
                return passedTests;
            }
            set
            {
                if (passedTests != value)
                {
                    passedTests = value;
                    OnFilterChanged(EventArgs.Empty);
                }
            }
        }   //  End PassedTests






        /// <summary>
        /// If <see langword="true"/> then <see cref="TestResult"/>s with their <see cref="TestResult.Result"/>
        /// member set to <see cref="Result.Fail"/> are not filtered out.
        /// </summary>
        /// <remarks>Default is <see langword="true"/> i.e. Fail results are not filtered out.</remarks>
        public bool FailedTests
        {
            get
            {
                return failedTests;
            }
            set
            {
                if (failedTests != value)
                {
                    failedTests = value;
                    OnFilterChanged(EventArgs.Empty);
                }
            }
        }   //  End FailedTests






        /// <summary>
        /// If <see langword="true"/> then <see cref="TestResult"/>s with their <see cref="TestResult.Result"/>
        /// member set to <see cref="Result.Unknown"/> are not filtered out.
        /// </summary>
        /// <remarks>Default is <see langword="false"/> i.e. unknown results are filtered out.</remarks>
        public bool UnknownTests
        {
            get
            {
                return unknownTests;
            }
            set
            {
                if (unknownTests != value)
                {
                    unknownTests = value;
                    OnFilterChanged(EventArgs.Empty);
                }
            }
        }   //  End UnknownTests






        /// <summary>
        /// If <see langword="true"/> then includes results for the detection tests.
        /// </summary>
        /// <remarks>Default is <see langword="true"/> i.e. show results for detection tests.</remarks>
        public bool DetectionTests
        {
            get
            {
                return detectionTests;
            }
            set
            {
                if (detectionTests != value)
                {
                    detectionTests = value;
                    OnFilterChanged(EventArgs.Empty);
                }
            }
        }   //  End DetectionTests






        /// <summary>
        /// If <see langword="true"/> then includes results for the isolation tests.
        /// </summary>
        /// <remarks>Default is <see langword="true"/> i.e. show results for isolation tests.</remarks>
        public bool IsolationTests
        {
            get
            {
                return isolationTests;
            }
            set
            {
                if (isolationTests != value)
                {
                    isolationTests = value;
                    OnFilterChanged(EventArgs.Empty);
                }
            }
        }   //  End IsolationTests






        /// <summary>
        /// The type of filtering to use against the set of <see cref="TestResult"/>s.
        /// </summary>
        public TestFilterMethod FilterMethod
        {
            get
            {
                return filterMethod;
            }
            set
            {
                // The method is compared before assigning so that setting the same value does not
                // reset the outcome flags or raise an event.
                if (filterMethod != value)
                {
                    filterMethod = value;
                    switch (value)
                    {
                        // Unperformed views clear every outcome flag, yet MatchesTest still
                        // requires the outcome flag for Pass, Fail or Unknown results, so in these
                        // modes only results with other outcomes such as NotPerformed can match.
                        case TestFilterMethod.AllUnperformedTests:
                        case TestFilterMethod.UnperformedTestsInSequence:
                            // Changing the method also overwrites the pass, fail and unknown flags
                            // directly through the fields, so no separate change event is raised
                            // for them; the single event below covers all of it.
                            failedTests = passedTests = unknownTests = false;
                            break;
                        case TestFilterMethod.AllTestsInSequence:
                        case TestFilterMethod.AllTests:
                            failedTests = passedTests = unknownTests = true;
                            break;
                        // Performed mode clears pass and fail but enables unknown, so immediately
                        // after switching, only Unknown results of performed tests pass the
                        // outcome check until the user turns pass or fail back on.
                        case TestFilterMethod.PerformedTests:
                            failedTests = passedTests = false;
                            unknownTests = true;
                            break;
                    }
                    OnFilterChanged(EventArgs.Empty);
                }
            }
        }   //  End FilterMethod






        /// <summary>
        /// Text used to filter the results by test name or signal.
        /// </summary>
        public string TextFilter
        {
            get
            {
                return textFilter;
            }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnFilterChanged(EventArgs.Empty);
                }
            }
        }   //  End TextFilter






        /// <summary>
        /// Gets a string that describes the filter in plain English.
        /// </summary>
        public string FilterDescription
        {
            get
            {
                var filterDescription = new StringBuilder();
                if (filterMethod == TestFilterMethod.AllTests
                    || filterMethod == TestFilterMethod.AllTestsInSequence
                    || filterMethod == TestFilterMethod.PerformedTests)
                {
                    // For the all and performed views the outcome list leads the description, e.g.
                    // "pass or fail tests"; the length check relies on TestTypes, which never
                    // returns an empty string since it returns "no" when nothing is selected.
                    string seqDesc = TestTypes;
                    if (seqDesc.Length == 0)
                    {
                        filterDescription.Append("Showing all tests");
                    }
                    else if (!detectionTests && !isolationTests)
                    {
                        filterDescription.Append("Showing no tests");
                    }
                    else
                    {
                        // Performed view inserts " performed" after the outcomes, giving e.g.
                        // "pass or fail performed detection tests".
                        string typeDesc = filterMethod == TestFilterMethod.PerformedTests ? seqDesc + " performed" : seqDesc;
                        if (detectionTests && isolationTests)
                        {
                            filterDescription.Append(typeDesc + " tests");
                        }
                        else if (detectionTests)
                        {
                            filterDescription.Append(typeDesc + " detection tests");
                        }
                        else
                        {
                            filterDescription.Append(typeDesc + " isolation tests");
                        }
                    }
                }
                else
                {
                    // The unperformed views ignore the outcome flags in the description, since
                    // FilterMethod cleared them, and describe only the test kinds.
                    if (detectionTests && isolationTests)
                    {
                        filterDescription.Append("Showing all");
                    }
                    else if (detectionTests)
                    {
                        filterDescription.Append("Showing detection");
                    }
                    else if (isolationTests)
                    {
                        filterDescription.Append("Showing isolation");
                    }
                    else
                    {
                        filterDescription.Append("Showing no");
                    }
                    filterDescription.Append(" tests");
                }
                if (filterMethod == TestFilterMethod.AllTestsInSequence || filterMethod == TestFilterMethod.UnperformedTestsInSequence)
                {
                    filterDescription.Append(" in sequence");
                }
                // The group selection text is appended with no separator, so it must provide its
                // own leading space.
                filterDescription.Append(TestSetDescription);
                return filterDescription.ToString();
            }
        }   //  End FilterDescription






        public string TestSetDescription
        {
            get
            {
                return TestGroupSelections.TestSetDescription;
            }
        }   //  End TestSetDescription






        /// <summary>
        /// Returns a string to say the test states to be included in the results e.g.
        /// "pass or fail", "pass, fail or unknown", "pass", etc.
        /// </summary>
        public string TestTypes
        {
            get
            {
                if (passedTests || failedTests || unknownTests)
                {
                    var selectedRes = new StringBuilder();
                    if (passedTests)
                    {
                        selectedRes.Append("pass");
                    }
                    if (failedTests)
                    {
                        // Length greater than one means "pass" was already written, so the
                        // separator depends on whether a third item follows: pass and fail alone
                        // gives "pass or fail", all three give "pass, fail or unknown".
                        if (selectedRes.Length > 1)
                        {
                            if (unknownTests)
                            {
                                selectedRes.Append(", ");
                            }
                            else
                            {
                                selectedRes.Append(" or ");
                            }
                        }
                        selectedRes.Append("fail");
                    }
                    if (unknownTests)
                    {
                        // Any earlier item gets " or " before unknown, e.g. "fail or unknown" or
                        // "pass, fail or unknown".
                        if (selectedRes.Length > 1)
                        {
                            selectedRes.Append(" or ");
                        }
                        selectedRes.Append("unknown");
                    }
                    return selectedRes.ToString();
                }
                return "no";
            }
        }   //  End TestTypes



        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="TestResultsFilter"/> class.
        /// </summary>
        public TestResultsFilter()
        {
            init();
        }   // End of constructor TestResultsFilter()






        private void init()
        {
            passedTests = true;
            failedTests = true;
            unknownTests = false;
            detectionTests = true;
            isolationTests = true;
            filterMethod = TestFilterMethod.AllTestsInSequence;
            TestGroupSelections = new TestGroupSelectionCollection();
            // The selection collection's changes are forwarded as filter changes so listeners only
            // need to subscribe to this object.
            TestGroupSelections.StateChanged += TestGroupSelections_UpdateStateChanged;
            textFilter = string.Empty;
        }   //  End init()






        /// <summary>
        /// Copies all the properties from the given <paramref name="filter"/> into this
        /// object.
        /// </summary>
        /// <param name="filter"><see cref="TestResultsFilter"/> to copy from.</param>
        public void CopyFrom(TestResultsFilter filter)
        {
            // A null source is ignored and leaves this filter unchanged.
            if (filter == null)
            {
                return;
            }
            passedTests = filter.PassedTests;
            failedTests = filter.FailedTests;
            unknownTests = filter.UnknownTests;
            detectionTests = filter.DetectionTests;
            isolationTests = filter.IsolationTests;
            filterMethod = filter.FilterMethod;
            // Group selections are merged rather than replaced, so groups present here but absent
            // from the source keep their current state; the copy itself raises no change event
            // apart from any the merge may trigger through the selections.
            TestGroupSelections.MergeFrom(filter.TestGroupSelections);
            textFilter = filter.TextFilter;
        }   //  End CopyFrom

        /// <summary>
        /// Process the test group selections.
        /// </summary>
        /// <param name="sender"><see cref="TestResultsFilter"/></param>
        /// <param name="e">Event arguments.</param>
        private void TestGroupSelections_UpdateStateChanged(object sender, EventArgs e)
        {
            OnFilterChanged(EventArgs.Empty);
        }   //  End test group state changed event handler

        /// <summary>
        /// Initialises a new instance of the <see cref="TestResultsFilter"/> class.
        /// All <see cref="TestGroup"/>s in the given <paramref name="groups"/> collection
        /// are selected by default in the filter.
        /// </summary>
        /// <param name="groups">List of <see cref="TestGroup"/>s whose ID's will be filtered.</param>
        public TestResultsFilter(TestGroupCollection groups)
        {
            init();
            LoadGroups(groups);
        }   //  End of constructor TestResultsFilter()






        /// <summary>
        /// Copies the set up from the given <paramref name="groups"/> into this object's 
        /// <see cref="TestGroup"/> results filter.
        /// </summary>
        /// <param name="groups"><see cref="TestGroup"/>s holding the filtering configuration.</param>
        public void LoadGroups(TestGroupCollection groups)
        {
            TestGroupSelections.SyncWithGroups(groups);
        }   //  End LoadGroups()

        #endregion  //  Constructors

        #region IComparer Implementation

        private int CompareTestGroupSelections(TestGroupSelection obj1, TestGroupSelection obj2)
        {
            return obj1.TestGroupID.CompareTo(obj2.TestGroupID);
        }   //  End CompareTestGroupSelections

        #endregion  //  IComparer Implementation



        /// <summary>
        /// Updates the filter's data based on the information from the given <paramref name="results"/>. 
        /// This method checks the <see cref="TestResult"/>s in the given <paramref name="results"/>
        /// object to determine whether the filter should be set to include isolation tests or not.
        /// </summary>
        /// <param name="results">Results used to update the filter's data.</param>
        /// <param name="procedure">
        /// <see cref="DiagnosticProcedure"/> used to determine what sort of tests to update the filter's
        /// data for.
        /// </param>
        public void UpdateFromResults(TestResults results, DiagnosticProcedure procedure)
        {
            if (procedure == null)
            {
                return;
            }
            if (results == null)
            {
                return;
            }
            // Isolation tests are shown by default and only hidden once a passed or unknown result
            // shows there is no likely root cause to isolate.
            bool foundPotentialRoot = true;
            // With independent procedures every non-detection result is scanned; a single Pass or
            // Unknown among them turns isolation off, while failures and other outcomes leave it
            // on.
            if (procedure.IsIndependentProcedures)
            {
                foreach (TestResult result in results)
                {
                    // A result without a test ends the scan early and leaves the isolation flag
                    // unchanged, because the method returns before the comparison at the end.
                    if (result.Test == null) return;
                    if (!result.Test.IsDetectionTest)
                    {
                        switch (result.Result)
                        {
                            case Result.Pass:
                                foundPotentialRoot = false;
                                break;
                            case Result.Unknown:
                                foundPotentialRoot = false;
                                break;
                        }
                    }
                }   //  End foreach
            }
            else
            {
                // For dependent procedures the detection steps are checked in order and the scan
                // stops at the first missing or unknown result, leaving isolation on; only a
                // passed step reached before that point turns isolation off.
                foreach (DiagnosticStep step in procedure.DetectionSteps)
                {
                    TestResult result = results.GetTestResult(step);
                    if (result == null)
                    {
                        break;
                    }
                    if (result.Result == Result.Pass)
                    {
                        foundPotentialRoot = false;
                        break;
                    }
                    if (result.Result == Result.Unknown)
                    {
                        break;
                    }
                }   //  End foreach
            }
            // The event fires only when the computed value differs, so repeated updates with the
            // same results do not make listeners refresh.
            if (isolationTests != foundPotentialRoot)
            {
                isolationTests = foundPotentialRoot;
                OnFilterChanged(EventArgs.Empty);
            }
        }   //  End UpdateFromResults()






        /// <summary>
        /// Gets a value determining if the test group with the given <paramref name="ID"/>
        /// should be displayed in the result list or not.
        /// </summary>
        /// <param name="ID">Identifier for the test group to check against.</param>
        /// <returns>
        /// The result of checking the test group with the given <paramref name="ID"/> for inclusion
        /// in the result list.
        /// </returns>
        public bool IsGroupSelected(int ID)
        {
            return TestGroupSelections.IsGroupSelected(ID);
        }   // End of method IsGroupSelected()






        /// <summary>
        /// Provides the method required by the <see cref="IDisposable"/> interface.
        /// </summary>
        public void Dispose()
        {
            // Only the group selection collection is released; after disposal the filter still
            // holds a reference to it, and no member checks the disposed flag before using it.
            Dispose8(true);
            GC.SuppressFinalize(this);
        }   // End of Dispose() method



        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// Dispose method called by the <see cref="IDisposable"/> implementation.
        /// </summary>
        /// <param name="disposing">
        /// Flag inidicating dispose has been explicility called rather than having been called
        /// indirectly following an internal error.
        /// </param>
        public void Dispose8(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    TestGroupSelections.Dispose();
                }
                disposedValue = true;
            }
        }   //  End dispose method

        #endregion  //  IDisposable Support

        /// <summary>
        /// Gets the <see cref="TestGroupSelection"/> for the given test group identifier.
        /// </summary>
        /// <param name="testGroupID">Identifier for a test group.</param>
        /// <returns>
        /// The <see cref="TestGroupSelection"/> for the given test group identifier.
        /// </returns>
        public TestGroupSelection GetGroupSelection(int testGroupID)
        {
            return TestGroupSelections.FindByGroupID(testGroupID);
        }   //  End GetGroupSelection()


        #region Result filtering

        /// <summary>
        /// Indicates if the <paramref name="testResult"/> should be included in a set of results 
        /// filtered by this <see cref="TestResultsFilter"/>.
        /// </summary>
        /// <param name="testResult"><see cref="TestResult"/>  for the test that the result is for e.g. AE01.</param>
        /// <param name="signalDefinition">Name of the signal that has this test if this is a signal-specific set of results.</param>
        /// <param name="signalTest">Condition that the signal has to pass this test e.g. HighE.</param>
        /// <returns>Flag indicating if the result should be included or not.</returns>
        public bool MatchesTest(TestResult testResult, string signalDefinition, string signalTest)
        {
            // Each stage below only runs while the result is still included, so cheaper checks
            // short-circuit the group lookup and the text comparison.
            string compareFilter = null;
            bool testEnabled = true;
            if (testEnabled)
            {
                // This method reads testResult.Test without a null check, so every result passed
                // in must carry its test.
                if (!detectionTests && testResult.Test.IsDetectionTest)
                {
                    testEnabled = false;
                }
            }
            if (testEnabled)
            {
                if (!isolationTests && !testResult.Test.IsDetectionTest)
                {
                    testEnabled = false;
                }
            }
            if (testEnabled)
            {
                // Outcomes not listed here, such as NotPerformed, are not affected by the outcome
                // flags and are left to the filter method stage.
                switch (testResult.Result)
                {
                    case Result.Pass:
                        testEnabled &= passedTests;
                        break;
                    case Result.Fail:
                        testEnabled &= failedTests;
                        break;
                    case Result.Unknown:
                        testEnabled &= unknownTests;
                        break;
                }
            }
            if (testEnabled)
            {
                testEnabled = TestGroupSelections.IsGroupSelected(testResult.Test.TestGroup_ID);
            }
            if (testEnabled)
            {
                switch (filterMethod)
                {
                    case TestFilterMethod.AllUnperformedTests:
                        testEnabled &= (testResult.Result == Result.NotPerformed);
                        break;
                    case TestFilterMethod.AllTestsInSequence:
                        testEnabled &= (testResult.Test.InSequence);
                        break;
                    case TestFilterMethod.UnperformedTestsInSequence:
                        testEnabled &= (testResult.Result == Result.NotPerformed);
                        testEnabled &= (testResult.Test.InSequence);
                        break;
                    case TestFilterMethod.PerformedTests:
                        testEnabled &= ((testResult.Result != Result.NotPerformed) == true);
                        break;
                }
            }
            // The text match is case-insensitive by lowering both sides; an empty or null filter
            // skips this stage and matches everything.
            if (testEnabled && !string.IsNullOrEmpty(textFilter))
            {
                string filter = textFilter.ToLower();
                compareFilter = testResult.Test.Name.ToLower();
                testEnabled &= compareFilter.Contains(filter);
                // When the test name does not contain the text, a match on the signal name is
                // enough to include the result; signalTest is never used for matching.
                if (!testEnabled && !string.IsNullOrEmpty(signalDefinition))
                {
                    testEnabled = signalDefinition.ToLower().Contains(filter);
                }
            }
            return testEnabled;
        }   //  End MatchesTest()

        #endregion  //  Result filtering






        #region IDSISerializable implementation

        private static readonly short FILEVER = 361;

        /// <summary>
        /// Implementation of <see cref="IDSISerializer"/>.
        /// </summary>
        /// <param name="reader"><see cref="ProjectReader"/> to read the data from.</param>
        public void Read(ProjectReader reader)
        {
            // The version is read first and only gates the trailing text filter: files written
            // with a version below 361 end after the group selections, so the text filter keeps
            // whatever value it already had.
            short iVer = reader.ReadShort();
            passedTests = reader.ReadBoolean();
            failedTests = reader.ReadBoolean();
            unknownTests = reader.ReadBoolean();
            detectionTests = reader.ReadBoolean();
            isolationTests = reader.ReadBoolean();
            // The enum is read back with ReadEnum while Write stores it as a single byte, so the
            // two calls must stay matched or every later field will be read from the wrong offset.
            filterMethod = (TestFilterMethod)reader.ReadEnum();
            // Write stores the selections as one object: presence flag, its version, then the count.
            reader.ReadBoolean();
            reader.ReadFileVer();
            int count = reader.ReadInt();
            int counter = 0;
            while (counter < count)
            {
                // Each group selection object is read in the order Write produced and added to
                // TestGroupSelections.
                TestGroupSelections.AddOrUpdateSelection(reader.ReadObject<TestGroupSelection>());
                counter++;
            }
            // The text filter was appended last in the layout, so older files can still be read by
            // stopping before it; any new field must likewise go after it and behind a higher
            // version check.
            if (iVer >= FILEVER)
            {
                textFilter = reader.ReadString();
            }
        }   // <- Read()






        /// <summary>
        /// Method to write the desriptions out to a project using the given input
        /// stream.
        /// </summary>
        /// <param name="writer">
        /// <see cref="ProjectWriter"/> used to write the data.
        /// </param>
        public int Write(ProjectWriter writer)
        {
            int totalBytesWritten = 0;
            // The version must be the first value written because Read consumes it before anything
            // else to decide whether the text filter follows.
            writer.Write(TestResultsFilter.FILEVER);
            writer.Write(passedTests);  //1
            writer.Write(failedTests);  //1
            writer.Write(unknownTests); //1
            writer.Write(detectionTests); //1
            writer.Write(isolationTests); //1
            // Cast to byte to keep the method at one byte in the stream; enum values above 255
            // would not survive this round trip.
            writer.Write((byte)filterMethod);   //1
            totalBytesWritten += writer.Write(TestGroupSelections);
            totalBytesWritten += writer.Write(textFilter);

            // The returned count adds a fixed 18 plus the version's own size to the bytes reported
            // for the selections and text, rather than summing the six single-byte writes above,
            // so callers relying on it get this formula and not a measured length.
            return totalBytesWritten
                        + 18/* bytes*/
                        + (2 + BitConverter.GetBytes(TestResultsFilter.FILEVER).Length);
        }   // <- Write()






        #endregion  //  IDSISerializable implementation



        #region IXmlReader Members

        /// <summary>
        /// Reader method implementation of IXmlReader interface
        /// </summary>
        /// <param name="reader">
        /// MultiReader to supply the next level of xml
        /// to be read.</param>
        /// <param name="xml">
        /// String containing this object's xml to be read.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the xml has been successfully processed,
        /// <see langword="false"/> otherwise.
        /// </returns>
        public bool Import(MlReader reader, string xml)
        {
            // Each recognised element name sets one field and returns true; an unknown name
            // returns false so the caller can handle it. The XML names here must match the
            // element names written by WriteXml, for example "Displaying" holds the pass flag.
            if (xml.Equals("Displaying"))
            {
                passedTests = XmlBasicObjectReader.ReadBool(reader, xml);
            }
            else if (xml.Equals("Failed_Tests"))
            {
                failedTests = XmlBasicObjectReader.ReadBool(reader, xml);
            }
            else if (xml.Equals("Unknown_Tests"))
            {
                unknownTests = XmlBasicObjectReader.ReadBool(reader, xml);
            }
            else if (xml.Equals("Detection"))
            {
                detectionTests = XmlBasicObjectReader.ReadBool(reader, xml);
            }
            else if (xml.Equals("Isolation"))
            {
                isolationTests = XmlBasicObjectReader.ReadBool(reader, xml);
            }
            else if (xml.Equals("Filter_By"))
            {
                // The filter method is stored as its string form rather than its numeric value, so
                // XML stays readable if enum values are renumbered.
                filterMethod = TestFilterMethodClass.FromStringValue(XmlBasicObjectReader.ReadString(reader, xml));
            }
            else if (xml.Equals("TestGroupSelections"))
            {
                // Unlike the binary read, XML import loads data into the existing selection
                // collection.
                reader.ReadObjectData(TestGroupSelections, xml);
            }
            else if (xml.Equals("Text_Filter"))
            {
                textFilter = XmlBasicObjectReader.ReadString(reader, xml);
            }
            else
            {
                return false;
            }
            return true;
        }   //  End Import()
        #endregion

        #region IMLWriter Members



        /// <summary>
        /// Writes this filter out as xml using the given <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">Writer that receives the xml.</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Test_Results_Filter"); // TestResultsFilter
            writer.WriteElementString("Displaying", passedTests.ToString());
            writer.WriteElementString("Failed_Tests", failedTests.ToString());
            writer.WriteElementString("Unknown_Tests", unknownTests.ToString());
            writer.WriteElementString("Detection", detectionTests.ToString());
            writer.WriteElementString("Isolation", isolationTests.ToString());
            writer.WriteElementString("Filter_By", TestFilterMethodExtensions.GetStringValue(filterMethod));
            TestGroupSelections.WriteXml(writer);
            writer.WriteElementString("Text_Filter", textFilter);
            writer.WriteEndElement();
        }   //  End WriteXml()

        #endregion

    }   // End of class TestResultsFilter
}   // End of namespace
