namespace EVRALIX.Workbench.RegistryKeys
{
    internal static class RegistryStringExtensions
    {
        /// <summary>
        /// A registry name as text; null reads as empty.
        /// </summary>
        public static string ParseToString(this string value) => value ?? string.Empty;
    }
}
