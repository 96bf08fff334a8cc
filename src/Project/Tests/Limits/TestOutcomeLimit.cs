/*
 * Immutable record joining a test outcome to a limit, with a FailOnTrue flag and a LimitCombine
 * value; the constructor fixes all four properties.
 */
using EVRALIX.Project.Types;
using EVRALIX.Project.Tests.Implement;

namespace EVRALIX.Project.Tests.Limits
{
  internal class TestOutcomeLimit
  {
    public TestOutcome Outcome { get; private set; }
    public Limit Limit { get; private set; }
    public bool FailOnTrue { get; private set; }
    public LimitCombine Combine { get; private set; }
    public TestOutcomeLimit(TestOutcome outcome, Limit limit, bool failOnTrue, LimitCombine limitCombine)
    {
      Outcome = outcome;
      Limit = limit;
      FailOnTrue = failOnTrue;
      Combine = limitCombine;
    }
  }
}
