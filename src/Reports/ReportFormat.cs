/*
 * Lists the report output formats, stored as a byte. Each member carries a lookup string and a
 * display description, which are read through reflection.
 */
using EVRALIX.Projects;
using TXTextControl;
using System.Windows.Forms;
using TX = TXTextControl;
using EVRALIX.Enums;

namespace EVRALIX.Reports
{
    enum ReportFormat : byte
    {
        [StringValue("PDF")]
        [Description("PDF")]
        PDF = 0,
        [StringValue("MSWord")]
        [Description("MS Word")]
        MSWord = 1,
        [StringValue("RTF")]
        [Description("Rich Text Format")]
        RTF = 2,
        [StringValue("Html")]
        [Description("Html")]
        Html = 3
    }
}
