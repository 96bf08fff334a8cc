namespace EVRALIX.Project.Subsets {

    /// <summary>
    /// Subset operators.
    /// </summary>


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
            bool found = false;

            d = SubsetOperator.EQ;

            // Values are scanned in declaration order and the first exact, case-sensitive match
            // wins; "<-" and "->" need their own codes because they share characters with "<" and
            // ">".
            foreach (SubsetOperator x in ((SubsetOperator[])System.Enum.GetValues(typeof(SubsetOperator)))) {
                // The stored code, not the display symbol, is compared, so "≠" or "≤" typed by a
                // user will not parse.
                if(string.Equals(SubsetOperatorExtensions.GetStringValue(x), a) == true) {
                    d = x;

                    found = true;

                    break;
                }
            }

            if(found == true) {
                return true;
            }

            // Resets d because the loop may only have assigned it on a match; keeps the failure
            // value fixed at EQ.
            d = SubsetOperator.EQ;

            return false;
        }
    }
}
