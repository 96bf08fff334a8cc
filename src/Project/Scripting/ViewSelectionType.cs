/*
 * Enum of ways to select a view, where attributes give each tagged member its stored text and the
 * text shown to users.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    public enum ViewSelectionType
    {
        [StringValue("SelectedOnly")]
        [DisplayValue("Selected View Only")]
        SelectedOnly = 0,

        [StringValue("NextAvailable")]
        [DisplayValue("Next Available View Within Category")]
        NextAvailable = 1,

        [StringValue("HighProbability")]
        [DisplayValue("View Within Category with Highest Probability")]
        HighProbability = 2,

        [StringValue("NextHighProbability")]
        [DisplayValue("Next Available View Within Category with Highest Probability")]
        NextHighProbability = 3,
        /// <summary>
        /// SelectOne has no attributes, so attribute lookups on it find nothing, and its value is
        /// 4, one past NextHighProbability.
        /// </summary>
        SelectOne
    }
}
