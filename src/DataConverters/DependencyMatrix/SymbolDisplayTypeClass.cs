using System;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    /// <summary>
    /// Helper methods for the <see cref="EVRALIX.Documents.FormattedText.SymbolDisplayType">SymbolDisplayType</see>.
    /// </summary>
    internal class SymbolDisplayTypeClass
    {

        /// <summary>
        /// Gets a <see cref="SymbolDisplayType">SymbolDisplayType</see> from a string.
        /// </summary>
        /// <param name="sString">string.</param>
        /// <param name="symbolDisplayType">
        /// see <see cref="EVRALIX.Documents.FormattedText.SymbolDisplayType">SymbolDisplayType</see>.
        /// </param>
        /// <returns>True or False.</returns>
        public static bool TryGetByStringValue(string sString, out SymbolDisplayType symbolDisplayType)
        {

            symbolDisplayType = default(SymbolDisplayType);
            bool isMatch = false;

            // Checks values in declaration order and stops at the first match, so if several
            // values share a string value, the first one wins.
            foreach (SymbolDisplayType type in Enum.GetValues(typeof(SymbolDisplayType)))
            {
                // Values without a StringValueAttribute give an empty string, so they can match an
                // empty sString.
                if ((string.Equals(type.GetStringValue(), sString)) == true)
                {
                    symbolDisplayType = type;
                    isMatch = true;
                    break;
                }
            }

            if ((isMatch) == true)
            {
                return true;
            }

            // On failure the out value is default(SymbolDisplayType), the member with numeric
            // value 0, which is not necessarily a defined member.
            symbolDisplayType = default(SymbolDisplayType);

            return false;
        }


    }
}
