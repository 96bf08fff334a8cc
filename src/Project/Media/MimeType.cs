/*
 * Byte enum of media formats, Unspecified (0) through XLS (15). Each primary member carries a
 * StringValue, lower-case except for Unspecified's, and a DisplayValue. The closing members are
 * aliases that share a primary member's value and repeat its texts.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Media
{
    public enum MimeType : byte
    {
        [StringValue("Unspecified")]
        [DisplayValue("Unspecified")]
        Unspecified = 0,
        [StringValue("bmp")]
        [DisplayValue("BMP Image")]
        bmp = 1,
        [StringValue("exif")]
        [DisplayValue("Exif Image")]
        exif = 2,
        [StringValue("gif")]
        [DisplayValue("GIF Image")]
        gif = 3,
        [StringValue("jpg")]
        [DisplayValue("JPG Image")]
        jpg = 4,
        [StringValue("pdf")]
        [DisplayValue("PDF Document")]
        pdf = 5,
        [StringValue("png")]
        [DisplayValue("PNG Image")]
        png = 6,
        [StringValue("rtf")]
        [DisplayValue("RTF Document")]
        rtf = 7,
        [StringValue("tiff")]
        [DisplayValue("TIFF Image")]
        tiff = 8,
        [StringValue("doc")]
        [DisplayValue("MS Word Document")]
        doc = 9,
        [StringValue("emf")]
        [DisplayValue("EMF Image")]
        emf = 10,
        [StringValue("wmf")]
        [DisplayValue("WMF Image")]
        wmf = 11,
        [StringValue("html")]
        [DisplayValue("HTML Document")]
        html = 12,
        /// <summary>
        /// AUDIO, TXT and XLS are upper-case member names with lower-case StringValues. Enum.Parse
        /// is case-sensitive by default, so parsing "xls" as a name fails, while "XLS" gives 15.
        /// </summary>
        [StringValue("audio")]
        [DisplayValue("Audio")]
        AUDIO = 13,
        [StringValue("txt")]
        [DisplayValue("Text Document")]
        TXT = 14,
        [StringValue("xls")]
        [DisplayValue("Excel Workbook")]
        XLS = 15,
        /// <summary>
        /// Three extra spellings for Unspecified (0). Repeating the same attribute texts keeps
        /// lookups consistent whichever name a value resolves to.
        /// </summary>
        [StringValue("Unspecified")][DisplayValue("Unspecified")] Unknown = Unspecified,
        [StringValue("Unspecified")][DisplayValue("Unspecified")] UNKNOWN = Unspecified,
        [StringValue("Unspecified")][DisplayValue("Unspecified")] other = Unspecified,
        [StringValue("bmp")][DisplayValue("BMP Image")] BMP = bmp,
        [StringValue("gif")][DisplayValue("GIF Image")] GIF = gif,
        [StringValue("png")][DisplayValue("PNG Image")] PNG = png,
        [StringValue("tiff")][DisplayValue("TIFF Image")] TIFF = tiff,
        [StringValue("pdf")][DisplayValue("PDF Document")] PDF = pdf,
        [StringValue("rtf")][DisplayValue("RTF Document")] RTF = rtf,
        [StringValue("html")][DisplayValue("HTML Document")] HTML = html,
        /// <summary>
        /// JPEG aliases jpg (4) and keeps the StringValue "jpg"; exif, emf and wmf have no
        /// upper-case alias.
        /// </summary>
        [StringValue("jpg")][DisplayValue("JPG Image")] JPEG = jpg,
        [StringValue("doc")][DisplayValue("MS Word Document")] DOC = doc,
    }
}
