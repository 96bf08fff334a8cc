/*
 * Converts text to an IconSize by matching it against each member's GetStringValue result; Parse
 * falls back to Size32X32, while TryParse also reports whether a match was found.
 */
using System;

namespace EVRALIX.Workbench.PopupMessages
{
    internal class IconSizeClass
    {
        public static IconSize Parse(string isText)
        {
            foreach (IconSize item in Enum.GetValues(typeof(IconSize)))
            {
                // String == compares case-sensitively, so text differing only in case falls
                // through to the default.
                if (item.GetStringValue() == isText)
                    return item;
            }
            return IconSize.Size32X32;
        }

        public static bool TryParse(string isText, out IconSize value)
        {
            foreach (IconSize item in Enum.GetValues(typeof(IconSize)))
            {
                if (item.GetStringValue() == isText)
                {
                    value = item;
                    return true;
                }
            }
            // On a miss, the out value still receives Size32X32 alongside false.
            value = IconSize.Size32X32;
            return false;
        }
    }
}
