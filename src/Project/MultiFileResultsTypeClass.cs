/*
 * Maps text back to MultiFileResultsType values by scanning every enum member and comparing either
 * its string-value attribute or its description attribute.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project
{
    internal class MultiFileResultsTypeClass
    {
        public static MultiFileResultsType FromStringValue(string value)
        {

            foreach (MultiFileResultsType item in Enum.GetValues(typeof(MultiFileResultsType)))
            {
                if (item.GetStringValue() == value)
                {
                    return item;
                }
            }
            // No match, null input included, yields default(MultiFileResultsType), the zero value.
            return default(MultiFileResultsType);
        }

        public static MultiFileResultsType FromDescription(string value)
        {

            foreach (MultiFileResultsType item in Enum.GetValues(typeof(MultiFileResultsType)))
            {
                if (item.GetDescription() == value)
                {
                    return item;
                }
            }
            return default(MultiFileResultsType);
        }
    }
}
