using EVRALIX.Project.Tests;
using System;
using System.Collections.Generic;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Serialization;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Xml;
using EVRALIX.Collections;

namespace EVRALIX.Project.Tests
{
    public class TestAppearance : IDSISerializer, IXmlReader
    {
        public List<Location> Locations { get; set; }
        public SortedIntList Stimuli { get; set; }
        public SortedIntList RelatedNets { get; set; }
        public List<Object_View> ObjectViews { get; set; }
        internal readonly string Error_DisplayedInput = "Import Error: Could not read displayed input pins.";
        internal readonly string Error_DisplayedPath = "Import Error: Could not read displayed path.";
        static readonly short FILEVER = 13;

        public TestAppearance()
        {
            Initialize();
        }

        public void Initialize()
        {
            this.Locations = new List<Location>();
            this.Stimuli = new SortedIntList();
            this.RelatedNets = new SortedIntList();
            this.ObjectViews = new List<Object_View>();
        }

        public void Read(ProjectReader reader)
        {
            // Fields are read in the same order Write emits them: version, locations, stimuli,
            // related nets, then views.
            short version = reader.ReadS16();
            this.Locations = reader.ReadList<Location>();
            this.Stimuli = reader.ReadObject<SortedIntList>();
            this.RelatedNets = reader.ReadObject<SortedIntList>();
            // ObjectViews are present only from file version 13 on. Older files leave the list as
            // it was before Read, which is the empty list from the constructor for a fresh object.
            if (version >= FILEVER)
                this.ObjectViews = reader.ReadList<Object_View>();
        }//Read

        public int Write(ProjectWriter writer)
        {
            int totalInfo = 0;
            // Always writes the current version together with ObjectViews, so anything saved here
            // is read back with its views.
            writer.Write(FILEVER);
            totalInfo += writer.WriteList(this.Locations);
            totalInfo += writer.WriteObject(this.Stimuli);
            totalInfo += writer.WriteObject(this.RelatedNets);
            totalInfo += writer.WriteList(this.ObjectViews);

            // The size counts the version short plus whatever each list and object write reported.
            return sizeof(short) + totalInfo;
        }//Write

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Returning false for an unknown node name lets the caller treat that node as not
            // handled by this object.
            if (NodeName == "TestObjectLocations")
                this.Locations.Add(reader.ReadClassData<Location>(NodeName));
            else if (NodeName == "TestObjectViews")
                this.ObjectViews.Add(reader.ReadClassData<Object_View>(NodeName));
            else if (NodeName == "TestDisplayedInput")
                reader.ReadLists(this.ImportDisplayedInput, NodeName, this.Error_DisplayedInput);
            else if (NodeName == "TestDisplayedPath")
                reader.ReadLists(this.ImportDisplayedPath, NodeName, this.Error_DisplayedPath);
            else
                return false;
            return true;
        }

        bool ImportDisplayedInput(MlReader reader, string NodeName)
        {
            if (NodeName == "TestDisplayedInputPin")
                this.Stimuli.Add(ProjectLoader.loader.SortedIoObjectIDs.Add(Convert.ToInt32(reader.ReadStringData(NodeName))));
            else
                return false;
            return true;
        }

