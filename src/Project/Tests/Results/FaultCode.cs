/*
 * Models test results that come from fault codes. FaultCode is one result whose start and end
 * times are the same moment, taken when it is built. FaultCodes is a TestResults collection that
 * marks itself as fault-code results when it is built from a reference and project data.
 */
using System;

using TestActivities = EVRALIX.Project.Tests;

namespace EVRALIX.Project.Tests.Results
{
    internal class FaultCode : TestResult
    {
        public FaultCode(TestActivities.Test aTest, string testId, Result result)
        {
            this.Test = aTest;

            DateTime now = DateTime.Now;

            this.Result = result;
            // Start and end get one shared timestamp, so the result has zero duration.
            this.EndDateTime = this.StartDateTime = now;
            this.Comment = string.Empty;

            this.Test_ID = testId;
        }

        public override ResultBy ResultBy
        {
            get
            {
                return ResultBy.FaultCode;
            }
        }
    }

    public class FaultCodes : TestResults
    {
        public bool IsEmpty => Count == 0;

        public FaultCodes()
        {
        }

        public FaultCodes(TestResultsReference reference, ProjectData data)
            : base(reference, data)
        {
            this.ResultBy = ResultBy.FaultCode;
        }
    }
}
