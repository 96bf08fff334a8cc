using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using EVRALIX.Collections;
using EVRALIX.Controls.DiagnosticFlow;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Xml;
using EVRALIX.Project.Tests;
using EVRALIX.Serialization;
using Xunit;

namespace DesignViewer.Tests
{
    public class DiagWaveTests
    {
        // The test-results filter of the startup configuration: what WriteXml writes, Import reads back.
        [Fact]
        public void TestResultsFilterReadsBackItsXml()
        {
            var filter = new TestResultsFilter { PassedTests = false, FilterMethod = TestFilterMethod.AllTestsInSequence, TextFilter = "J4" };
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text)) filter.WriteXml(writer);
            using (MlReader reader = new MlReader(XmlReader.Create(new StringReader(text.ToString()))))
            {
                TestResultsFilter read = reader.ReadClassData<TestResultsFilter>("Test_Results_Filter");
                Assert.False(read.PassedTests);
                Assert.Equal(TestFilterMethod.AllTestsInSequence, read.FilterMethod);
                Assert.Equal("J4", read.TextFilter);
            }
        }

        // Callers tell a fault-group step by its execution kind (isFaultGroupType, the step's kind byte).
        [Fact]
        public void AMaintenanceExecutionIsAFaultGroupStep()
        {
            var execution = (StepExecution)System.Activator.CreateInstance(typeof(StepExecution).Assembly.GetType("EVRALIX.Project.Diagnostics.MaintenanceProcedureExecution", true), true);
            Assert.Equal(ExecutionType.MaintenanceProcedure, execution.ExecutionKind);
            Assert.True(execution.isFaultGroupType);
        }

        // A procedure title has no step: the test's name fills the measure-name macro and the step-name macro stays empty.
        // (The procedure is made bare: its constructor builds a FaultGroupCollection, which reads ResourceArrays.)
        [Fact]
        public void DiagnosticProcedureTitlePutsItsTestUnderTheMeasureName()
        {
            var names = new EVRALIX.Workbench.Defaults.DiagnosticDefaults().DefaultStepNames;
            names.DiagnosticProcedureTitle = "{?PROCEDURE-NAME?}: {?NAME?}({?MEASURE-NAME?})";
            var procedure = (DiagnosticProcedure)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(DiagnosticProcedure));
            procedure.Name = "Align";
            typeof(DiagnosticProcedure).GetProperty("Test").SetValue(procedure, new Test { ID = 4, Name = "Voltage" });
            Assert.Equal("Align: (Voltage)", names.FormatDiagnosticProcedure(null, procedure));
        }

        // The size row of a flow node belongs to maintenance steps: a test step whose test ID equals a
        // procedure's ID shows no size. (ProjectData, MaintenanceProcedure, its action list and DiagnosticStep
        // are made bare: their constructors read ResourceArrays.)
        [Fact]
        public void FaultGroupSizeRowIsEmptyForATestStep()
        {
            var actions = (MaintenanceActionCollection)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MaintenanceActionCollection));
            typeof(MaintenanceActionCollection).GetField("_list", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(actions, new List<MaintenanceAction>());
            var procedure = (MaintenanceProcedure)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MaintenanceProcedure));
            procedure.ID = 1;
            procedure.Actions = actions;
            var project = (ProjectData)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(ProjectData));
            project.MaintenanceProcedures = new List<MaintenanceProcedure> { procedure };
            var step = (DiagnosticStep)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(DiagnosticStep));
            step.SetExecution(new TestExecution { ID = 1 });
            var settings = new NodeLayoutPaintSettings(project);
            NodeLayoutItem size = settings.FaultGroupSettings.FaultGroupItems.Single(i => i.Name == "Maintenance Action Size");
            Assert.Null(size.GetDisplayText(new NodeLayout(null, 0, 0, null, step, null, null, false), settings));
        }

        private static T RoundTrip<T>(T value) where T : IDSISerializer, new()
        {
            MemoryStream stream = new MemoryStream();
            new ProjectWriter(stream, Encoding.UTF8).WriteObject(value);
            stream.Position = 0;
            return new ProjectReader(stream, Encoding.UTF8).ReadObject<T>();
        }

        [Fact]
        public void TestsWrittenByTheirCollectionReadBackWholeAndEmbeddedWithoutExternalIds()
        {
            TestCollection tests = new TestCollection();
            tests.AddTest(new Test { ID = 4, Ext_ID = 40, String_Ext_ID = "T-4", TestProcedure_ID = 9, TestGroup_ID = 2, Name = "Volts", Prompt = "Probe J1" });
            tests.AddTest(new Test { ID = 7, Name = "Ohms" });

            TestCollection read = RoundTrip(tests);
            Assert.Equal(new[] { "Volts", "Ohms" }, read.Select(t => t.Name).ToArray());
            Assert.Equal(new[] { 4, 40, 9, 2 }, new[] { read[0].ID, read[0].Ext_ID, read[0].TestProcedure_ID, read[0].TestGroup_ID });
            Assert.Equal("T-4", read[0].String_Ext_ID);
            Assert.Equal("Probe J1", read[0].Prompt);

            MemoryStream stream = new MemoryStream();
            new ProjectWriter(stream, Encoding.UTF8).WriteEmbeddedObject(tests);
            stream.Position = 0;
            TestCollection embedded = new ProjectReader(stream, Encoding.UTF8).ReadEmbeddedObject<TestCollection>();
            Assert.Equal(new[] { 4, 7 }, embedded.Select(t => t.ID).ToArray());
            Assert.Equal(9, embedded[0].TestProcedure_ID);
            Assert.Equal(0, embedded[0].Ext_ID);
            Assert.Equal("", embedded[0].String_Ext_ID);
        }

        [Fact]
        public void DiagMLTestElementFillsTheTestAndSkipsUnknownChildren()
        {
            const string xml = "<Test><ExtID>42</ExtID><Name>Volts</Name><Unknown><Name>x</Name></Unknown><Prompt>Probe</Prompt><TestGroupID>3</TestGroupID></Test>";
            using (MlReader reader = new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true })))
            {
                Test test = reader.ReadClassData<Test>("Test");
                Assert.Equal(new[] { "42", "Volts", "Probe" }, new[] { test.String_Ext_ID, test.Name, test.Prompt });
                Assert.Equal(42, test.Ext_ID);
                Assert.Equal(3, test.TestGroup_ID);
            }
            using (MlReader reader = new MlReader(XmlReader.Create(new StringReader("<Test><ExtID>TP-9</ExtID></Test>"))))
            {
                Test test = reader.ReadClassData<Test>("Test");
                Assert.Equal("TP-9", test.String_Ext_ID);
                Assert.Equal(0, test.Ext_ID);
            }
        }

        [Fact]
        public void StrategyKeepsItsHeaderAndFindsNoStartProcedureWhenItHoldsNone()
        {
            DiagnosticStrategy strategy = new DiagnosticStrategy { Name = "Main", Description = "All faults", StartDiagnosticProcedure_ID = 12 };
            DiagnosticStrategy read = RoundTrip(strategy);
            Assert.Equal(new[] { "Main", "All faults" }, new[] { read.Name, read.Description });
            Assert.Equal(12, read.StartDiagnosticProcedure_ID);
            Assert.Empty(read.DiagnosticProcedures);
            Assert.Null(read.StartDiagnosticProcedure);
            Assert.False(read.IsMultipleProcedures);
            Assert.Equal("Main", read.ToString());
            Assert.Equal("All faults", new DiagnosticStrategy { Description = "All faults" }.ToString());
        }

        [Fact]
        public void ResultSetKeepsItsSourceUnitAndAppliedState()
        {
            TestResults results = TestResults.NewManualEntry("M1", "B", "SN7", null);
            results.IsApplied = false;
            TestResults read = RoundTrip(results);
            Assert.Equal(ResultBy.ManualEntry, read.ResultBy);
            Assert.Equal(new[] { "M1", "B", "SN7" }, new[] { read.Model, read.ModelVersion, read.UnitID });
            Assert.False(read.IsApplied);
            Assert.Equal(results.PostedOn, read.PostedOn);
            Assert.Empty(read.Results);
        }

        [Fact]
        public void SuspectsStaySortedOnceEachAndOnlyGainIsolation()
        {
            SuspectedFailures suspects = new SuspectedFailures();
            Assert.False(suspects.HasSuspects);
            suspects.AddUpstreamConnection(new SuspectedConnection());
            Assert.False(suspects.HasSuspects);

            suspects.AddFunction(9, false);
            suspects.AddFunction(2, false);
            suspects.AddFunction(9, true);
            suspects.AddFunction(9, false);
            Assert.Equal(new[] { 2, 9 }, EnumerateIds(suspects.SuspectedFunctions));
            Assert.True(suspects.SuspectedFunctions.FindBySuspect(9).Isolated);
            Assert.True(suspects.HasSuspects);

            suspects.MaintenanceCount = 2;
            Assert.False(suspects.IsFullyIsolated);
            suspects.MaintenanceCount = 1;
            Assert.True(suspects.IsFullyIsolated);

            suspects.AddRepairItem(5, false, 0.25);
            SuspectedFailures copy = new SuspectedFailures();
            copy.AddFunction(3, false);
            copy.CopyFrom(suspects);
            Assert.Equal(new[] { 2, 3, 9 }, EnumerateIds(copy.SuspectedFunctions));
            Assert.Equal(0.25, copy.GetRepairItem(5).IsolatedFailProb);

            suspects.Reset();
            Assert.False(suspects.HasSuspects);
            Assert.Equal(0, suspects.MaintenanceCount);
            Assert.Equal(1, copy.UpdstreamConnections.Count);
        }

        private class ErrorTrace : TraceListener
        {
            public readonly List<string> Errors = new List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) { }
            public override void TraceEvent(TraceEventCache cache, string source, TraceEventType type, int id, string format, params object[] args)
            {
                if (type == TraceEventType.Error) lock (Errors) Errors.Add(string.Format(format, args));
            }
        }

        [Fact]
        public void AFailedSuspectCalculationIsReportedAndListenersAreStillTold()
        {
            DiagnosticProcedureDiagnosis diagnosis = new DiagnosticProcedureDiagnosis(null, null);
            bool told = false;
            diagnosis.SuspectsChanged += (s, e) => told = true;
            ErrorTrace trace = new ErrorTrace();
            Trace.Listeners.Add(trace);
            try
            {
                diagnosis.CalculateCurrentFaults(TestResults.NewManualEntry("M1", "B", "SN7", null));
            }
            finally
            {
                Trace.Listeners.Remove(trace);
            }
            Assert.True(told);
            Assert.Contains(trace.Errors, e => e.Contains(nameof(System.NullReferenceException)));
        }

        private static int[] EnumerateIds(RootFailureCollection failures)
        {
            List<int> ids = new List<int>();
            failures.ForEachFailure(f => ids.Add(f.SuspectID));
            return ids.ToArray();
        }
    }
}
