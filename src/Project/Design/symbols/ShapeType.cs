/*
 * Converts ShapeType values to the text in their StringValue attributes and parses such text back
 * by testing each value in turn.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.symbols
{
    static class ShapeTypeExtensions
    {
        public static string GetStringValue(this ShapeType type)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(ShapeType).GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Text;
            else
                return string.Empty;
        }
    }

    class ShapeTypeClass
    {
        public static ShapeType Parse(string data)
        {
            foreach (ShapeType type in Enum.GetValues(typeof(ShapeType)))
                if (type.GetStringValue() == data) return type;

            // Text that matches no value falls back to Frame instead of throwing.
            return ShapeType.Frame;
        }
    }
}
