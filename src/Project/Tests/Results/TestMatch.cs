/*
 * Pairs a Test with the string ID it was registered under, caches that ID's hash for grouping, and
 * sets IsMatch from the failing outcomes of the test's procedure.
 */
using EVRALIX.Project.Types;

namespace EVRALIX.Project.Tests.Results
{
    public class TestMatch
    {
        public int HashCode;
        public Test Subject;
        public string Key;
        public bool IsMatch;

        public TestMatch(Test test, string strID)
        {
            // strID must not be null, or GetHashCode throws before any field is set.
            this.HashCode = strID.GetHashCode();
            this.Subject = test;
            this.Key = strID;
            // IsMatch is true only with at least two non-passing outcomes. Two failures give true,
            // one failure gives false, and a null test or procedure also gives false.
            if (test != null && test.Procedure != null)
            {
                int failures = 0;
                foreach (TestOutcome outcome in test.Procedure.Outcomes)
                {
                    if (!outcome.IsPass)
                        ++failures;
                }
                this.IsMatch = failures > 1;
                return;
            }
            this.IsMatch = false;
        }
    }
}
