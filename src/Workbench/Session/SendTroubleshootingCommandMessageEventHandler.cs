/*
 * Handler signature for events that send a troubleshooting command message.
 */
namespace EVRALIX.Workbench.Session
{
    public delegate void SendTroubleshootingCommandMessageEventHandler(object sender, SendTroubleshootingCommandArgs e);
}
