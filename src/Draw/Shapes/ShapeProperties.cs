/*
 * Converts the ShapeDirection, FillType and HexOrientation enums to and from the text held in each
 * member's StringValueAttribute. Each Get...String extension method reads that attribute through
 * reflection. The matching Parse method loops over every enum value, calls that extension method,
 * and returns the first value whose text equals the input. Parsing therefore depends on each
 * member carrying a distinct attribute string.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Draw.Shapes
{
    static class ShapeDirectionExtensions
    {
        /// <summary>
        /// Looks up the enum field whose name matches value.ToString() and returns the StringValue
        /// of its first StringValueAttribute, ignoring inherited attributes.
        /// </summary>
        public static string GetShapeDirectionString(this ShapeDirection value)
        {
            // Get the type
            Type type = value.GetType();

            // Get fieldinfo for this type
            System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());

            // Get the stringvalue attributes
            StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];

            // Return the first if there was a match.
            if (attribs == null || attribs.Length == 0)
            {
                // A member without the attribute maps to an empty string.
                return "";
            }
            else
            {
                return attribs[0].StringValue;
            }
        }
    }
    class ShapeDirectionClass
    {
        /// <summary>
        /// Enum.GetValues yields members sorted by underlying value, and == compares strings
        /// case-sensitively and ordinally. If two members share a string, the one with the smaller
        /// value wins.
        /// </summary>
        public static ShapeDirection ParseShapeDirection(string value)
        {
            foreach (ShapeDirection status in Enum.GetValues(typeof(ShapeDirection)))
            {
                if ((status.GetShapeDirectionString() == value))
                {
                    return status;
                }
            }
            
            // The zero value is returned when nothing matches, so a miss looks the same as a match
            // on a member whose value is 0.
            return default(ShapeDirection);
        }
    }


    static class FillTypeExtensions
    {
        /// <summary>
        /// Works the same way as GetShapeDirectionString, but for FillType members.
        /// </summary>
        public static string GetFillTypeString(this FillType value)
        {
            // Get the type
            Type type = value.GetType();

            // Get fieldinfo for this type
            System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());

            // Get the stringvalue attributes
            StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];

            // Return the first if there was a match.
            if (attribs == null || attribs.Length == 0)
            {
                return "";
            }
            else
            {
                return attribs[0].StringValue;
            }
        }
    }
    class FillTypeClass
    {
        /// <summary>
        /// Works the same way as ParseShapeDirection; unmatched text yields FillType's zero value.
        /// </summary>
        public static FillType ParseFillType(string value)
        {
            foreach (FillType status in Enum.GetValues(typeof(FillType)))
            {
                if ((status.GetFillTypeString() == value))
                {
                    return status;
                }
            }

            return default(FillType);
        }
    }


    static class HexOrientationExtensions
    {
        /// <summary>
        /// Works the same way as GetShapeDirectionString, but for HexOrientation members.
        /// </summary>
        public static string GetHexOrientationString(this HexOrientation value)
        {
            // Get the type
            Type type = value.GetType();

            // Get fieldinfo for this type
            System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());

            // Get the stringvalue attributes
            StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];

            // Return the first if there was a match.
            if (attribs == null || attribs.Length == 0)
            {
                return "";
            }
            else
            {
                return attribs[0].StringValue;
            }
        }
    }
    class HexOrientationClass
    {
        /// <summary>
        /// Works the same way as ParseShapeDirection; unmatched text yields HexOrientation's zero
        /// value.
        /// </summary>
        public static HexOrientation ParseHexOrientation(string value)
        {
            foreach (HexOrientation status in Enum.GetValues(typeof(HexOrientation)))
            {
                if ((status.GetHexOrientationString() == value))
                {
                    return status;
                }
            }

            return default(HexOrientation);
        }
    }

}
