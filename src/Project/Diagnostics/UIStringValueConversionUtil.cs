using EVRALIX.Project.Types;

namespace EVRALIX.Project.Diagnostics
{
    internal static class UIStringValueConversionUtil
    {
        public static string StringValueOf(Attr attr) => attr.ToString();
    }
}
