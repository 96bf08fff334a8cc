using System;

namespace EVRALIX
{
    /// <summary>An error in the project's own data or rules, as opposed to one from the framework.</summary>
    public class EVRALIXException : Exception
    {
        public EVRALIXException(string message) : base(message) { }
    }
}
