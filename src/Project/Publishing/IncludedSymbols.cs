/*
 * Three publishing symbol choices, each tagged with the text its StringValue attribute maps it to.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Publishing
{
    public enum IncludedSymbols : byte
    {
        [StringValue("All")]
        All = 0,
        [StringValue("eXpressSymbols")]
        eXpressSymbols = 1,
        [StringValue("None")]
        None = 2
    }
}
