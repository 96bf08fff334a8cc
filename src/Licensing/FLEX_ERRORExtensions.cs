using System.Reflection;

namespace EVRALIX.Licensing
{
    static class FLEX_ERRORExtensions
    {
        /// <summary>
        /// This returns the StringValue of the first DisplayValueAttribute on the enum member, or
        /// an empty string when the member has none.
        /// </summary>
        public static string GetDescription(this FLEX_ERROR value)
        {
            // GetField looks the member up by its ToString name. For a value that is not a named
            // member, such as a combined or out-of-range number, GetField returns null and the
            // next call throws NullReferenceException.
            var attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString())
                           .GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            if (attributes.Length > 0)
                return attributes[0].StringValue;
            return "";
        }
    }
}
