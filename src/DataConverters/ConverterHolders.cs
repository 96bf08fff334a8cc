using System.Xml;

/// <summary>Brings a keyword to the form it is compared in.</summary>
internal static partial class TextNormalizer
{
    public static string Normalize(string s) => (s ?? string.Empty).Trim();
}

internal static partial class EVRALIXStringExtensions
{
    /// <summary>Trims stored enum text so that names and numbers compare as written.</summary>
    public static string CheckEnum(string s) => (s ?? string.Empty).Trim();
}
