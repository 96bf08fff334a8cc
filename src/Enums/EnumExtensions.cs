using System;
using EVRALIX.Enums;

namespace EVRALIX
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The value an administrator gets by default: the member's DefaultAdminValue when it is
        /// a T, otherwise null.
        /// </summary>
        public static object GetAdditionalValue<T>(Enum value)
        {
            DefaultAdminValueAttribute attribute = value.GetAttribute<DefaultAdminValueAttribute>();
            object result = attribute?.Value;
            return result is T ? result : null;
        }
    }

    public static class EnumDisplayProvider
    {
        public static string GetDisplayText(Enum value) => value.GetDisplayValue();
    }

    public static class EnumNameProvider
    {
        /// <summary>
        /// The member's DefaultBooleanValue; a member without one is not allowed.
        /// </summary>
        public static bool IsDefaultAllowed(Enum value) => value.GetAttribute<DefaultBooleanValueAttribute>()?.Value ?? false;
    }
}
