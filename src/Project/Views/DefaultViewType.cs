/*
 * Byte view kinds whose StringValue text equals each member's name; Design is the zero default.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Views
{
    public enum DefaultViewType : byte
    {
        [StringValue("Design")]
        Design = 0,
        [StringValue("Attachment")]
        Attachment = 1,
        [StringValue("PanelView")]
        PanelView = 2
    }
}
