using EVRALIX.Enums;

namespace EVRALIX.Workbench
{
    /// <summary>
    /// Matching methods with values 0 to 3.
    /// </summary>
    enum MatchingMethod
    {
        Method0 = 0,
        Method1 = 1,
        Method2 = 2,
        Method3 = 3
    }
}
