/*
 * Maps a display string back to its DisplayRepairType member by walking every enum value and
 * comparing the string that DisplayRepairTypeExtensions.GetStringValue gives for each one.
 */
using System;
using System.Collections;

namespace EVRALIX.Workbench.Session.Report
{
    internal class DisplayRepairTypeClass
    {
        public static DisplayRepairType FromStringValue(string str)
        {
            IEnumerator enumerator = Enum.GetValues(typeof(DisplayRepairType)).GetEnumerator();
            while (enumerator.MoveNext())
            {
                DisplayRepairType displayRepairType = (DisplayRepairType)enumerator.Current;
                // Values come in ascending numeric order from Enum.GetValues, so if two members
                // share a string, the lower one wins.
                if (DisplayRepairTypeExtensions.GetStringValue(displayRepairType) == str)
                {
                    return displayRepairType;
                }
            }
            // A string that matches no member yields default(DisplayRepairType), the zero value,
            // which looks the same as a real match on a zero member.
            return default(DisplayRepairType);
        }
    }
}
