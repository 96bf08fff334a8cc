using System;
using EVRALIX.Enums;
using TextSource = EVRALIX.Project.Text.TextSourceType;

namespace EVRALIX.Project.Text
{
    // The enum DescriptionSourceType itself is in DescriptionSourceType.cs.
    internal static class DescriptionSourceTypeExtensions
    {
        /// <summary>
        /// Returns the first StringValue attribute's text, or an empty string when the member has
        /// none.
        /// </summary>
        public static String GetStringValue(this DescriptionSourceType value)
        {
            Type type = value.GetType();
            System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());
            StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(
                typeof(StringValueAttribute), false) as StringValueAttribute[];
            if (attribs != null && attribs.Length > 0)
                return attribs[0].Value;
            else
                return string.Empty;
        } // GetStringValue()

        /// <summary>
        /// Returns the first DisplayValue attribute's text, or an empty string when the member has
        /// none.
        /// </summary>
        public static String GetDisplayValue(this DescriptionSourceType value)
        {
            Type type = value.GetType();
            System.Reflection.FieldInfo fieldInfo = type.GetField(value.ToString());
            DisplayValueAttribute[] attribs = fieldInfo.GetCustomAttributes(
                typeof(DisplayValueAttribute), false) as DisplayValueAttribute[];
            if (attribs != null && attribs.Length > 0)
                return attribs[0].Value;
            else
                return string.Empty;
        } // GetDisplayValue()

        /// <summary>
        /// DefaultDescription maps to Default; undefined numeric values also give
        /// Default.
        /// </summary>
        public static TextSource ToTextSourceType(this DescriptionSourceType value)
        {
            switch (value)
            {
                case DescriptionSourceType.NotUsed:
                    return TextSource.NotShown;
                case DescriptionSourceType.DefaultDescription:
                    return TextSource.Default;
                case DescriptionSourceType.Attribute:
                    return TextSource.Attribute;
                case DescriptionSourceType.DetectionAttribute:
                    return TextSource.DetectionAttribute;
                case DescriptionSourceType.ReferenceDocument:
                    return TextSource.ReferenceDocument;
                case DescriptionSourceType.DetectionReferenceDocument:
                    return TextSource.DetectionReferenceDocument;
                default:
                    // Undefined values map to Default, the same result as
                    // DefaultDescription.
                    return TextSource.Default;
            } // switch
        } // ToTextSourceType()

        /// <summary>
        /// Undefined values never match, unlike ToTextSourceType, which maps them to
        /// Default.
        /// </summary>
        public static bool MatchesTextSourceType(this DescriptionSourceType value, TextSource src)
        {
            switch (value)
            {
                case DescriptionSourceType.NotUsed:
                    return src == TextSource.NotShown;
                case DescriptionSourceType.DefaultDescription:
                    return src == TextSource.Default;
                case DescriptionSourceType.Attribute:
                    return src == TextSource.Attribute;
                case DescriptionSourceType.DetectionAttribute:
                    return src == TextSource.DetectionAttribute;
                case DescriptionSourceType.ReferenceDocument:
                    return src == TextSource.ReferenceDocument;
                case DescriptionSourceType.DetectionReferenceDocument:
                    return src == TextSource.DetectionReferenceDocument;
                default:
                    return false;
            } // switch
        } // MatchesTextSourceType() 
    }

    internal class DescriptionSourceTypeClass  
    {
         /// <summary>
         /// Compares the stored StringValue text, case-sensitive.
         /// </summary>
         public static DescriptionSourceType Parse(String value)
        {
            foreach(DescriptionSourceType p in typeof(DescriptionSourceType).GetEnumValues())
            {
                if (p.GetStringValue() == value)
                    return p;
            } // foreach-p-enum

            // Unknown or null text gives DefaultDescription, not NotUsed, which is the enum's
            // default.
            return DescriptionSourceType.DefaultDescription;
        } // Parse()
    }
}
