/*
 * Int date-range choices numbered consecutively 0 to 12, each with only a DisplayValue caption and
 * no StringValue key.
 */
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
    public enum DateRange : int
    {
        /// <summary>
        /// AllDates is zero, so default(DateRange) is AllDates.
        /// </summary>
        [DisplayValue("All Dates")]
        AllDates  = 0,
        [DisplayValue("Today")]
        Today = 1,
        [DisplayValue("Yesterday")]
        Yesterday = 2,
        [DisplayValue("This Week")]
        ThisWeek = 3,
        [DisplayValue("Last Week")]
        LastWeek = 4,
        [DisplayValue("Last 7 Days")]
        Last7Days = 5,
        [DisplayValue("This Month")]
        ThisMonth = 6,
        [DisplayValue("Last Month")]
        LastMonth = 7,
        [DisplayValue("Last 30 Days")]
        Last30Days = 8,
        [DisplayValue("Last 90 Days")]
        Last90Days = 9,
        [DisplayValue("This Year")]
        ThisYear = 10,
        [DisplayValue("Last Year")]
        LastYear = 11,
        [DisplayValue("Last 365 Days")]
        Last365Days = 12
    }
}
