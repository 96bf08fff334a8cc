/*
 * Text style bits that combine with bitwise OR, stored as a byte.
 */
using System;
using EVRALIX.Enums;


namespace EVRALIX.Project.Types.Appearance
{
   /// <summary>
   /// Identifies the text style (one only, only accepts one).
   /// </summary>
   [Flags]
   [Serializable]
   public enum TextStyle : byte
   {
      /// <summary>
      /// 0 &lt;&lt; 0 is 0, so None means no bits are set.
      /// </summary>
      [StringValue("None")]
      None = 0 << 0,
      [StringValue("Bold")]
      Bold = 1 << 0,
      [StringValue("Italic")]
      Italic = 1 << 1,
      [StringValue("Underline")]
      Underline = 1 << 2,
      /// <summary>
      /// Regular and Normal alias None (0) and share its text.
      /// </summary>
      [StringValue("None")]
      Regular = None,
      [StringValue("None")]
      Normal = None,
      /// <summary>
      /// BoldItalic is Bold | Italic, which is 1 | 2 = 3, so a value with both bits set reads as
      /// BoldItalic.
      /// </summary>
      [StringValue("BoldItalic")]
      BoldItalic = Bold | Italic
   }
}
