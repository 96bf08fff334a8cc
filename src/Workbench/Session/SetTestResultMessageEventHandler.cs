/*
 * Handler signature for events that carry a test result message.
 */
namespace EVRALIX.Workbench.Session
{
    public delegate void SetTestResultMessageEventHandler(object sender, SetTestResultMessageEventArgs e);
}
