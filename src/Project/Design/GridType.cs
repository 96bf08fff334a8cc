/*
 * Converts GridType values to and from the text in the StringValueAttribute on each enum member,
 * using reflection.
 */
using EVRALIX.Enums;
using System;

namespace EVRALIX.Project.Design {
    internal static class GridTypeExtensions {
        public static string GetStringValue(this GridType value) {
            // Finds the enum field whose name matches the value; a member without the attribute
            // yields an empty string.
            StringValueAttribute[] attribs = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            return attribs.Length > 0 ? attribs[0].StringValue : "";
        }
    }

    internal class GridTypeClass {
        public static GridType FromStringValue(string text) {
            // Linear scan over all values; if two members share a string, the first one enumerated
            // is returned.
            foreach (GridType gridType in Enum.GetValues(typeof(GridType))) {
                if (gridType.GetStringValue() == text) {
                    return gridType;
                }
            }
            // Unknown text falls back to None rather than failing.
            return GridType.None;
        }
    }
}
