using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace EVRALIX.Enums
{
    /// <summary>
    /// Reads the attributes of enum members for any enum. The per-enum GetStringValue helpers of
    /// the project take precedence where they exist; these serve the enums that have none.
    /// </summary>
    public static class EnumAttributeExtensions
    {
        /// <summary>
        /// The member's attribute of type A, or null when it has none or the value is no named member.
        /// </summary>
        public static A GetAttribute<A>(this Enum value) where A : Attribute
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field == null ? null : (A)Attribute.GetCustomAttribute(field, typeof(A), false);
        }

        /// <summary>
        /// The member's text of attribute A, or "" when it has none.
        /// </summary>
        public static string GetAttributeText<A>(this Enum value) where A : EnumTextAttribute =>
            value.GetAttribute<A>()?.Value ?? "";

        public static string GetStringValue(this Enum value) => value.GetAttributeText<StringValueAttribute>();
        public static string GetDisplayValue(this Enum value) => value.GetAttributeText<DisplayValueAttribute>();
        public static string GetDescription(this Enum value) => value.GetAttributeText<DescriptionAttribute>();

        /// <summary>
        /// The first member, in declaration order, whose text of attribute A equals text exactly.
        /// </summary>
        public static bool TryParse<T, A>(string text, out T value) where T : struct, Enum where A : EnumTextAttribute
        {
            foreach (T item in Enum.GetValues(typeof(T)))
            {
                if (item.GetAttributeText<A>() == text)
                {
                    value = item;
                    return true;
                }
            }
            value = default(T);
            return false;
        }

        public static bool TryParseStringValue<T>(string text, out T value) where T : struct, Enum =>
            TryParse<T, StringValueAttribute>(text, out value);

        public static bool TryParseDisplayValue<T>(string text, out T value) where T : struct, Enum =>
            TryParse<T, DisplayValueAttribute>(text, out value);
    }

    public static class GlobalFuncs
    {
        /// <summary>
        /// The display text in the user's language; the texts are kept in one language only.
        /// </summary>
        public static string GetLocalizedDisplayString(DisplayValueAttribute attribute) => attribute.ToLocalDisplayValue();
    }

    /// <summary>
    /// Shows enum members by their display text and reads back display text, stored text or names.
    /// </summary>
    public class EnumValueConverter : EnumConverter
    {
        public EnumValueConverter(Type type) : base(type) { }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string text = destinationType == typeof(string) && value is Enum e ? e.GetDisplayValue() : "";
            return text.Length > 0 ? text : base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                foreach (Enum item in Enum.GetValues(EnumType))
                {
                    if (item.GetDisplayValue() == text || item.GetStringValue() == text)
                        return item;
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
