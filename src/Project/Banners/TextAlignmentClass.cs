/*
 * Maps between upper-case alignment names and WPF TextAlignment values in both directions; unknown
 * names and unlisted values both fall back to Left or "LEFT".
 */
using cs = System.Windows.TextAlignment;
namespace EVRALIX.Project.Banners;
internal static class TextAlignmentClass
{
    public static cs ParseTextAlignment(string value)
    {
        // Comparisons are exact and case-sensitive, so "right" or null yields Left.
        if (value == "RIGHT")
        {
            return cs.Right;
        }
        if (value == "LEFT")
        {
            return cs.Left;
        }
        if (value == "CENTER")
        {
            return cs.Center;
        }
        if (value == "JUSTIFY")
        {
            return cs.Justify;
        }
        return cs.Left;
    }
    public static string ToAlignmentString(this cs ths)
    {
        switch (ths)
        {
            case cs.Left:  return "LEFT";
            case cs.Right: return "RIGHT";
            case cs.Center: return "CENTER";
            case cs.Justify: return "JUSTIFY";
        }
        return "LEFT";
    }
}
