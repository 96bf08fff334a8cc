using System;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

/// <summary>String comparison forwarder.</summary>
internal static partial class InstanceHolder1710
{
    public static bool AreEqual(string a, string b) => string.Equals(a, b);
}

/// <summary>Trims a value read from shape data.</summary>
internal static partial class InstanceHolder2010
{
    public static string Clean(string s) => s?.Trim();
}

internal static partial class InstanceHolder07
{
    public static string ToText(StringBuilder sb) => sb.ToString();
}

/// <summary>Brings a keyword to the form it is compared in.</summary>
internal static partial class TextNormalizer
{
    public static string Normalize(string s) => (s ?? string.Empty).Trim();
}

/// <summary>Reads the text of the element the reader stands on.</summary>
internal static partial class XmlStringReader2
{
    public static string Element_Value(MlReader reader, string elementName) => reader.ReadString(elementName);
}

internal static partial class EVRALIXStringExtensions
{
    /// <summary>Trims stored enum text so that names and numbers compare as written.</summary>
    public static string CheckEnum(string s) => (s ?? string.Empty).Trim();
}

/// <summary>Lets go of an object that is being reset.</summary>
internal static partial class ObjectReleaser
{
    public static void Release(object o) => GC.SuppressFinalize(o);
}
