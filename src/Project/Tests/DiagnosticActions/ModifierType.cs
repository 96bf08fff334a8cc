using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.DiagnosticActions
{
   /// <summary>
   /// Identifies how to modify the suspect classifications.
   /// </summary>
   enum ModifierType
   {
      /// <summary>
      /// Only the listed classifications are removed.
      /// </summary>
      [StringValue("Remove")]
      Remove,
      /// <summary>
      /// Every classification except the listed ones is removed.
      /// </summary>
      [StringValue("RemoveAllExcept")]
      RemoveAllExcept,
        ErrorValue, Replace
    }
}
