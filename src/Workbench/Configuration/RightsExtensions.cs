using System;

namespace EVRALIX.Workbench.Configuration
{
    internal static class RightsExtensions
    {
        /// <summary>
        /// Whether a right is allowed before the user changes it (its DefaultBooleanValue).
        /// </summary>
        public static bool ToTranslatedString(this Enum right) => EnumNameProvider.IsDefaultAllowed(right);
    }
}
