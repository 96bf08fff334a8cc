using System;

namespace EVRALIX.DataConverters.UI
{
    /// <summary>Names shared by the converter files.</summary>
    public static class UIDataConverterXmlConstants
    {
        /// <summary>Extension of a saved converter file, without the dot.</summary>
        public const string ConverterFileExtension = "cnvt";

        /// <summary>Root element name of a converter class: its type name in capitals.</summary>
        public static string XmlTypeFromStringAttribute(Type type) => type.Name.ToUpperInvariant();
    }
}
