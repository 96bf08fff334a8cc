/*
 * Byte-backed kinds of selection set item, with values 0 to 2; only FailureMode has display text
 * that differs from its stored text.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Subsets
{
    public enum SelectionSetItemType : byte
    {
        [StringValue("Item")]
        [DisplayValue("Item")]
        Item = 0,

        [StringValue("Function")]
        [DisplayValue("Function")]
        Function = 1,

        [StringValue("FailureMode")]
        [DisplayValue("Failure Mode")]
        FailureMode = 2
    }
}
