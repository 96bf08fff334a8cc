/*
 * Where popup message text comes from, or None for no source.
 */
namespace EVRALIX.Workbench.PopupMessages
{
    using EVRALIX.Enums;

    public enum MessageTextSource
    {
        None = 0,
        TestName = 1,
        TestDescription = 2,
        AttributeValue = 3,
    }
}
