/*
 * Swaps dollar signs and carriage returns for dollar-delimited tokens and turns those tokens back,
 * the reverse also unescaping &amp;.
 */
namespace EVRALIX.Reports
{
    static class XmlString
    {
        /// <summary>
        /// Replacing $ before \r keeps the inserted token's own $ signs from being escaped again:
        /// "a$\r" becomes "a$DOLLARSIGN$$CARRIAGERETURN$".
        /// </summary>
        public static string EscapeAttributeValue(string s)
        {
            if (s == null)
                return string.Empty;
            else
                return s.Replace("$", "$DOLLARSIGN$").Replace("\r", "$CARRIAGERETURN$");
        }

        public static string EscapeText(string s)
        {
            if (s == null)
                return string.Empty;
            else
                return s.Replace("$CARRIAGERETURN$", "\r").Replace("$DOLLARSIGN$", "$").Replace("&amp;", "&");
        }
    }
}
