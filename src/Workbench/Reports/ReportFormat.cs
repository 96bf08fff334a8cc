namespace EVRALIX.Workbench.Reports
{
    using EVRALIX.Enums;

    /// <summary>
    /// Backed by a byte, so values must stay within 0-255; the StringValue text may be stored, so
    /// avoid renaming it.
    /// </summary>
    public enum ReportFormat : byte
    {
        /// <summary>The PDF Report format.</summary>
        [StringValue("PDF"), Description("PDF")]
        PDF = 0,

        /// <summary>The MS Word Report format.</summary>
        [StringValue("MSWord"), Description("MS Word")]
        MSWord = 1,

        /// <summary>The Rich Text Format format.  This documents is used for legacy format support.</summary>
        [StringValue("RTF"), Description("Rich Text Format")]
        RTF = 2,

        /// <summary>The Hypertext Markup Language format - suitable for placing on the Web.</summary>
        [StringValue("Html"), Description("Html")]
        Html = 3,
        [StringValue("MSWord"), Description("MS Word")] DOCX = MSWord,
        [StringValue("RTF"), Description("Rich Text Format")] TXT = RTF,
        [StringValue("Html"), Description("Html")] None = Html,
    }
}

namespace EVRALIX.Workbench.Reports
{
    using EVRALIX.Enums;

    internal static class ReportFormatExtensions
    {
        /// <summary>
        /// The text stored in session report options, read back by ReportFormatClass.Parse.
        /// </summary>
        public static string GetText(this ReportFormat format) => format.GetAttributeText<StringValueAttribute>();
    }

    internal static class ReportFormatClass
    {
        /// <summary>
        /// Unknown text gives PDF.
        /// </summary>
        public static ReportFormat Parse(string text)
        {
            EnumAttributeExtensions.TryParseStringValue(text, out ReportFormat format);
            return format;
        }
    }
}
