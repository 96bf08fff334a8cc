using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Subsets
{
    /// <summary>
    /// How a subset is combined with the running set: add, subtract or intersect.
    /// </summary>
    public enum SubsetOperator
    {
        [StringValue("Add")]
        [DisplayValue("Add")]
        Add = 0,

        [StringValue("Subtract")]
        [DisplayValue("Subtract")]
        Subtract = 1,

        [StringValue("Intersection")]
        [DisplayValue("Intersection")]
        Intersection = 2
    }
}
