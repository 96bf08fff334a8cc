/*
 * Internal panel actions whose StringValues can be shorter than their names, such as "OpenAt" for
 * OpenAtSpecifiedPosition. CloseWindow is a separate value, 3, not an alias of Close (2).
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    internal enum PanelAction
    {
        [StringValue("OpenAt")]
        [DisplayValue("Open At Specified Position")]
        OpenAtSpecifiedPosition = 0,

        [StringValue("OpenCurrent")]
        [DisplayValue("Open At Current Position")]
        OpenCurrentPosition = 1,

        [StringValue("Close")]
        [DisplayValue("Close")]
        Close = 2,
        CloseWindow
    }
}
