using System;
using System.Collections.Generic;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using System.Windows.Forms;
using Telerik.WinControls;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Controls;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.nets;
using EVRALIX.Project.Design.symbols;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Forms;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Types;

namespace EVRALIX.Project
{
    /// <summary>
    /// The project class holds a single project.  It provides containers for the project, design items, tests and test results
    /// </summary>
    public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// A list of design items
        /// </summary>
        private class ItemList
        {
            /// <summary>
            /// A class instance for this object.  Allows us to look up an object
            /// </summary>
            internal IItemObject Item;

            /// <summary>
            /// A list of generic objects that could be a circuit or a suspect
            /// </summary>
            internal List<Object> Children;

            /// <summary>
            /// Gets a value indicating whether this instance has children.
            /// </summary>
            internal bool HasChildren
            {
                // A list that is present but empty counts as having no children, the same as a
                // null list.
                get { return this.Children != null ? this.Children.Count > 0 : false; }
            }

            /// <summary>
            /// Constructor when only the item is provided
            /// </summary>
            /// <param name="Item">The item, I/O, function or net</param>
            internal ItemList(IItemObject Item)
            {
                this.Item = Item;
                // The list always starts empty, so callers can add children without a null check
                // unless Children is replaced with null later.
                this.Children = new List<Object>();
            }
        }

        /// <summary>
        /// A suspect item.
        /// </summary>
        private class SuspectItem : ItemList
        {
            /// <summary>
            /// Constructor when only the item is provided
            /// </summary>
            /// <param name="Item">The item, I/O, function or net</param>
            internal SuspectItem(IItemObject Item) : base(Item) 
            {
                // The base constructor has already stored Item; a suspect starts with the same
                // empty child list as any item.
                this.Item = Item;
            }
        }

        /// <summary>
        /// A simple class that holds a test Id and a procedure Id
        /// </summary>
        private class ProcedureTest
        {
            /// <summary>
            /// The TestProcedure ID
            /// </summary>
            public int ProcedureID { get; set; }

            /// <summary>
            /// the Test FuncID
            /// </summary>
            public int TestID { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="ProcedureID">The TestProcedure ID</param>
            /// <param name="TestID">The Test FuncID</param>
            public ProcedureTest(int ProcedureID, int TestID)
            {
                // Both IDs are stored unchecked; zero or duplicate pairs are accepted as given.
                this.ProcedureID = ProcedureID;
                this.TestID = TestID;
            }
        }

        /// <summary>
        /// An I/O Hatch.  This class is used to record the number of the same tests that exist for the same I/O
        /// </summary>
        private class TestHatch
        {
            /// <summary>
            /// A list of tests
            /// </summary>
            public List<Test> Tests { get; private set; }

            /// <summary>
            /// Allows us to access tests based on a hashcode.  In this case our hashcode is the unique test name
            /// </summary>
            public int HashCode { get; private set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="test">A test</param>
            public TestHatch(Test test)
            {
                this.Tests = new List<Test>();
                // The key is not unique: different names can share it, so compare names when
                // exactness matters.
                this.HashCode = NameHashAlgorithm.ToHash(test.Name);
                // The hatch is never empty: the test that defines its key is its first member.
                this.Tests.Add(test);
            }
        }

        /// <summary>Cached delegates the pieces pass to List.ForEach.</summary>
        private sealed class DelegateCache
        {
            public static readonly DelegateCache Instance = new DelegateCache();

            public void SetInSequence(Test test) => test.InSequence = true;
        }

        /// <summary>The one hash of test names, used for the hatch key and for finding a hatch.</summary>
        private static class NameHashAlgorithm
        {
            public static int ToHash(string name) => StringComparer.Ordinal.GetHashCode(name ?? string.Empty);
        }

        /// <summary>
        /// Lets one walk over functions use different ID sources by passing the selector, with each
        /// call returning the sorted IDs for that function.
        /// </summary>
        private delegate EVRALIX.Collections.SortedIntList GetIDs(FunctionalObject Function);

        /// <summary>
        /// Selects the tests that match a coverage value, so the same walk can run for each
        /// coverage.
        /// </summary>
        private delegate List<Test> GetTestByCoverage(int Coverage);

        /// <param name="Type">The design item type - I/O, Function or Net</param>
        public delegate void StatusHandler(DatumType Type);

        /// <param name="Type">The design item type - I/O, Function or Net</param>
        public delegate void StatusCountHandler(DatumType Type, int Id);

        /// <summary>
        /// Takes no arguments, so a caller that needs load state must read it from the project
        /// after the callback runs.
        /// </summary>
        public delegate void LoadCallback();
    }
}
