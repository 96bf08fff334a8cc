/*
 * Whether a color label status is shown: Never (0, the default) or Always (1).
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Types
{
    public  enum ColorLabelStatusVisibility
    {
       [DisplayValue("Never")]
        Never,
       [DisplayValue("Always")]
	    Always
    }
}
