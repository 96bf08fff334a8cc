/*
 * Delegate for selected-object change events carrying ObjectSelectionArgs.
 */
namespace EVRALIX.Project.Views
{
    public delegate void SelectedObjectChangedHandler(object sender, ObjectSelectionArgs e);
}
