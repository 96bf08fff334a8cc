using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    internal static class ViewScopeExtensions
    {
        /// <summary>
        /// This returns an empty string when the member carries no StringValueAttribute. Only the
        /// first attribute is used.
        /// </summary>
        public static string GetStringValue(this ViewScope e)
        {
            StringValueAttribute[] attribute = (StringValueAttribute[])e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attribute.Length == 0) return "";

            return attribute[0].Value;
        }

        public static string GetDisplayValue(this ViewScope e)
        {
            DisplayValueAttribute[] attribute = (DisplayValueAttribute[])e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (attribute.Length == 0) return "";

            return attribute[0].Value;
        }
    }

    internal class ViewScopeClass
    {
        /// <summary>
        /// Values are tried in enum order, and the first match wins. Text that matches nothing
        /// falls back to ThisStepOnly, so callers cannot tell it apart from a real match.
        /// </summary>
        public static ViewScope FindByStringValue(string s)
        {
            foreach (ViewScope value in typeof(ViewScope).GetEnumValues())
            {
                if (value.GetStringValue() == s) return value;
            }

            return ViewScope.ThisStepOnly;
        }

        /// <summary>
        /// Any text not matching a DisplayValue also yields ThisStepOnly.
        /// </summary>
        public static ViewScope FindByDisplayValue(string s)
        {
            foreach (ViewScope value in typeof(ViewScope).GetEnumValues())
            {
                if (value.GetDisplayValue() == s) return value;
            }

            return ViewScope.ThisStepOnly;
        }
    }
}
