using System;
using EVRALIX.Reasoner;

namespace EVRALIX.Workbench.Session
{
    /// <summary>
    /// Used when the user clicks a button to do an activity that is usually common to all troubleshooting-type client programs, such
    /// as stopping a procedure, applying a test, etc.
    /// </summary>
    public class SendTroubleshootingCommandArgs : EventArgs
    {
        /// <summary>
        /// Get/set the desired troubleshooting control command
        /// </summary>
        public MessageCommand Command { get; private set; }

        /// <summary>
        /// Ctor: creates an event with the troubleshooting arguments that the user wants
        /// </summary>
        public SendTroubleshootingCommandArgs(MessageCommand command_) { Command = command_; }
    }
}
