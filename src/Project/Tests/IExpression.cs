/*
 * Contract that evaluates to a boolean from checklist value names and reports success separately.
 */
using System.Collections.Generic;

namespace EVRALIX.Project.Tests
{
    internal interface IExpression
    {
        bool TryEvaluate(List<string> ChecklistValueNames, out bool Result);
    }
}
