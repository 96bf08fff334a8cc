/*
 * Byte enum of description panel display choices. All and Selected follow as 2 and 3 and carry no
 * attribute texts.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    public enum DescriptionPanelDisplayType : byte
    {
        [StringValue("Default")]
        [DisplayValue("Default Description")]
        Default = 0,

        [StringValue("InfoPanel")]
        [DisplayValue("Info Panel")]
        InfoPanel = 1,
        All, Selected
    }
}
