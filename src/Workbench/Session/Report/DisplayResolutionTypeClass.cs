/*
 * Turns a display string back into a DisplayResolutionType member by walking every enum value and
 * comparing the string DisplayResolutionTypeExtensions.GetStringValue returns for it.
 */
using System;
using System.Collections;


namespace EVRALIX.Workbench.Session.Report
{
    internal class DisplayResolutionTypeClass
    {
        public static DisplayResolutionType FromStringValue(string str)
        {
            IEnumerator enumerator = Enum.GetValues(typeof(DisplayResolutionType)).GetEnumerator();
            while (enumerator.MoveNext())
            {
                DisplayResolutionType displayResolutionType = (DisplayResolutionType)enumerator.Current;
                // Enum.GetValues lists members in ascending numeric order, so the lowest member
                // whose text matches is the one returned.
                if (DisplayResolutionTypeExtensions.GetStringValue(displayResolutionType) == str)
                {
                    return displayResolutionType;
                }
            }
            // A string that matches nothing yields default(DisplayResolutionType), the zero value,
            // which looks the same as a genuine match on a zero member.
            return default(DisplayResolutionType);
        }
    }
}
