/*
 * Turns a file path into an ImageType by taking its extension and comparing it with each value's
 * StringValue text, yielding Unknown when none matches.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.symbols
{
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

namespace EVRALIX.Project.Design.symbols
{
    static class FileOperator
    {
        /// <summary>
        /// Strips the leading dot and lowercases, so "Logo.PNG" becomes "png"; a null path is
        /// treated as empty and gives an empty string.
        /// </summary>
        public static string Extension(string path) => System.IO.Path.GetExtension(path ?? "").TrimStart('.').ToLowerInvariant();
    }
}
