using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Views;

namespace EVRALIX.Workbench.Session
{
    /// <summary>The views that show at least one of the session's suspected items.</summary>
    public class SuspectViewCollection : List<ViewDetails>
    {
        public void SetSuspicious(SuspectedFailures suspects, IEnumerable<ViewDetails> views)
        {
            Clear();
            int[] ids = suspects.RepairItems.Concat(suspects.SuspectedFunctions).Concat(suspects.SuspectedFailureModes)
                .Select(f => f.SuspectID).ToArray();
            AddRange(views.Where(v => v.ItemIDs != null && ids.Any(v.ItemIDs.Contains)));
        }
    }

    internal static class TestResultListExtensions
    {
        extension(List<TestResult> results)
        {
            public bool HasFailure => results.Any(r => r.Result == Result.Fail);
        }
    }
}
