/*
 * A message set is either set by test group or selected.
 */
namespace EVRALIX.Workbench.PopupMessages
{
    public enum MessageSetSelection
    {
        SetByTestGroup = 0,
        Selected = 1,
    }
}
