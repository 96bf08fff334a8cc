/*
 * Maps a text back to an ATMLMatchType member. It scans every enum value and compares either its
 * StringValue attribute text or its Description attribute text with the given name. Both lookups
 * read the attributes through the ATMLMatchTypeExtensions methods, and both fall back to MatchAll
 * when nothing equals the input.
 */
using EVRALIX.Enums;
using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.Tests.Results
{
    internal class ATMLMatchTypeClass
    {
        /// <summary>
        /// Comparison is ordinal and case-sensitive, and the first value in Enum.GetValues order
        /// whose text equals name wins, so members sharing one text can't be told apart. A member
        /// without the attribute reports an empty string, so an empty name can hit such a member.
        /// </summary>
        public static ATMLMatchType FindByStringValue(string name)
        {
            IEnumerator enumerator = Enum.GetValues(typeof(ATMLMatchType)).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ATMLMatchType atmlMatchType = (ATMLMatchType)enumerator.Current;
                    // 0 marks a match and 1 a miss.
                    int notMatched;
                    if (!string.Equals(atmlMatchType.GetStringValue(), name))
                        notMatched = 1;
                    else
                        notMatched = 0;
                    if (notMatched == 0)
                        return atmlMatchType;
                }
            }
            finally
            {
                // Disposes the enumerator when it implements IDisposable, as a foreach loop would,
                // and this runs on the early return too.
                IDisposable disposable = enumerator as IDisposable;
                int notDisposable;
                if (disposable != null)
                    notDisposable = 0;
                else
                    notDisposable = 1;
                if (notDisposable == 0)
                    disposable.Dispose();
            }
            // Reached only when no member matched, so callers can't tell this fallback from a real
            // MatchAll hit.
            return ATMLMatchType.MatchAll;
        }

        /// <summary>
        /// Same scan as FindByStringValue but against DescriptionAttribute text, with the same
        /// first-match rule and MatchAll fallback.
        /// </summary>
        public static ATMLMatchType FindByDescription(string name)
        {
            IEnumerator enumerator = Enum.GetValues(typeof(ATMLMatchType)).GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ATMLMatchType atmlMatchType = (ATMLMatchType)enumerator.Current;
                    int notMatched;
                    if (!string.Equals(atmlMatchType.GetDescription(), name))
                        notMatched = 1;
                    else
                        notMatched = 0;
                    if (notMatched == 0)
                        return atmlMatchType;
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                int notDisposable;
                if (disposable != null)
                    notDisposable = 0;
                else
                    notDisposable = 1;
                if (notDisposable == 0)
                    disposable.Dispose();
            }
            return ATMLMatchType.MatchAll;
        }
    }
}
