/*
 * Button icon choices, each with a StringValue equal to its name. None is 2, so the default is
 * Normal.
 */
using EVRALIX.Enums;
namespace EVRALIX.Project.Tests
{
    public enum ButtonIconType
    {
        [StringValue("Normal")]
        Normal = 0,
        [StringValue("Swapped")]
        Swapped = 1,
        [StringValue("None")]
        None = 2,
        [StringValue("Custom")]
        Custom = 3
    }
}
