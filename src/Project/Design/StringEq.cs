namespace EVRALIX.Project.Design
{
    internal static class StringEq
    {
        public static bool Eq(this string a, string b) => string.Equals(a, b, System.StringComparison.Ordinal);

        public static bool EqualsUsingBinaryComparison(this string a, string b) => Eq(a, b);
    }
}
