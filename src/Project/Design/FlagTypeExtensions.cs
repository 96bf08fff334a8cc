using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design
{
    internal static class FlagTypeExtensions
    {
        // methods
        public static string GetStringValue(this FlagType value)
        {
            // Looks up the enum field of the same name and reads its StringValueAttribute; a value
            // with no such attribute gives an empty string.
            StringValueAttribute attribute = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true).SingleOrDefault() as StringValueAttribute;
            return ((attribute == null) ? "" : attribute.StringValue);
        }
        
        public static bool IsNone(this FlagType flagToCheck)
        {
            // True only when every bit of Output is set in the value.
            return ((flagToCheck & FlagType.Output) == FlagType.Output);
        }
        
        public static bool IsFlagTwoSet(this FlagType flagToCheck)
        {
            // True only when every bit of Input is set in the value.
            return ((flagToCheck & FlagType.Input) == FlagType.Input);
        }
    }
}
