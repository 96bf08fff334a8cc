/*
 * Three byte-backed horizontal alignments, each carrying its text name in a StringValue attribute.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Appearance
{
   /// <summary>
   /// Horizontal appearance alignment.
   /// </summary>
   public enum Justification : byte
   {
      [StringValue("Left")]
      Left = 0,
      [StringValue("Center")]
      Center = 1,
      [StringValue("Right")]
      Right = 2
   }
}
