/*
 * Maps MimeType enum members to and from text. The extension methods read a member's DisplayValue
 * or StringValue attribute by reflection, and FromStringValue searches the enum by that string
 * value. ParseMimeType maps an input string to a member through a fixed chain of comparisons
 * against resolved strings, falling back to UNKNOWN.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Enums;
namespace EVRALIX.Project.Media
{
  internal static class MimeTypeExtensions
  {
    /// <summary>
    /// Looks up the enum field whose name matches the value and returns the first
    /// DisplayValueAttribute's text, or an empty string when the field carries none.
    /// </summary>
    public static string GetDisplayValue(this MimeType value)
    {
      DisplayValueAttribute[] attributes = (DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), inherit: false);
      if (attributes.Length != 0)
      {
        return attributes[0].DisplayValue;
      }
      return "";
    }
    /// <summary>
    /// Works the same way as GetDisplayValue but reads StringValueAttribute; FromStringValue
    /// depends on it for matching.
    /// </summary>
    public static string GetStringValue(this MimeType value)
    {
      StringValueAttribute[] attributes = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), inherit: false);
      if (attributes.Length != 0)
      {
        return attributes[0].StringValue;
      }
      return "";
    }
  }
  internal class MimeTypeClass
  {
    /// <summary>
    /// A linear scan in the order Enum.GetValues yields, returning the first member whose
    /// StringValue equals the input exactly, or UNKNOWN when none does.
    /// </summary>
    public static MimeType FromStringValue(string strValue)
    {
      foreach (MimeType item in Enum.GetValues(typeof(MimeType)))
      {
        bool foundMe = item.GetStringValue() == strValue;
        if (foundMe)
        {
          return item;
        }
      }
      return MimeType.UNKNOWN;
    }
    /// <summary>
    /// The whole argument is compared with ordinal, case-sensitive equality against each resolved
    /// string, and nothing is extracted from it, so it must match exactly. Checks run in this order
    /// and the first hit wins.
    /// </summary>
    public static MimeType ParseMimeType(string filePath)
    {
      if (filePath == StringResolver.GetString(35101))
      {
        return MimeType.BMP;
      }
      if (filePath == StringResolver.GetString(35097))
      {
        return MimeType.GIF;
      }
      if (filePath == StringResolver.GetString(35159))
      {
        return MimeType.PNG;
      }
      if (filePath == StringResolver.GetString(35155))
      {
        return MimeType.TIFF;
      }
      if (filePath == StringResolver.GetString(35167))
      {
        return MimeType.PDF;
      }
      if (filePath == StringResolver.GetString(34165))
      {
        return MimeType.TXT;
      }
      if (filePath == StringResolver.GetString(34121))
      {
        return MimeType.RTF;
      }
      if (filePath == StringResolver.GetString(34141))
      {
        return MimeType.HTML;
      }
      // Two different resolved strings both map to JPEG.
      if (filePath == StringResolver.GetString(40335) || filePath == StringResolver.GetString(39029))
      {
        return MimeType.JPEG;
      }
      if (filePath == StringResolver.GetString(37904))
      {
        return MimeType.DOC;
      }
      if (filePath == StringResolver.GetString(37916))
      {
        return MimeType.XLS;
      }
      // Four resolved strings share the single AUDIO result; any input matching none of the checks
      // falls through to UNKNOWN.
      bool isAudio = filePath == StringResolver.GetString(37912) || filePath == StringResolver.GetString(38004) || filePath == StringResolver.GetString(37955) || filePath == StringResolver.GetString(37971);
      if (isAudio)
      {
        return MimeType.AUDIO;
      }
      return MimeType.UNKNOWN;
    }
    public MimeTypeClass()
    {
    }
  }
}
