/*
 * Turns a name back into a VectorType by scanning every enum value's attribute string; an
 * unmatched name yields the zero value.
 */
using System;

namespace EVRALIX.Project.Design.symbols
{
    internal class VectorTypeClass
    {
        public static VectorType ParseStringValue(string VectorTypeName)
        {
            foreach (VectorType vectorType in Enum.GetValues(typeof(VectorType)))
            {
                if (vectorType.GetStringValue() == VectorTypeName)
                    return vectorType;
            }
            return 0;
        }
    }
}
