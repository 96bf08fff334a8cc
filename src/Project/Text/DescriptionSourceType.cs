using System;
using EVRALIX.Enums;
using TextSource = EVRALIX.Project.TextSourceType;

namespace EVRALIX.Project.Text
{
    /// <summary>
    /// TextSourceType enum identifies the type of source that a DescriptionSource objects
    /// uses to combine the description and locations.
    /// </summary>
    public enum DescriptionSourceType
	{
        /// <summary>
        /// StringValue is the stored text; DisplayValue is what the user sees.
        /// </summary>
        [DisplayValue(Properties.Strings.NotUsed), StringValue("NotUsed")]
        NotUsed = 0,
        /// <summary>
        /// The "Comment" text is stored for DefaultDescription, so the stored name differs from the
        /// member name.
        /// </summary>
        [DisplayValue(Properties.Strings.Comment), StringValue("Comment")]
        DefaultDescription = 1,
        [DisplayValue(Properties.Strings.AttributeValue), StringValue("AttributeValue")]
        Attribute = 2,
        [DisplayValue(Properties.Strings.DetectionAttributeValue), StringValue("DetectionAttributeValue")]
        DetectionAttribute = 3,
        /// <summary>
        /// The DL and LD prefixes make the two reference document display texts distinct.
        /// </summary>
        [DisplayValue("DL" + Properties.Strings.DLReferenceDocument), StringValue("ReferenceDocument")]
        ReferenceDocument = 4,
        [DisplayValue("LD" + Properties.Strings.DLReferenceDocument), StringValue("DetectionReferenceDocument")]
        DetectionReferenceDocument = 5
	}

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
                return attribs[0].ToString();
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
                return attribs[0].ToString();
            else
                return string.Empty;
        } // GetDisplayValue()

        /// <summary>
        /// DefaultDescription maps to DefaultComment; undefined numeric values also give
        /// DefaultComment.
        /// </summary>
        public static TextSource ToTextSourceType(this DescriptionSourceType value)
        {
            switch (value)
            {
                case DescriptionSourceType.NotUsed:
                    return TextSource.NotUsed;
                case DescriptionSourceType.DefaultDescription:
                    return TextSource.DefaultComment;
                case DescriptionSourceType.Attribute:
                    return TextSource.Attribute;
                case DescriptionSourceType.DetectionAttribute:
                    return TextSource.DetectionAttribute;
                case DescriptionSourceType.ReferenceDocument:
                    return TextSource.ReferenceDocument;
                case DescriptionSourceType.DetectionReferenceDocument:
                    return TextSource.DetectionReferenceDocument;
                default:
                    // Undefined values map to DefaultComment, the same result as
                    // DefaultDescription.
                    return TextSource.DefaultComment;
            } // switch
        } // ToTextSourceType()

        /// <summary>
        /// Undefined values never match, unlike ToTextSourceType, which maps them to
        /// DefaultComment.
        /// </summary>
        public static bool MatchesTextSourceType(this DescriptionSourceType value, TextSource src)
        {
            switch (value)
            {
                case DescriptionSourceType.NotUsed:
                    return src == TextSource.NotUsed;
                case DescriptionSourceType.DefaultDescription:
                    return src == TextSource.DefaultComment;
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
