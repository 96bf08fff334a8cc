using Telerik.WinControls.Charting;
using Telerik.WinControls.UI;
using EVRALIX;
using EVRALIX.Database;
using EVRALIX.Project;
using EVRALIX.Project.Connections;
using EVRALIX.Project.Operations;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Analysis;
using EVRALIX.Project.Processes;
using EVRALIX.Project.Types;
using EVRALIX.Project.Storage;
using EVRALIX.Project.Storage.ProjectStorage;
using EVRALIX.DataConverters.DASH;

namespace EVRALIX.Project.Tests
{
    /// <summary>
    /// Pairs an outcome with the expression whose result selects it.
    /// </summary>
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
