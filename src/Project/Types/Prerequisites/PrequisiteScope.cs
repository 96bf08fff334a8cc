using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
   /// <summary>
   /// Defines the scope to apply to this process.
   /// </summary>
   internal enum PrequisiteScope
   {
      /// <summary>
      /// The display strings are the parse keys for TryParse, so renaming one breaks reading
      /// previously stored text.
      /// </summary>
      [StringValue("This System")]
      ThisSystem,
      [StringValue("All Systems")]
      AllSystems,
   }
}
