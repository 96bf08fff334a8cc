/*
 * Chooses between standard and custom popup message options.
 */
namespace EVRALIX.Workbench.PopupMessages
{
    using EVRALIX.Enums;

    public enum MessageOptionType
    {
        Standard = 0,
        Custom = 1,
    }
}
