/*
 * Defines two suspect list layouts, one combined list or split by diagnostic entry point, each
 * with a description.
 */
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
    public enum IndependentModeListType : int
    {
        [Description("Group all suspects together in one list.")]
        Grouped = 0,
        [Description("Separate suspects by diagnostic entry point.")]
        Seperate = 1 
    }
}
