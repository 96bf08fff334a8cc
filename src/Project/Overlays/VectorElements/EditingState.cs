/*
 * Editing states. None and NONE alias NotEditing (2), so the default is Creating.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Overlays.VectorElements
{
    public enum EditingState
    {
        Creating = 0,
        Editing = 1,
        NotEditing = 2,
        None = NotEditing,
        NONE = NotEditing,
    }
}
