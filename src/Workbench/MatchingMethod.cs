/*
 * Four matching methods numbered 0 to 3; ID is the default.
 */
using EVRALIX.Enums;

namespace EVRALIX.Workbench
{
    enum MatchingMethod
    {
        ID = 0,
        IDEnhancedName = 1,
        IDEnhancedHierarchy = 2,
        HierarchyWithNameReset = 3
    }
}
