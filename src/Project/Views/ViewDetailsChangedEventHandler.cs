/*
 * Delegate for view-details change events carrying ViewDetailsChangedEventArgs.
 */
namespace EVRALIX.Project.Views
{
    public delegate void ViewDetailsChangedEventHandler(object sender, ViewDetailsChangedEventArgs e);
}
