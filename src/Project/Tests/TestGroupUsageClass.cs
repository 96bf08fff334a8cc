/*
 * Turns a string into a TestGroupUsage member by walking every member of the enum and comparing
 * the string with a text computed for that member, either GetDisplayValue or GetName.
 */
using System;
using System.Windows.Forms;

namespace EVRALIX.Project.Tests
{
    internal class TestGroupUsageClass
    {
        /// <summary>
        /// The comparison is ordinal and case-sensitive, and the first member that matches in
        /// Enum.GetValues order (ascending value) wins. With no match, result is
        /// default(TestGroupUsage), the zero value, and the method returns false.
        /// </summary>
        public static bool TryFindGroupByName(string value, out TestGroupUsage result)
        {
            foreach (var group in Enum.GetValues(typeof(TestGroupUsage)))
            {
                if (string.Equals(TestGroupUsageExtensions.GetDisplayValue((TestGroupUsage) group), value))
                {
                    result = (TestGroupUsage) group;
                    return true;
                }
            }

            result = default(TestGroupUsage);
            return false;
        }

        /// <summary>
        /// Matches on the same GetDisplayValue text as TryFindGroupByName, so for any one input
        /// both methods give the same result.
        /// </summary>
        public static bool TryFindGroupByNameAlternate(string value, out TestGroupUsage result)
        {
            foreach (var group in Enum.GetValues(typeof(TestGroupUsage)))
            {
                if (string.Equals(TestGroupUsageExtensions.GetDisplayValue((TestGroupUsage) group), value))
                {
                    result = (TestGroupUsage) group;
                    return true;
                }
            }

            result = default(TestGroupUsage);
            return false;
        }

        public static bool TryFindGroupByKey(string value, out TestGroupUsage result)
        {
            foreach (var group in Enum.GetValues(typeof(TestGroupUsage)))
            {
                // Here the match is against GetName rather than GetDisplayValue.
                if (string.Equals(TestGroupUsageExtensions.GetName((TestGroupUsage) group), value))
                {
                    result = (TestGroupUsage) group;
                    return true;
                }
            }

            result = default(TestGroupUsage);
            return false;
        }
    }
}
