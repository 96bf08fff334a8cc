using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    internal static class ViewSelectionTypeExtensions
    {
        /// <summary>
        /// This returns an empty string when the member carries no StringValueAttribute. Only the
        /// first attribute is read.
        /// </summary>
        public static string GetStringValue(this ViewSelectionType e)
        {
            StringValueAttribute[] attribute = (StringValueAttribute[])e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attribute.Length == 0) return "";

            return attribute[0].Value;
        }

        public static string GetDisplayValue(this ViewSelectionType e)
        {
            DisplayValueAttribute[] attribute = (DisplayValueAttribute[])e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (attribute.Length == 0) return "";

            return attribute[0].Value;
        }
    }

    internal class ViewSelectionTypeClass
    {
        /// <summary>
        /// Values are tried in enum order, and the first match is returned. Text that matches
        /// nothing falls back to SelectedOnly, which is indistinguishable from a real SelectedOnly match.
        /// </summary>
        public static ViewSelectionType FindByStringValue(string s)
        {
            foreach (ViewSelectionType value in typeof(ViewSelectionType).GetEnumValues())
            {
                if (value.GetStringValue() == s) return value;
            }

            return ViewSelectionType.SelectedOnly;
        }

        /// <summary>
        /// Any text not matching a DisplayValue also yields SelectedOnly.
        /// </summary>
        public static ViewSelectionType FindByDisplayValue(string s)
        {
            foreach (ViewSelectionType value in typeof(ViewSelectionType).GetEnumValues())
            {
                if (value.GetDisplayValue() == s) return value;
            }

            return ViewSelectionType.SelectedOnly;
        }
    }
}
