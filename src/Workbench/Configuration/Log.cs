using System;

namespace EVRALIX.Workbench.Configuration
{
    internal static class Log
    {
        public static void ThrowIfNull(object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }
    }
}
