/*
 * Int comparison operators for test expressions. Each has a StringValue code matching its member
 * name and a DisplayValue phrase, and the values run 1 to 14 after NotSpecified at zero.
 */
using EVRALIX.Enums;

namespace EVRALIX.Projects.Tests
{
    public enum ExpressionOperator : int
    {
        /// <summary>
        /// NotSpecified is zero, so an unset ExpressionOperator is NotSpecified.
        /// </summary>
        [StringValue("NotSpecified"), DisplayValue("Not Specified")]
        NotSpecified = 0,
        [StringValue("EQ"), DisplayValue("equal")]
        EQ = 1,
        [StringValue("LT"), DisplayValue("less than")]
        LT = 2,
        [StringValue("GT"), DisplayValue("greater than")]
        GT = 3,
        [StringValue("LE"), DisplayValue("less than or equal to")]
        LE = 4,
        [StringValue("GE"), DisplayValue("greater than or equal to")]
        GE = 5,
        [StringValue("NE"), DisplayValue("not equal")]
        NE = 6,
        /// <summary>
        /// Its caption states that the compared value is ignored for EXISTS.
        /// </summary>
        [StringValue("EXISTS"), DisplayValue("field value exists (value is ignored)")]
        EXISTS = 7,
        [StringValue("EVALUATE"), DisplayValue("Seperately evaluate the values of an array")]
        EVALUATE = 8,
        [StringValue("RANGE"), DisplayValue("Values are within specified range.")]
        RANGE = 9,
        /// <summary>
        /// The captions separate the two nominal operators: NOM_TOL reads specified tolerance, and
        /// NOM_PER reads specified percent tolerance.
        /// </summary>
        [StringValue("NOM_TOL"), DisplayValue("Values are within specified tolerance.")]
        NOM_TOL = 10,
        [StringValue("NOM_PER"), DisplayValue("Values are with specified percent tolerance.")]
        NOM_PER = 11,
        [StringValue("BIN_COMP"), DisplayValue("Binary compare")]
        BIN_COMP = 12,
        [StringValue("STRING_COMP"), DisplayValue("String compare")]
        STRING_COMP = 13,
        [StringValue("PASS_FAIL"), DisplayValue("Seperately evaluate the values of an array")]
        PASS_FAIL = 14
    }
}
