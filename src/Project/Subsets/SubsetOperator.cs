namespace EVRALIX.Project.Subsets {

    /// <summary>
    /// Subset operators.
    /// </summary>
    internal enum SubsetOperator {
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

    /// <summary>
    /// Reference converter.
    /// </summary>
    internal static class SubsetOperatorClass {
        /// <summary>
        /// Convert a value to an equivalent value by comparing the value to a string.
        /// </summary>
        /// <param name="a">the string to compare against</param>
        /// <param name="d">output the equivalent value</param>
        /// <returns><tt>true</tt> if the operation succeeded; <tt>false</tt> if the string could not be converted</returns>
        public static bool TryParseOperator(string a, out SubsetOperator d) {
            // A string that matches no code leaves d at EQ and returns false, so callers must
            // check the result rather than the value.
            bool flag = false;

            d = SubsetOperator.EQ;

            // Values are scanned in declaration order and the first exact, case-sensitive match
            // wins; "<-" and "->" need their own codes because they share characters with "<" and
            // ">".
            foreach (SubsetOperator x in ((SubsetOperator[])System.Enum.GetValues(typeof(SubsetOperator)))) {
                // The stored code, not the display symbol, is compared, so "≠" or "≤" typed by a
                // user will not parse.
                if(string.Equals(SubsetOperatorExtensions.GetStringValue(x), a) == true) {
                    d = x;

                    flag = true;

                    break;
                }
            }

            if(flag == true) {
                return true;
            }

            // Resets d because the loop may only have assigned it on a match; keeps the failure
            // value fixed at EQ.
            d = SubsetOperator.EQ;

            return false;
        }
    }
}
