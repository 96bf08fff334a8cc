using System;

namespace EVRALIX.Project.Exceptions
{
    /// <summary>
    /// An invalid configuration of Diag ML exception
    /// </summary>
    class InvalidDiagMLStructureException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="message">Message to display in the log</param>
        public InvalidDiagMLStructureException(string message) : base("Invalid DiagML structure encountered. " + message)
        {
        }
    }
}
