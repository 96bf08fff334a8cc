using System;
using System.Globalization;

namespace EVRALIX.Xml
{
    /// <summary>Value readers DiagMLVersion's XML import uses. A value may come as an attribute of the current element or as its text.</summary>
    internal static class StringML
    {
        public static string XmlToString(MlReader reader, string name) => reader.GetAttribute(name) ?? reader.ReadString(name);
    }

    internal static class DateTimeML
    {
        public static DateTime XmlToDateTime(MlReader reader, string name) =>
            DateTime.Parse(StringML.XmlToString(reader, name), CultureInfo.InvariantCulture);
    }

    internal static class FloatML
    {
        public static float XmlToFloat(MlReader reader, string name) =>
            float.Parse(StringML.XmlToString(reader, name), CultureInfo.InvariantCulture);
    }

    internal static class GenericML
    {
        /// <summary>Consumes the rest of the element.</summary>
        public static void XmlToGeneric(MlReader reader, string name) => reader.SkipUnknownElement(name);
    }

    internal static class DSIMLStrings
    {
        /// <summary>Format of a date written to XML (sortable, culture independent).</summary>
        public const string O_Int_TimeDate = "{0:s}";
    }
}
