/*
 * Maps a display string back to its DesignViewMode by comparing it with each enum value's display
 * value.
 */
using System;

namespace EVRALIX.Project.Design
{
    class DesignViewModeClass
    {
        public static DesignViewMode FromDisplayValue(string viewMode)
        {
            foreach (DesignViewMode designViewMode in Enum.GetValues(typeof(DesignViewMode)))
            {
                if (designViewMode.GetDisplayValue() == viewMode)
                {
                    return designViewMode;
                }
            }
            // When nothing matches, the enum's zero value is returned instead of an error.
            return 0;
        }
    }
}
