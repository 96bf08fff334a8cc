/*
 * Maps ItemContext enum members to and from the text on their StringValue and DisplayValue
 * attributes. The extension methods use reflection to find the enum field named by the member and
 * read the first matching attribute, returning an empty string when there is none.
 * ItemContextClass runs those methods over every enum value to turn a text back into a member.
 */
using System;

using EVRALIX.Common;
using EVRALIX.Enums;
using EVRALIX.Project.Maintenance;


namespace EVRALIX.Project.Info
{
    internal static class ItemContextExtensions
    {
        /// <summary>
        /// Members without a StringValueAttribute yield "", so a lookup by "" matches the first
        /// such member in declaration order.
        /// </summary>
        public static string GetStringValue(this ItemContext value)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])value.GetType().GetField(value.ToString())
                                                                        .GetCustomAttributes(typeof(StringValueAttribute), false);
            if (attributes.Length > 0)
            {
                return attributes[0].Value;
            }
            return "";
        }
        
        public static string GetDisplayValue(this ItemContext value)
        {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])value.GetType().GetField(value.ToString())
                                                                        .GetCustomAttributes(typeof(DisplayValueAttribute), false);
            if (attributes.Length > 0)
            {
                return attributes[0].Title;
            }
            return "";
        }
    }

    internal class ItemContextClass
    {
        /// <summary>
        /// Scans the members in declaration order and returns the first exact, case-sensitive
        /// match; unmatched text, including null, falls back to ItemContext.Test.
        /// </summary>
        public static ItemContext FromStringValue(string description)
        {
            foreach (ItemContext context in typeof(ItemContext).GetEnumValues())
            {
                if (context.GetStringValue().Equals(description))
                    return context; 
            }
            return ItemContext.Test;
        }

        /// <summary>
        /// Works like FromStringValue but matches attribute titles, again defaulting to
        /// ItemContext.Test when no title is equal.
        /// </summary>
        public static ItemContext FromDisplayValue(string title)
        {
            foreach (ItemContext context in typeof(ItemContext).GetEnumValues())
            {
                if (context.GetDisplayValue().Equals(title))
                    return context;
            }
            return ItemContext.Test;
        }
    }
}
