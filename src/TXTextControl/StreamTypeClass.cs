using System.Linq;
using System.Text;

namespace TXTextControl
{
    /// <summary>
    /// Provides Methods to easier obtain the streamtype from a file extension or the
    /// extension from a streamtype.
    /// </summary>
    internal static class StreamTypeClass
    {
        /// <summary>
        /// Gets the streamtype based on a file extension (eg: .RTF -> StreamType.RichTextFormat)
        /// </summary>
        /// <param name="filename">the file extension</param>
        /// <returns>the streamtype</returns>
        public static StreamType ParseStreamType(string filename)
        {
            // A null extension maps to StreamType.All, the same result as an unknown extension.
            if (filename == null)
                return StreamType.All;

            // The comparison is case-sensitive, so only upper-case extensions such as ".RTF"
            // match; ".rtf" falls through to StreamType.All.
            switch (filename)
            {
                case ".RTF":
                    return StreamType.RichTextFormat;
                case ".TXT":
                    return StreamType.PlainText;
                case ".DOC":
                    return StreamType.MSWord;
                case ".DOCX":
                    return StreamType.WordprocessingML;
            }

            // These extensions come from the string resolver and are compared as exact strings
            // after the fixed cases.
            if (filename == StringResolver.GetString(8929))
                return StreamType.InternalFormat;
            if (filename == StringResolver.GetString(9582))
                return StreamType.AdobePDF;
            // Two different extensions both map to HTMLFormat.
            if (filename == StringResolver.GetString(20646) || filename == StringResolver.GetString(13721))
                return StreamType.HTMLFormat;

            return StreamType.All;
        }

        /// <summary>
        /// Gets the extension from a given Streamtype
        /// </summary>
        /// <param name="sType">The Streamtype</param>
        /// <returns>The Extension of the file</returns>
        public static string GetStreamTypeName(this StreamType sType)
        {

            // Formats with no case here return ".TX?".
            switch (sType)
            {
                case StreamType.PlainText:
                    return ".TXT";
                case StreamType.PlainAnsiText:
                    return StringResolver.GetString(8034);
                case StreamType.HTMLFormat:
                    return StringResolver.GetString(7994);
                case StreamType.RichTextFormat:
                    return ".RTF";
                case StreamType.XMLFormat:
                    return StringResolver.GetString(5337);
                case StreamType.InternalFormat:
                    return StringResolver.GetString(7131);
                case StreamType.MSWord:
                    return ".DOC";
                case StreamType.CascadingStyleSheet:
                    return StringResolver.GetString(8159);
                case StreamType.InternalUnicodeFormat:
                    return StringResolver.GetString(60432);
                case StreamType.AdobePDF:
                    return StringResolver.GetString(14009);
                case StreamType.WordprocessingML:
                    return ".DOCX";
                case StreamType.SpreadsheetML:
                    return ".XLSX";
                case StreamType.All:
                    return StringResolver.GetString(8142);
                default:
                    return ".TX?";
            }
        }

        /// <summary>
        /// Determines whether the document type is a compressed format
        /// </summary>
        /// <param name="sType">Document type</param>
        /// <returns>True, if Document type is compressed</returns>
        public static bool IsCompressedType(this StreamType sType)
        {
            // Any type that shares a bit with WordprocessingML counts as compressed, as does the
            // template type.
            return sType == StreamType.WordprocessingMLTemplate 
                || ((sType & StreamType.WordprocessingML) > 0);
        }
    }
}
