/*
 * Maps fill styles to the text in their StringValue attributes and back again; Parse compares each
 * value's text with the input, case-sensitively, and falls back to None when nothing matches.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.symbols
{
    public enum FillType : byte
    {
        [StringValue("None")] None = 0,
        [StringValue("Solid")] Solid = 1,
        [StringValue("Transparent")] Transparent = 2
    }

    static class FillTypeExtensions
    {
        public static string GetStringValue(this FillType type)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(FillType).GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Text;
            else
                return string.Empty;
        }

        public static bool IsExtended(this FillType type)
        {
            // Any style other than None counts as extended, so Solid and Transparent both return
            // true.
            return (byte)type > 0;
        }
    }

    class FillTypeClass
    {
        public static FillType Parse(string data)
        {
            foreach (FillType type in Enum.GetValues(typeof(FillType)))
                if (type.GetStringValue() == data) return type;
            
            return FillType.None;
        }
    }
}
