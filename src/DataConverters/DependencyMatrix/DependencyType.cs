/*
 * Reads the string code and display text attached to DependencyType members through attributes. It
 * also maps a string code back to its enum member by scanning every value.
 */
using System;
using System.Collections;
using System.Reflection;
using EVRALIX.Enums;

// ReSharper disable once CheckNamespace
namespace EVRALIX.DataConverters.DependencyMatrix
{
    internal static class DependencyTypeExtensions
    {
        /// <summary>
        /// Looks up the enum field named by the value, so it expects a single named member. The
        /// first StringValueAttribute found gives the result, and a field without one yields an
        /// empty string.
        /// </summary>
        public static string GetStringValue(this DependencyType a)
        {
            StringValueAttribute[] fieldAttributes =
                (StringValueAttribute[]) a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            return fieldAttributes.Length > 0 ? fieldAttributes[0].Value : string.Empty;
        }

        public static string GetDisplayValue(this DependencyType a)
        {
            DisplayValueAttribute[] fieldAttributes =
                (DisplayValueAttribute[]) a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            return fieldAttributes.Length > 0 ? fieldAttributes[0].Value : string.Empty;
        }
    }

    class DependencyTypeClass
    {
        /// <summary>
        /// Returns the first member, in Enum.GetValues order, whose string code equals a, or the
        /// value 0 when none matches.
        /// </summary>
        public static DependencyType FindByStringValue(string a)
        {
            IEnumerator enumerator = Enum.GetValues(typeof(DependencyType)).GetEnumerator();
            while (enumerator.MoveNext())
            {
                DependencyType dt = (DependencyType) enumerator.Current;
                if (DependencyTypeExtensions.GetStringValue(dt) == a)
                {
                    return dt;
                }
            }

            return 0;
        }
    }
}
