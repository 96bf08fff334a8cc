using System;

namespace EVRALIX.DataConverters
{
    internal static class Utilities
    {
        /// <summary>The message of an exception and of each inner exception, one a line.</summary>
        public static string ExceptionMessage(Exception ex)
        {
            string text = ex.Message;
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
                text += Environment.NewLine + inner.Message;
            return text;
        }
    }
}
