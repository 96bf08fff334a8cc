/*
 * Lists guided troubleshooting description kinds, each tagged with a stored string and a display
 * description; Corrective is tagged "Default".
 */
using EVRALIX.Enums;

namespace EVRALIX.Workbench
{
    public enum GuidedTroubleshootingDescriptionType : int
    {
        [StringValue("Inherited"), Description("Inherited")]
        Inherited = 0,
        [StringValue("Default"), Description("Default Description")]
        Corrective = 1,
        [StringValue("InfoPanel"), Description("Info Panel")]
        InfoPanel = 2
    }
}
