/*
 * Lists subset root failure kinds; attributed members carry a stored string and a display label.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Subsets
{
    public enum SubsetRootFailureType : byte {
        [StringValue("root")]
        [DisplayValue("Root")]
        Root = 0,

        [StringValue("config")]
        [DisplayValue("Configuration")]
        Configuration = 1,

        [StringValue("selection_set")]
        [DisplayValue("Selection set")]
        SelectionSet = 2,
        /// <summary>
        /// Implicitly numbered 3 and 4, without attributes.
        /// </summary>
        FailureModes, Initiators
    };
}
