/*
 * Defines banner and image layout enums whose members carry a StringValue text, and for some a
 * DisplayValue or Description, as their string forms. Several members are aliases sharing another
 * member's value and repeating its attributes, so either name stores the same number and maps to
 * the same text.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Banners
{
    /// <summary>
    /// Byte-backed, so stored values range from 0 to 255.
    /// </summary>
    public enum BannerPosition : byte
    {
        [StringValue("Top")]
        Top = 0,
        [StringValue("Bottom")]
        Bottom = 1,
        [StringValue("None")] None = 2,
        [StringValue("Document")] Document = 3,
    }

    public enum DiagnosticBannerDisplay : int
    {
        [StringValue("AlwaysDisplay")]
        [DisplayValue("Always display banner in diagnostics.")]
        AlwaysDisplay = 0,
        [StringValue("DisplayExceptWhenOverriden")]
        [DisplayValue("Display banner in diagnostic when not overriden.")]
        DisplayExceptWhenOverriden = 1,
        [StringValue("NeverDisplay")]
        [DisplayValue("Never display banner in diagnostics.")]
        NeverDisplay = 2,
        /// <summary>
        /// Default equals AlwaysDisplay (0). Enum.ToString on 0 may return either name, so compare
        /// values rather than names.
        /// </summary>
        [StringValue("AlwaysDisplay")][DisplayValue("Always display banner in diagnostics.")] Default = AlwaysDisplay,
    }

    public enum ImageAlignment : byte
    {
        [StringValue("ImageBeforeText")]
        [Description("Image Before Text")]
        ImageBeforeText = 0,
        [StringValue("TextBeforeImage")]
        [Description("Text Before Image")]
        TextBeforeImage = 1,
        /// <summary>
        /// Left is 0 and Right is 1, the same as ImageBeforeText and TextBeforeImage, so old and
        /// new names parse to the same stored value.
        /// </summary>
        [StringValue("ImageBeforeText")][Description("Image Before Text")] Left = ImageBeforeText,
        [StringValue("TextBeforeImage")][Description("Text Before Image")] Right = TextBeforeImage,
    }

    public enum ImageScaling : byte
    {
        [StringValue("None")]
        [Description("None")]
        None = 0,
        [StringValue("ScaleToFit")]
        [Description("Scale To Fit")]
        ScaleToFit = 1,
        [StringValue("ZoomToFit")]
        [Description("Zoom To Fit")]
        ZoomToFit = 2,
        /// <summary>
        /// Fit is an alias of ScaleToFit (1) with identical attributes.
        /// </summary>
        [StringValue("ScaleToFit")][Description("Scale To Fit")] Fit = ScaleToFit,
    }
}
