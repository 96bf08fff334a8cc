/*
 * Defines an attribute that attaches one integer index to an enum or a field.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Enums
{
    /// <summary>
    /// Each target can carry at most one index.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = false)]
    class IndexAttribute : Attribute
    {
        public int Index { get; protected set; }
        public IndexAttribute(int index)
        {
            Index = index;
        }
    }

}
