    using System;
    using EVRALIX.Enums;

    namespace EVRALIX.Project.Banners
    {
        /// <summary>
        /// Extension methods for diagnostic banner display
        /// </summary>
        internal static class DiagnosticBannerDisplayClass
        {
            /// <summary>
            /// String value for Diagnostic Banner Displays.
            /// </summary>
            /// <param name="display">The <see cref="DiagnosticBannerDisplay">DiagnosticBannerDisplay</see> we're returning the
            /// string value for.</param>
            /// <returns>The string value for the selected <see cref="DiagnosticBannerDisplay">DiagnosticBannerDisplay</see>.</returns>
            public static string GetStringValue(this DiagnosticBannerDisplay display)
            {
                // The value must be a named member. For an undefined number, ToString gives
                // digits, GetField finds no field and the call throws, so cast integers only after
                // checking Enum.IsDefined.
                StringValueAttribute[] attribs = 
                (StringValueAttribute[])display.GetType().GetField(display.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
                // A member without a StringValue attribute yields an empty string rather than
                // null. Callers and TryParse can compare the result without a null check.
                return attribs.Length > 0 ? attribs[0].StringValue : "";
            }

            /// <summary>
            /// Display value for Diagnostic Banner Displays.
            /// </summary>
            /// <param name="display">The <see cref="DiagnosticBannerDisplay">DiagnosticBannerDisplay</see> we're returning the
            /// display value for.</param>
            /// <returns>The display value for the selected <see cref="DiagnosticBannerDisplay">DiagnosticBannerDisplay</see>.</returns>
            public static string GetDisplayValue(this DiagnosticBannerDisplay display)
            {
                // Same lookup as GetStringValue, but reading DisplayValueAttribute. An undefined
                // value throws here too.
                DisplayValueAttribute[] attribs =
                (DisplayValueAttribute[])display.GetType().GetField(display.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);
                // A member without a display attribute shows as an empty string.
                return attribs.Length > 0 ? attribs[0].DisplayValue : "";
            }

            /// <summary>
            /// Attempts to parse the <see cref="StringValueAttribute">StringValueAttribute</see> of
            /// <see cref="DiagnosticBannerDisplay">DiagnosticBannerDisplay</see> for a matching
            /// pair and if a match is found returns true and provides the
            /// <see cref="DiagnosticBannerDisplay">DiagnosticBannerDisplay</see>
            /// for the matching string; otherwise returns false and the default value.
            /// </summary>
            /// <param name="value">The string value to match</param>
            /// <param name="display">DiagnosticBannerDisplay output</param>
            /// <returns>true if the <see cref="DiagnosticBannerDisplay">DiagnosticBannerDisplay</see>
            /// for supplied string is successful; false and the default value if not.</returns>
            public static bool TryParse(string value, out DiagnosticBannerDisplay display)
            {
                // GetValues returns members in ascending numeric order, so Default is tested
                // before Full. If two members share a stored string, the lower value wins.
                foreach (var item in Enum.GetValues(typeof(DiagnosticBannerDisplay)))
                {
                    // The comparison is exact and case-sensitive, with no trimming. A null input
                    // never throws here; it matches nothing unless a stored string is itself null.
                    if (((DiagnosticBannerDisplay)item).GetStringValue() == value)
                    {
                        display = (DiagnosticBannerDisplay)item;
                        return true;
                    }
                }

                // The out parameter must be assigned on every path. Falling back to Default means
                // callers that ignore the return value still get the minimal banner.
                display = DiagnosticBannerDisplay.Default;
                return false;
            }
            
        }
    }
