/*
 * Int enum of panel arrangements, values 0 to 11. Each member carries a StringValue equal to its
 * name, a DisplayValue, and a Count attribute giving its number of panels.
 */
using System;
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
    public enum PanelLayoutType
    {
        [StringValue("SinglePanel")]
        [DisplayValue("Single Panel")]
        [Count(1)]
        SinglePanel = 0,

        /// <summary>
        /// From here on, the digit after Layout_ equals the Count value; for example, Layout_3PV
        /// has Count 3. Count never decreases in declaration order.
        /// </summary>
        [StringValue("Layout_2PH")]
        [DisplayValue("2 Panel Horzontal")]
        [Count(2)]
        Layout_2PH = 1,

        [StringValue("Layout_2PV")]
        [DisplayValue("2 Panel Vertical")]
        [Count(2)]
        Layout_2PV = 2,

        [StringValue("Layout_3PH")]
        [DisplayValue("3 Panel Horizontal")]
        [Count(3)]
        Layout_3PH = 3,

        [StringValue("Layout_3PV")]
        [DisplayValue("3 Panel Vertical")]
        [Count(3)]
        Layout_3PV = 4,

        [StringValue("Layout_4PL")]
        [DisplayValue("4 Panels")]
        [Count(4)]
        Layout_4PL = 5,

        [StringValue("Layout_5P2V3V")]
        [DisplayValue("5 Panels 2x3 Vertical")]
        [Count(5)]
        Layout_5P2V3V = 6,

        [StringValue("Layout_5P3V2V")]
        [DisplayValue("5 Panels 3x2 Vertical")]
        [Count(5)]
        Layout_5P3V2V = 7,

        [StringValue("Layout_5P2H3H")]
        [DisplayValue("5 Panels 2x3 Horizontal")]
        [Count(5)]
        Layout_5P2H3H = 8,

        [StringValue("Layout_5P3H2H")]
        [DisplayValue("5 Panels 3x2 Horizontal")]
        [Count(5)]
        Layout_5P3H2H = 9,

        [StringValue("Layout_6PH")]
        [DisplayValue("6 Panels Horizontal")]
        [Count(6)]
        Layout_6PH = 10,

        [StringValue("Layout_6PV")]
        [DisplayValue("6 Panels Vertical")]
        [Count(6)]
        Layout_6PV = 11,
        /// <summary>
        /// One takes value 12 and has no attributes at all, so it is not an alias of SinglePanel
        /// (0).
        /// </summary>
        One
    }
}
