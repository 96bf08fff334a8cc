namespace EVRALIX.Project.Tests.Results
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;
    using EVRALIX.Project.Diagnostics;
    using EVRALIX.Serialization;

    /// <summary>
    /// One set of test results from one source (guided, imported, manual entry, fault codes).
    /// </summary>
    public class TestResults : IDSISerializer, IEnumerable<TestResult>, IDisposable
    {
        private static readonly short FILEVER = 1;
        public const string OUTCOME_PASS = "PASS";
        public static class Sources { public const ResultBy ObjectReasoner = ResultBy.ObjectReasoner; }
        public const string OUTCOME_FAIL = "FAIL";

        private readonly List<TestResult> _results = new List<TestResult>();
        private bool _isApplied = true;

        public event EventHandler IsAppliedChanged;

        public TestResults() { PostedOn = DateTime.Now; ReferenceID = -1; }

        public TestResults(TestResultsReference reference, ProjectData design) : this()
        {
            Reference = reference;
            Design = design;
            ResultBy = ResultBy.Import;
        }

        public static TestResults New(string model, string version, string unitId, ProjectData design)
        {
            return Create(ResultBy.Guided, model, version, unitId, design);
        }

        public static TestResults GetNew(string model, string version, string unitId, ProjectData design) => New(model, version, unitId, design);

        public static TestResults NewFC(string model, string version, string unitId, ProjectData design) => Create(ResultBy.FaultCodes, model, version, unitId, design);

        public static TestResults NewManualEntry(string model, string version, string unitId, ProjectData design) => Create(ResultBy.ManualEntry, model, version, unitId, design);

        private static TestResults Create(ResultBy resultBy, string model, string version, string unitId, ProjectData design)
        {
            return new TestResults { ResultBy = resultBy, Model = model, ModelVersion = version, UnitID = unitId, Design = design };
        }

        public ResultBy ResultBy { get; set; }
        public DateTime PostedOn { get; set; }
        public string Model { get; set; }
        public string ModelVersion { get; set; }
        public string UnitID { get; set; }
        public ProjectData Design { get; set; }
        public TestResultsReference Reference { get; set; }
        public int ReferenceID { get; set; }
        public string MatchName { get; set; }
        public MatchType MatchType { get; set; }
        public List<ResultHeader> Headers { get; } = new List<ResultHeader>();
        public List<TestResult> Results => _results;
        public int Count => _results.Count;
        public TestResult this[int index] => _results[index];
        public TestResult this[AbstractStep step] => GetTestResult(step);
        public TestResult this[StepExecution execution] => GetTestResult(execution);

        public bool IsApplied
        {
            get { return _isApplied; }
            set
            {
                if (_isApplied == value) return;
                _isApplied = value;
                IsAppliedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Initialize(ProjectData design)
        {
            Design = design;
            if (design == null) return;
            foreach (TestResult result in _results)
                if (result.Test == null) result.Test = FindTest(design, result.Test_ID);
        }

        public Test FindTest(ProjectData design, string testId)
        {
            int id;
            if (design == null || design.Tests == null || !int.TryParse(testId, out id)) return null;
            return design.Tests.FindTestById(id);
        }

        public TestResult GetTestResult(int testId) => _results.Find(r => r.Test_Int_ID == testId);
        public TestResult GetTestResult(StepExecution execution) => execution == null ? null : GetTestResult(execution.TestID);
        public TestResult GetTestResult(AbstractStep step) => step == null ? null : GetTestResult(step.Execution);
        public TestResult GetResult(Test test) => test == null ? null : GetTestResult(test.ID);
        public TestResult FindResult(int testId) => GetTestResult(testId);
        public TestResult FindResult(AbstractStep step) => GetTestResult(step);
        public TestResult GetByTestID(int testId) => GetTestResult(testId);
        public TestResult GetResultSetForID(int testId) => GetTestResult(testId);
        public TestResult GetResultSetForStep(AbstractStep step) => GetTestResult(step);
        public TestResult GetGuidedResult(StepExecution execution) => GetTestResult(execution);

        public IEnumerable<TestResult> CollectedTests() => _results;

        /// <summary>Adds the result, replacing an earlier result of the same test.</summary>
        public void Add(TestResult result)
        {
            if (result == null) return;
            DeleteResult(result.Test_Int_ID);
            _results.Add(result);
        }

        public void AddChanged(TestResult result) => Add(result);

        public void AddTestResult(Test test, string testKey, Result result, ResultBy resultBy, string value, DateTime time,
            TestLimitType limitType, string p1, string p2, string failOutcomeID, OutcomeType outcomeType)
        {
            TestResult tr = new TestResult(test, testKey, resultBy, result, value, time, limitType, p1, p2, failOutcomeID);
            tr.OutcomeType = outcomeType;
            Add(tr);
        }

        public void UpdateByTestID(Test test, Result result, ResultBy resultBy, DateTime start, DateTime end, string value,
            string failOutcomeID, OutcomeType outcomeType)
        {
            Add(new TestResult(test, resultBy, result, start, end, value, failOutcomeID, outcomeType));
        }

        /// <summary>Takes every result of the other set that this set lacks.</summary>
        public void Mix(IEnumerable<TestResult> other)
        {
            foreach (TestResult result in other)
                if (GetTestResult(result.Test_Int_ID) == null) _results.Add(result);
        }

        public bool Remove(TestResult result) => _results.Remove(result);
        public void RemoveResult(int index) => _results.RemoveAt(index);
        public void DeleteResult(int testId) => _results.RemoveAll(r => r.Test_Int_ID == testId);
        public void Clear() => _results.Clear();
        public void ClearTestResults() => Clear();

        public void Reset()
        {
            Clear();
            PostedOn = DateTime.Now;
        }

        public TestResults Clone()
        {
            TestResults copy = (TestResults)MemberwiseClone();
            copy.IsAppliedChanged = null;
            copy._results.Clear();
            copy.Headers.Clear();
            foreach (TestResult result in _results) copy._results.Add(result.Clone());
            copy.Headers.AddRange(Headers);
            return copy;
        }

        public void WriteXml(XmlWriter writer, ResultsPubOptions options)
        {
            foreach (TestResult result in _results) result.ExportXml(writer, options);
        }

        public void Read(ProjectReader reader)
        {
            reader.ReadInt16();
            ResultBy = (ResultBy)reader.ReadByte();
            PostedOn = reader.ReadDateTime();
            _isApplied = reader.ReadBoolean();
            ReferenceID = reader.ReadInt32();
            Model = reader.ReadString();
            ModelVersion = reader.ReadString();
            UnitID = reader.ReadString();
            MatchName = reader.ReadString();
            _results.Clear();
            _results.AddRange(reader.ReadList<TestResult>());
        }

        public int Write(ProjectWriter writer)
        {
            int bytes = writer.Write(FILEVER) + writer.Write((byte)ResultBy) + writer.Write(PostedOn) + writer.Write(_isApplied);
            bytes += writer.Write(Reference != null ? Reference.ID : ReferenceID);
            bytes += writer.Write(Model ?? "") + writer.Write(ModelVersion ?? "") + writer.Write(UnitID ?? "") + writer.Write(MatchName ?? "");
            return bytes + writer.WriteList(_results);
        }

        public IEnumerator<TestResult> GetEnumerator() => _results.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            foreach (TestResult result in _results) result.Dispose();
            _results.Clear();
            IsAppliedChanged = null;
        }
    }
}
