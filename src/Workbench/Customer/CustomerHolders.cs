using System.Collections.Generic;
using System.Xml;

namespace EVRALIX.Workbench.Customer
{
    /// <summary>Address lines of a customer.</summary>
    public class StringCollection : List<string>
    {
        public StringCollection() { }
        public StringCollection(int capacity) : base(capacity) { }
    }

    internal static class Constants
    {
        /// <summary>Element names of a mailing address in the XML.</summary>
        internal static class PropertyName
        {
            public const string MAILINGADDRESS_NAME1 = "Name1", MAILINGADDRESS_NAME2 = "Name2";
            public const string MAILINGADDRESS_ADDRESS1 = "Address1", MAILINGADDRESS_ADDRESS2 = "Address2", MAILINGADDRESS_ADDRESS3 = "Address3";
            public const string MAILINGADDRESS_ADDRESS4 = "Address4", MAILINGADDRESS_ADDRESS5 = "Address5", MAILINGADDRESS_ADDRESS6 = "Address6";
        }

        /// <summary>Captions of the customer rows of a report.</summary>
        internal static class ReportProperty
        {
            internal static class Customer { public const string AddressKeyPrefix = "Address "; }
            internal static class Charity { public const string NameKey = "Name", Name1Key = "Name 1", Name2Key = "Name 2"; }
        }
    }
}

namespace EVRALIX.Xml
{
    // Attribute writers the customer classes use.
    internal static class ElementWriter
    {
        /// <summary>Writes the attribute unless the value is null.</summary>
        public static void WriteAttribute(XmlWriter writer, string name, string value)
        {
            if (value != null) writer.WriteAttributeString(name, value);
        }
    }

    internal static class XmlWriterHelper
    {
        /// <summary>Writes the element unless the value is null or empty.</summary>
        public static void WriteElementString(XmlWriter writer, string name, string value)
        {
            if (!string.IsNullOrEmpty(value)) writer.WriteElementString(name, value);
        }
    }
}
