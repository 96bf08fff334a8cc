/*
 * Byte-backed ways of compiling a selection set, each tagged with stored and display text except
 * SelectChecked, which implicitly gets value 2 and no attributes.
 */
using System;
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Subsets
{
    public enum SelectionSetCompileType : byte
    {
        [StringValue("ExplicitSelection")]
        [DisplayValue("Explicit Selection")]
        ExplicitSelection = 0,

        [StringValue("AttributeBased")]
        [DisplayValue("Attribute Based")]
        AttributeBased = 1,
        SelectChecked
    }
}
