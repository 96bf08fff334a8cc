using System;

using EVRALIX.Enums;

namespace EVRALIX.Project.Info
{
    /// <summary>
    /// Information panel usage options.
    /// </summary>
    class InfoPanelUsageClass
    {
        /// <summary>
        /// Gets the information panel usage corresponding to the string value.
        /// </summary>
        /// <param name="value">
        /// The string value.
        /// </param>
        /// <returns>
        /// The information panel usage.
        /// </returns>
        public static InfoPanelUsage FromStringValue(string value)
        {
            // Linear search over all members; the first member whose text matches wins if two
            // share a value.
            foreach (InfoPanelUsage item in Enum.GetValues(typeof(InfoPanelUsage)))
            {
                if (InfoPanelUsageExtensions.GetStringValue(item) == value)
                {
                    return item;
                }
            }
            // Unmatched text, including null, falls back to Baseline, so an unknown value cannot
            // be told apart from a real Baseline.
            return InfoPanelUsage.Baseline;
        }
        /// <summary>
        /// Gets the information panel usage corresponding to the display value.
        /// </summary>
        /// <param name="value">
        /// The display value.
        /// </param>
        /// <returns>
        /// The information panel usage.
        /// </returns>

        public static InfoPanelUsage FromDisplayValue(string value)
        {
            // Matching is exact and case-sensitive against the display text.
            foreach (InfoPanelUsage item in Enum.GetValues(typeof(InfoPanelUsage)))
            {
                if (InfoPanelUsageExtensions.GetDisplayValue(item) == value)
                {
                    return item;
                }
            }
            // Same Baseline fallback as FromStringValue.
            return InfoPanelUsage.Baseline;
        }
    }
}
