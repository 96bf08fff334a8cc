/*
 * Maps outline styles to the text in their StringValue attributes and back; Parse checks each
 * value in turn and returns None when the input matches no text, including on a case mismatch.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.symbols
{
    public enum OutlineType : byte
    {
        [StringValue("None")] None = 0,
        [StringValue("Solid")] Solid = 1,
        [StringValue("Dot")] Dot = 2,
        [StringValue("Dash")] Dash = 3
    }

    static class OutlineTypeExtensions
    {
        public static string GetStringValue(this OutlineType type)
        {
            // A value without the attribute maps to an empty string.
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(OutlineType).GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Text;
            else
                return string.Empty;
        }

        public static bool IsExtended(this OutlineType type)
        {
            // Every style except None is extended, so Solid, Dot and Dash return true.
            return (byte)type > 0;
        }
    }

    class OutlineTypeClass
    {
        public static OutlineType Parse(string data)
        {
            foreach (OutlineType type in Enum.GetValues(typeof(OutlineType)))
                if (type.GetStringValue() == data) return type;

            return OutlineType.None;
        }
    }
}