        bool ImportDisplayedPath(MlReader reader, string NodeName)
        {
            if (NodeName == "TestDisplayedNetID")
                this.RelatedNets.Add(ProjectLoader.loader.SortedNetIDs.Add(Convert.ToInt32(reader.ReadStringData(NodeName))));
            else
                return false;
            return true;
        }
    }//TestAppearance

    public sealed class TestCollection : List<Test>, IDSISerializer, IDSIEmbeddedSerializer
    {
        static readonly short FILEVER = 5;
        static readonly short EmbededFILEVER = 5;
        private bool clearingResults;

        public TestCollection()
        {
            this.clearingResults = false;
        }

        public void AddTest(Test item)
        {
            base.Add(item);
        }

        public bool ContainsTest(Test item)
        {
            return base.Contains(item);
        }

        public void ResetOutcomes()
        {
            base.Clear();
        }

        public void Read(ProjectReader reader)
        {
            int count;
            // The version is read so the stream stays aligned, but no branch here depends on it.
            short version = reader.ReadS16();
            int index;
            index = 0;
            count = reader.ReadInt32();
            while (index < count)
            {
                this.AddTest(reader.ReadObject<Test>());
                ++index;
            }
            // The collection is not added to during loading after this point, so spare capacity is
            // released.
            this.TrimExcess();
        }//Read

        public int Write(ProjectWriter writer)
        {
            int contained;
            int written = 0, id = 0, totalInfo = 0;
            Test test;
            List<Test>.Enumerator enumerator;

            // The count written next must equal the number of tests the second loop actually
            // writes, or Read will consume the wrong number of objects.
            writer.Write(FILEVER);

            contained = this.Count;
            enumerator = this.GetEnumerator();
            try
            {
                // The first pass counts only tests that are not DiagnosticProcedureTest, because
                // those are never saved. For example, 5 tests with 2 procedure tests write a count
                // of 3.
                while (enumerator.MoveNext())
                {
                    if (!(enumerator.Current is DiagnosticProcedureTest))
                        ++written;
                }
            }
            finally
            {
                enumerator.Dispose();
            }

            writer.WriteInt32(written);
            while (id < contained)
            {
                test = this[id];
                // Uses the same filter as the counting pass so the count and the written objects
                // agree.
                if (!(test is DiagnosticProcedureTest))
                    totalInfo += writer.WriteObject(test);
                ++id;
            }

            // This total covers only the written tests, not the version short or the count before
            // them.
            return totalInfo;
        }//Write

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            int count;
            Test test;
            short version = reader.ReadS16();
            int index;
            index = 0;
            count = reader.ReadInt32();
            while (index < count)
            {
                test = reader.ReadEmbeddedObject<Test>();
                // A null embedded entry is skipped, so the collection can end up holding fewer
                // tests than the stored count.
                if (test != null)
                    this.AddTest(test);
                ++index;
            }
        }//ReadEmbeddedFormat

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int contained;
            int written = 0, id = 0, totalInfo = 0;
            Test test;
            List<Test>.Enumerator enumerator;

            writer.Write(EmbededFILEVER);

            contained = this.Count;
            enumerator = this.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    // The embedded format applies the same exclusion of DiagnosticProcedureTest so
                    // that its count matches the objects written.
                    if (!(enumerator.Current is DiagnosticProcedureTest))
                        ++written;
                }
            }
            finally
            {
                enumerator.Dispose();
            }

            writer.WriteInt32(written);
            while (id < contained)
            {
                test = this[id];
                if (!(test is DiagnosticProcedureTest))
                    totalInfo += writer.WriteEmbeddedObject(test);
                ++id;
            }

            return totalInfo;
        }//WriteEmbeddedFormat

        /// <summary>
        /// This is a binary search, so it only works when the list is sorted ascending by ID. It
        /// finds the first index whose ID is not less than the one sought. For example, with IDs 2,
        /// 5, 9 and a search for 6, the search stops at index 2 (ID 9) and returns null.
        /// </summary>
        public Test FindTestById(int ID)
        {
            int contained, left, right, mid;
            contained = Count;
            left = 0;
            right = contained;
            while (left < right)
            {
                mid = left + (right - left) / 2;
                if (this[mid].ID < ID)
                    left = mid + 1;
                else
                    right = mid;
            }//While left<right
             //At this point, left==right because of the above while loop
            if (left < contained)
            {
                // Reaching here means left points at the smallest ID that is at least the one
                // sought, so equality is the only remaining check.
                if (this[left].ID == ID)
                    return this[left];
                else
                    return null;
            }//If left<contained
            else
                return null;
        }//FindTestById

        public Test FindTestByExecution(StepExecution stepExecution)
        {
            // A null execution gives null rather than an exception, and so does a step without an
            // execution below.
            if (stepExecution == null)
                return null;
            return FindTestById(stepExecution.TestID);
        }//FindTestByExecution

        public Test FindTestByStep(AbstractStep step)
        {
            if (step == null)
                return null;
            if (step.Execution == null)
                return null;
            return FindTestById(step.Execution.TestID);
        }//FindTestByStep

        /// <summary>
        /// Search
        /// <para>This function searches for the Test Name specified.  It assumes it
        /// was clearly given the name to search.  It performs a linear search escaping
        /// from the first time it is found for a name equal to the one specified.</para></summary>
        /// <param name="search">Test name to look for.</param>
        /// <returns>The Test found that matched the name. Null otherwise.</returns>
        public Test FindTestByName(string search)
        {
            int testnum;
            testnum = Count;
            // The scan runs from the end, so if names repeat, the test returned is the last match
            // in list order.
            while (--testnum >= 0)
            {
                if (String.Equals(this[testnum].Name, search))
                    return this[testnum];
            }//While testnum>=0
            return null;
        }//FindTestByName

        /// <summary>
        /// Search
        /// <para>This function searches for the Test Name specified.  Both names are
        /// upper cased for a non-case sensitive search. It performs a linear search escaping
        /// from the first time it is found for a name equal to the one specified.</para></summary>
        /// <param name="search">Test name to look for.</param>
        /// <returns>The Test found that matched the name. Null otherwise.</returns>
        public Test FindTestByNormalizedName(string search)
        {
            string upperSearch;
            int testnum;
            // Both sides are upper cased so the comparison ignores case. A test whose name differs
            // only in case matches.
            upperSearch = StringUtilities.UpperCase(search);
            testnum = Count;
            while (--testnum >= 0)
            {
                if (String.Equals(StringUtilities.UpperCase(this[
                    testnum].Name), upperSearch))
                {
                    return this[testnum];
                }
            }//While testnum>=0
            return null;
        }//FindTestByNormalizedName

        /// <summary>
        /// Exists
        /// <para>This function searches until it finds a test whose procedure has the
        /// external ID or the list is totally searched.</para></summary>
        /// <param name="testID">external ID that is being searched in the list.</param>
        /// <returns>True if the ID is found; otherwise, false</returns>
        public bool HasExternalId(int testID)
        {
            TestProcedure test_Procedure;
            int test = this.Count;

            // Tests without a procedure are skipped rather than compared.
            while (--test >= 0)
            {
                test_Procedure = this[test].Procedure;
                if (test_Procedure != null && test_Procedure.Ext_ID == testID)
                    return true;
            }

            return false;
        }//HasExternalId

        /// <summary>
        /// Returns the test that contains a matching attribute and value.
        /// </summary>
        /// <param name="attribute">Attribute to check</param>
        /// <param name="value">Value that attribute must contain</param>
        /// <returns>The Test found. Null otherwise.</returns>
        public Test FindTestByAttribute(string attribute, string value)
        {
            EVRALIX.Project.Types.Attr at;
            int index = this.Count;

            while (--index >= 0)
            {
                // This loop body runs at most once, because the step sets the attribute to null.
                // It acts as an if on the attribute being found.
                for (at = this[index].Attributes.GetAttrByKey(attribute);
                    at != null; at = null)
                {
                    // The attribute value is compared through its string form, exactly and case
                    // sensitive.
                    if (string.Equals(at.Value.ToString(), value))
                        return this[index];
                }
            }
            return null;
        }//FindTestByAttribute

        /// <summary>
        /// Returns the test with matching Attrib and Value. Values are case insensitive
        /// </summary>
        /// <param name="attribute">Attribute to find in the set of different tests</param>
        /// <param name="value">Value to match attribute to within each test</param>
        /// <returns>The Test that matches Attribute and Value. Null otherwise.</returns>
        public Test FindTestByNormalizedAttribute(string attribute, string value)
        {
            EVRALIX.Project.Types.Attr testAttribute;
            // start at the end ( narrower )
            string upperValue = StringUtilities.UpperCase(value);
            int index = this.Count;

            // search till you exhause each test.
            while (--index >= 0)
            {
                // if the attributes match in the test.
                for (testAttribute = this[index].Attributes.GetAttrByKey(attribute);
                    testAttribute != null; testAttribute = null)
                {
                    // Only the value is upper cased here. The attribute key is looked up exactly
                    // as given.
                    if (String.Equals(
                        StringUtilities.UpperCase(
                        testAttribute.Value.ToString()), upperValue))
                    {
                        return this[index];
                    }
                }
            }
            return null;
        } // FindTestByNormalizedAttribute

        /// <summary>
        /// Returns tests that use the location with the given ID.
        /// </summary>
        /// <param name="id">Location ID to look for</param>
        /// <returns>List of Tests that use the location</returns>
        public List<Test> GetTestsUsingLocation(int id)
        {
            List<Location> locs;
            List<Test> tests = new List<Test>();
            int index = this.Count;

            // search till you exhause each test.
            while (--index >= 0)
            {
                Test test = this[index];
                // A test with no Appearance is searched through its own Locations list instead.
                if (test.Appearance != null)
                    locs = test.Appearance.Locations;
                else
                    locs = test.Locations;
                int n = locs.Count;
                while (--n >= 0)
                {
                    // if the location matches in the test.
                    if (locs[n].ID == id)
                    {
                        tests.Add(test);
                        // The break stops the scan after the first match, so a test is added only
                        // once even if the location appears in it several times.
                        break;
                    }
                }
            }
            // The result lists tests in reverse collection order, and it is empty rather than null
            // when nothing matches.
            return tests;
        }//GetTestsUsingLocation

        public List<Test> GetTestsWithStimulus(int id)
        {
            List<Test> tests = new List<Test>();
            int index = this.Count;

            // search till you exhause each test.
            while (--index >= 0)
            {
                // Tests without an Appearance have no stimuli here and are never returned.
                if (this[index].Appearance != null)
                {
                    // if the stimulus is in the test.
                    if (this[index].Appearance.Stimuli.Exists(id))
                        tests.Add(this[index]);
                }
            }
            return tests;
        }//GetTestsWithStimulus

        public List<Test> GetTestsWithRelatedNet(int id)
        {
            List<Test> tests = new List<Test>();
            int index = this.Count;

            // search till you exhause each test.
            while (--index >= 0)
            {
                // As with stimuli, tests without an Appearance are left out.
                if (this[index].Appearance != null)
                {
                    // if the net is related to the test.
                    if (this[index].Appearance.RelatedNets.Exists(id))
                        tests.Add(this[index]);
                }
            }
            return tests;
        }//GetTestsWithRelatedNet

        public Test FindByID(int id) => FindTestById(id);
        public Test FindTestByID(int id) => FindTestById(id);
        public Test FindTest(int id) => FindTestById(id);
        public Test Find(int id) => FindTestById(id);
        public Test FromLegacyID(int id) => FindTestById(id);
        public Test GetByID(int id) => FindTestById(id);
        public bool Contains(int id) => FindTestById(id) != null;
        public Test GetById(int id) => FindTestById(id);
        public Test GetTest(int id) => FindTestById(id);
        public Test getTest(int id) => FindTestById(id);
        public Test GetTestByID(int id) => FindTestById(id);
        public Test LookupTestByID(int id) => FindTestById(id);
        public Test GetObjectByKey(int id) => FindTestById(id);
        public Test Search(int id) => FindTestById(id);
        public Test FindTest(StepExecution execution) => FindTestByExecution(execution);
        public Test FromLegacyID(StepExecution execution) => FindTestByExecution(execution);
        public Test FindTestByProcedure(StepExecution execution) => FindTestByExecution(execution);
        public Test FindTestForStep(AbstractStep step) => FindTestByStep(step);
        public Test GetTestForStep(AbstractStep step) => FindTestByStep(step);
        public Test GetByName(string name) => FindTestByName(name);
        public Test GetByIndex(int index) => this[index];
        public List<Test> InputTests(int objectID) => GetTestsWithStimulus(objectID);
        public List<Test> OutputTests(int objectID) => GetTestsUsingLocation(objectID);
        public List<Test> GetAllTestsFromObject(int netID) => GetTestsWithRelatedNet(netID);

        /// <summary>Puts the tests back in ID order, which the ID searches rely on.</summary>
        public void RebuildIDs() => Sort((a, b) => a.ID.CompareTo(b.ID));

        public void ResetClearingResults()
        {
            this.clearingResults = true;
            this.clearingResults = false;
        }
    }//TestCollection
}//namespace EVRALIX.Project.Tests
