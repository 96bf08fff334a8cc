/*
 * Reads the DisplayValueAttribute attached to a GridContentsType enum member through reflection,
 * giving a label for that content type.
 */
using EVRALIX.Enums;

namespace EVRALIX.Controls.GridView
{
    using System.Reflection;
    using System.Runtime.CompilerServices;

    static class DesignViewerExtensions
    {
        public static string GetDisplayValue(this GridContentsType nodeType)
        {
            var displayAttributes = (DisplayValueAttribute[])nodeType
                .GetType()
                .GetField(nodeType.ToString())
                .GetCustomAttributes(typeof(DisplayValueAttribute), false);

            // A member without the attribute yields an empty string rather than an exception.
            if (displayAttributes.Length == 0)
                return "";

            return displayAttributes[0].DisplayValue;
        }
    }
}
