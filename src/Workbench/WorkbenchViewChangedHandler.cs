/*
 * Delegate for workbench view change events carrying WorkbenchViewChangedArgs.
 */
namespace EVRALIX.Workbench
{
    public delegate void WorkbenchViewChangedHandler(object sender, WorkbenchViewChangedArgs e);
}
