namespace EVRALIX.Project.Diagnostics
{
    /// <summary>
    /// The procedure a dynamic design runs through: one test step for each test of the design.
    /// </summary>
    public class DynamicProcedure : DiagnosticProcedure
    {
        public DynamicProcedure(ProjectData design)
        {
            foreach (EVRALIX.Project.Tests.Test test in design.Tests)
            {
                DiagnosticSteps.Add(new DiagnosticStep(test.ID, test.Name, test));
            }
        }
    }
}
