namespace EVRALIX.DataConverters.ATEasyCDN
{
    using EVRALIX.Enums;

    using System;

    /// <summary>
    /// Simple extensions to the RootFailuresCondition
    /// </summary>
    static class RootFailuresConditionExtensions
    {
        /// <summary>
        /// Reads the first StringValueAttribute on the enum member; returns an empty string when
        /// the member has none. A value that is not a named member makes GetField return null and
        /// throws.
        /// </summary>
        public static string GetStringValue(this RootFailuresCondition value)
        {
            // Get teh string value
            StringValueAttribute[] attributes = (StringValueAttribute[])value
                .GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(StringValueAttribute), false);

            // Return the first if there was one
            return ((attributes.Length > 0) ? attributes[0].StringValue : "");
        }

        /// <summary>
        /// Same lookup as GetStringValue but for the DescriptionAttribute text, again empty when
        /// absent.
        /// </summary>
        public static string GetDescription(this RootFailuresCondition value)
        {
            // Get teh string value
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value
                .GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false);

            // Return the first if there was one
            return ((attributes.Length > 0) ? attributes[0].Description : "");
        }

    }
    
    class RootFailuresConditionClass
    {
        /// <summary>
        /// Linear scan over all members; the first member whose string value matches wins, so
        /// duplicate string values resolve to the earlier member.
        /// </summary>
        public static RootFailuresCondition FromStringValue(string value)
        {
            foreach (RootFailuresCondition suit in Enum.GetValues(typeof(RootFailuresCondition)))
                if (suit.GetStringValue() == value)
                    return suit;
            // Any unmatched text, including null or empty, silently maps to StartupPlusOperation,
            // so callers cannot tell a bad value from a real one.
            return RootFailuresCondition.StartupPlusOperation; // return the default value
        }

    }
}
