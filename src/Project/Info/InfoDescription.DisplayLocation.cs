/*
 * Maps each DisplayLocation member to and from the text of its StringValueAttribute by reflection.
 */
using System;

using System.Reflection;

using EVRALIX.Enums;

namespace EVRALIX.Project.Info
{
    static class DisplayLocationExtensions
    {
        /// <summary>
        /// Finds the enum field whose name matches the member, then returns the text of its first
        /// StringValueAttribute, or "" when the field has none.
        /// </summary>
        public static string GetStringValue(this DisplayLocation value)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])
                typeof(DisplayLocation).GetField(value.ToString()).GetCustomAttributes(    typeof(StringValueAttribute)    ,true);
            return attributes.Length == 0 ? "" : attributes[0].StringValue;
        }
    }

    class DisplayLocationClass
    {
        public static DisplayLocation FromStringValue(string value)
        {
            // Members are scanned in the order Enum.GetValues returns them, and the first match
            // wins. Members without the attribute yield "", so an empty input matches the first of
            // them if any exists; a value matching nothing returns Unknown.
            foreach (DisplayLocation item in Enum.GetValues(typeof(DisplayLocation)))
            {
                if (DisplayLocationExtensions.GetStringValue(item) == value)
                {
                    return item;
                }
            }
            return DisplayLocation.Unknown;
        }
    }
}
