namespace EVRALIX.Project.TRD
{
    using System;
    using System.Globalization;
    using System.Xml;
    using EVRALIX.Xml;

    internal static class XmlWrite
    {
        public static void ElementContent(XmlWriter writer, string name, object value) =>
            writer.WriteElementString(name, value is DateTime d ? d.ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
    }

    internal static class XmlRead
    {
        public static string ElementContentAsString(MlReader reader, string name) => reader.ReadStringData(name);
        /// <summary>Reads a date written as yyyyMMdd (TRDDetails.WriteXml) or in a standard form.</summary>
        public static DateTime ElementContentAsDateTime(MlReader reader, string name)
        {
            string text = reader.ReadStringData(name).Trim();
            DateTime date;
            if (DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return date;
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
    }
}
