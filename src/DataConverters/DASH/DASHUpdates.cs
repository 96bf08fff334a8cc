/*
 * Extension helpers map three enums, AmbiguityUpdate, ConditionOperator and ConditionSource, to
 * and from strings stored in attributes on their members. Each Get method reflects on the enum
 * field named by the value and returns the first matching attribute's text, or an empty string
 * when the field has no such attribute. ParseStringValue goes the other way, walking every member
 * and comparing its GetStringValue result with the input.
 */
using System;

using EVRALIX.Enums;



namespace EVRALIX.DataConverters.DASH
{
    internal static class AmbiguityUpdateClass
    {
        /// <summary>
        /// Linear search over Enum.GetValues, which lists members in ascending unsigned order, so
        /// if two members carry the same string the lower one wins. The comparison is ordinal and
        /// case-sensitive. When nothing matches, val keeps the caller's value and false is
        /// returned.
        /// </summary>
        public static bool ParseStringValue(string value, ref AmbiguityUpdate val)
        {
            foreach (AmbiguityUpdate type in Enum.GetValues(typeof(AmbiguityUpdate)))
            {
                var str = type.GetStringValue();

                if (string.Equals(value, str))
                {
                    val = type;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// GetField looks the member up by its ToString name, so value must be a defined single
        /// member. For any other value ToString gives a number, GetField returns null and the call
        /// throws.
        /// </summary>
        public static string GetStringValue(this AmbiguityUpdate value)
        {
            var attributes = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            // Only the first StringValueAttribute is used; the false argument stops inherited
            // attributes from being searched.
            if (attributes.Length == 0)
                return "";

            return attributes[0].Value;
        }

        public static string GetDisplayValue(this AmbiguityUpdate value)
        {
            // Uses the same reflection lookup and empty-string fallback as GetStringValue, but
            // reads DisplayValueAttribute.
            var attributes = (DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (attributes.Length == 0)
                return "";

            return attributes[0].DisplayValue;
        }

        public static string GetDescription(this AmbiguityUpdate value)
        {
            // Reads DescriptionAttribute in the same way; members without one yield an empty
            // string.
            var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length == 0)
                return "";

            return attributes[0].Description;
        }
    }

    internal static class ConditionOperatorClass
    {
        /// <summary>
        /// Same search as AmbiguityUpdateClass.ParseStringValue: the first member in Enum.GetValues
        /// order whose string value equals the input exactly. val is untouched on failure.
        /// </summary>
        public static bool ParseStringValue(string value, ref ConditionOperator val)
        {
            foreach (ConditionOperator type in Enum.GetValues(typeof(ConditionOperator)))
            {
                var str = type.GetStringValue();

                if (string.Equals(value, str))
                {
                    val = type;
                    return true;
                }
            }

            return false;
        }

        public static string GetStringValue(this ConditionOperator value)
        {
            // Needs a defined member name for GetField, as with the AmbiguityUpdate version.
            var attributes = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length == 0)
                return "";

            return attributes[0].Value;
        }

        public static string GetDisplayValue(this ConditionOperator value)
        {
            var attributes = (DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (attributes.Length == 0)
                return "";

            return attributes[0].DisplayValue;
        }
    }

    internal static class ConditionSourceClass
    {
        /// <summary>
        /// The first exact, case-sensitive match in Enum.GetValues order is written to val;
        /// otherwise val is unchanged and false is returned.
        /// </summary>
        public static bool ParseStringValue(string value, ref ConditionSource val)
        {
            foreach (ConditionSource type in Enum.GetValues(typeof(ConditionSource)))
            {
                var str = type.GetStringValue();

                if (string.Equals(value, str))
                {
                    val = type;
                    return true;
                }
            }

            return false;
        }

        public static string GetStringValue(this ConditionSource value)
        {
            // The member is found through its ToString name, so undefined numeric values make
            // GetField return null.
            var attributes = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length == 0)
                return "";

            return attributes[0].Value;
        }

        public static string GetDisplayValue(this ConditionSource value)
        {
            var attributes = (DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (attributes.Length == 0)
                return "";

            return attributes[0].DisplayValue;
        }

        /// <summary>
        /// Reads DescriptionAttribute with the same lookup, returning an empty string when the
        /// member has none.
        /// </summary>
        public static string GetDescription(this ConditionSource value)
        {
            var attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length == 0)
                return "";

            return attributes[0].Description;
        }
    }
}
