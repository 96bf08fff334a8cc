/*
 * Workbench views with implicit values ProjectListView 0 and DiagnosticView 1.
 */
namespace EVRALIX.Workbench
{
    public enum WorkbenchView
    {
        ProjectListView,
        DiagnosticView
    }
}
