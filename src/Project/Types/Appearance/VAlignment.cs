using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Appearance
{
   /// <summary>
   /// Vertical alignment of text in a text region.
   /// </summary>
   public enum VAlignment : byte
   {
      /// <summary>
      /// The values 0 to 2 are set explicitly, from top to bottom.
      /// </summary>
      [StringValue("Top")]
      Top = 0,
      [StringValue("Middle")]
      Middle = 1,
      [StringValue("Bottom")]
      Bottom = 2,
      Center = Middle,
   }
}
