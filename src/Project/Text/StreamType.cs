using System;


namespace EVRALIX.Project.Text
{
   /// <summary>
   /// Enumeration of the type of streams.
   /// </summary>
   /// Flags are used so individual stream types can be combined into a
   /// new enumeration using bitwise OR.
   [Flags]
   public enum StreamType
   {
      /// <summary>
      /// Each member is a separate bit, so any set of formats fits in one int; 1 &lt;&lt; 11 gives
      /// 2048.
      /// </summary>
      None = 0,
      PlainAnsiText = 1 << 0,
      InternalFormat = 1 << 1,
      HTMLFormat = 1 << 2,
      RichTextFormat = 1 << 3,
      PlainText = 1 << 4,
      InternalUnicodeFormat = 1 << 5,
      MSWord = 1 << 6,
      XMLFormat = 1 << 7,
      CascadingStylesheet = 1 << 8,
      AdobePDF = 1 << 9,
      WordprocessingML = 1 << 10,  // specific to MS Word .docx (introduced 2007)
      AdobePDFA = 1 << 11,
      // Repository document kinds (DocumentReference.GetStreamType).
      MDB = 1 << 12,
      QEDX = 1 << 13,
      DTDX = 1 << 14,
      APQP = 1 << 15,
      PFX = 1 << 16,
      CCR = 1 << 17,
      HQD = 1 << 18,
      /// <summary>
      /// All must list every format; a new bit added without updating All is left out of it.
      /// </summary>
      All = PlainAnsiText | InternalFormat | HTMLFormat | RichTextFormat
            | PlainText | InternalUnicodeFormat | MSWord | XMLFormat 
            | CascadingStylesheet | AdobePDF | WordprocessingML | AdobePDFA
   }
}
