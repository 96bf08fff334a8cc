/*
 * Pairs a TestOutcome with the ExpressionValue that decides it; both are set once in the
 * constructor and read-only to other classes.
 */
using Telerik.WinControls.UI;
using EVRALIX;
using EVRALIX.Project;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.DataConverters.DASH;

namespace EVRALIX.Project.Tests
{
    class TestOutcomeExpression
    {
        public TestOutcome Outcome { get; private set; }
        public ExpressionValue Expression { get; private set; }

        public TestOutcomeExpression(TestOutcome outcome, ExpressionValue expression)
        {
            Outcome = outcome;
            Expression = expression;
        }
    }
    
}
