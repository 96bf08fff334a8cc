/*
 * Byte enum naming how an info item is displayed, values 0 to 6, where every member carries both a
 * StringValue text and a DisplayValue text for people to read.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Info
{
    public enum InfoDisplayType : byte
    {
        [StringValue("DoNotDisplay")]
        [DisplayValue("Do Not Display")]
        DoNotDisplay = 0,
        [StringValue("PropertyGrid")]
        [DisplayValue("Property Grid")]
        PropertyGrid = 1,
        [StringValue("Table")]
        [DisplayValue("Table")]
        Table = 2,
        /// <summary>
        /// Name, StringValue and DisplayValue all differ here: the member is GroupLayout, its
        /// StringValue is "GroupBox" and its DisplayValue is "Grouped Table".
        /// </summary>
        [StringValue("GroupBox")]
        [DisplayValue("Grouped Table")]
        GroupLayout = 3,
        [StringValue("RepairTable")]
        [DisplayValue("Repair Item Table")]
        RepairTable = 4,
        [StringValue("DoNotDisplay")][DisplayValue("Do Not Display")] None = DoNotDisplay,
        [StringValue("Program")][DisplayValue("Program")] Program = 5,
        [StringValue("Text")][DisplayValue("Text")] Text = 6,
    }
}
