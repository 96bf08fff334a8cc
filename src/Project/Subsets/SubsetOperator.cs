using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Subsets
{
    /// <summary>
    /// How a subset is combined with the running set: add, subtract or intersect.
    /// </summary>
    public enum SubsetOperator {
        /// <summary>
        /// Equals (single comparison).
        /// </summary>
        [EVRALIX.Enums.StringValue("=")]
        [EVRALIX.Enums.DisplayValue("=")]
        EQ = 0,

        /// <summary>
        /// Not equal (single comparison).
        /// </summary>
        [EVRALIX.Enums.StringValue("!=")]
        [EVRALIX.Enums.DisplayValue("≠")]
        NE = 1,

        /// <summary>
        /// Less than (single comparison).
        /// </summary>
        [EVRALIX.Enums.StringValue("<")]
        [EVRALIX.Enums.DisplayValue("<")]
        LT = 2,

        /// <summary>
        /// Less than or equal to (single comparison).
        /// </summary>
        [EVRALIX.Enums.StringValue("<=")]
        [EVRALIX.Enums.DisplayValue("≤")]
        LTEQ = 3,

        /// <summary>
        /// Greater than (single comparison).
        /// </summary>
        [EVRALIX.Enums.StringValue(">")]
        [EVRALIX.Enums.DisplayValue(">")]
        GT = 4,

        /// <summary>
        /// Greater than or equal to (single comparison).
        /// </summary>
        [EVRALIX.Enums.StringValue(">=")]
        [EVRALIX.Enums.DisplayValue("≥")]
        GTEQ = 5,

        /// <summary>
        /// Rage start/stop (compound comparison).<para/>
        /// 
        /// <list type="bullet">
        /// 
        /// <item>E.g. A &lt; x &lt; B.</item>
        /// 
        /// <item>Convention: _A_ &lt; _B_. The nominal operators corresponding to this range are "&lt;", "&lt;=".</item>
        /// 
        /// </list>
        /// </summary>
        [EVRALIX.Enums.StringValue("->")]
        [EVRALIX.Enums.DisplayValue("→")]
        RANGE_START_STOP = 6,

        /// <summary>
        /// Range stop/start (compound comparison).<para/>
        /// 
        /// <list type="bullet">
        /// 
        /// <item>E.g. A &gt; x &gt; B.</item>
        /// 
        /// <item>Convention: _A_ &lt; _B_. The nominal operators corresponding to this range are "&gt;", "&gt;=".</item>
        /// 
        /// </list>
        /// </summary>
        [EVRALIX.Enums.StringValue("<-")]
        [EVRALIX.Enums.DisplayValue("←")]
        RANGE_STOP_START = 7,
        Add, Subtract, Intersection
    };
}
