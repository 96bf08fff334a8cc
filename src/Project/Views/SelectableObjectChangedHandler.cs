/*
 * Delegate for events carrying ObjectSelectionArgs about selectable objects.
 */
namespace EVRALIX.Project.Views
{
    public delegate void SelectableObjectChangedHandler(object sender, ObjectSelectionArgs e);
}
