using System;
using EVRALIX.Enums;
using EVRALIX.Text;

namespace EVRALIX.Project.Design.symbols
{
    /// <summary>
    /// Byte values are fixed for storage; the text values are matched against file extensions in
    /// Parse, so they are kept upper case.
    /// </summary>
    public enum ImageType : byte
    {
        [StringValue("None")] None = 0,
        [StringValue("EMF")] Emf = 1,
        [StringValue("EMFPLUS")] EmfPlus = 2,
        [StringValue("EMFPLUSDUAL")] EmfPlusDual = 3,
        /// <summary>
        /// The display text differs from the member name, so Parse matches this text, not the name.
        /// </summary>
        [StringValue("EMFPLUSDONLY")] EmfPlusOnly = 4,
        [StringValue("WMF")] Wmf = 5,
        [StringValue("BMP")] Bmp = 6,
        [StringValue("PNG")] Png = 7,
        [StringValue("GIF")] Gif = 8,
        [StringValue("JPEG")] Jpeg = 9,
        [StringValue("ICO")] Icon = 10,
        [StringValue("RECTANGLE")] Rectangle = 11,
        [StringValue("ROUNDEDRECTANGLE")] RoundedRectangle = 12,
        [StringValue("ELLIPSE")] Ellipse = 13,
        [StringValue("POLYGON")] Polygon = 14,
        [StringValue("POLYLINE")] Polyline = 15,
        [StringValue("TRIANGLE")] Triangle = 16,
        [StringValue("PROCESS")] Process = 17,
        [StringValue("AND")] And = 18,
        [StringValue("OR")] Or = 19,
        [StringValue("INHIBIT")] Inhibit = 20,
        [StringValue("XOR")] Xor = 21,
        [StringValue("UNKNOWN")] Unknown = 22
    }

    static class ImageTypeExtensions
    {
        public static string GetStringValue(this ImageType type)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(ImageType).GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length > 0)
                return attributes[0].Text;
            else
                return string.Empty;
        }
    }

    class ImageTypeClass
    {
        /// <summary>
        /// Takes a file name or path, reduces it through FileOperator.Extension and compares the
        /// result with each text value exactly. Falls back to Unknown rather than None when nothing
        /// matches, so a file with an unlisted extension is still marked as an image.
        /// </summary>
        public static ImageType Parse(string extension)
        {
            string result = FileOperator.Extension(extension);

            foreach(ImageType image in Enum.GetValues(typeof(ImageType)))
                if (image.GetStringValue() == result)
                    return image;

            return ImageType.Unknown;
        }
    }
}
