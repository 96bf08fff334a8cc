/*
 * Internal handler signature for session change events that carry SessionChangedArgs.
 */
namespace EVRALIX.Workbench.Session
{
    internal delegate void SessionChangedHandler(object sender, SessionChangedArgs e);
}
