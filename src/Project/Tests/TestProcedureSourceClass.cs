/*
 * Finds the TestProcedureSource member whose GetStringValue text equals the given string exactly.
 * When no member matches, it returns false with default(TestProcedureSource).
 */
using EVRALIX.Enums;
using System;
using System.Windows.Forms;

namespace EVRALIX.Project.Tests
{
    internal static class TestProcedureSourceClass
    {
        public static bool TryFindProcedureSourceByName(string value, out TestProcedureSource val)
        {
            foreach (var enumValue in Enum.GetValues(typeof(TestProcedureSource)))
            {
                // Members without a StringValueAttribute yield an empty string, so an empty input
                // matches the first of them.
                if (string.Equals(((TestProcedureSource) enumValue).GetStringValue(), value))
                {
                    val = (TestProcedureSource) enumValue;
                    return true;
                }
            }
            val = default(TestProcedureSource);
            return false;
        }
    }
}
