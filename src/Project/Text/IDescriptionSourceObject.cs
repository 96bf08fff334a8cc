using EVRALIX.Project.Info;
using EVRALIX.Workbench;

namespace EVRALIX.Project.Text
{
   /// <summary>
   /// Interface for using context menu to update the description source of supported objects.
   /// </summary>
   public interface IDescriptionSourceObject
   {
      /// <summary>
      /// ID and Name identify the object whose description source is being edited.
      /// </summary>
      int ID { get; }
      string Name { get; }

      /// <summary>
      /// Update the description source for the supported object.
      /// </summary>
      /// <param name="workbench">The Workbench to use for cache.</param>
      /// <param name="descControl">The UI control containing the description source controls.</param>
      /// <param name="source">The source for the description (not being saved).</param>
      void EditDescription(WorkbenchDiagnostic workbench, DescriptionControl descControl, 
         DescriptionSource source);

      /// <summary>
      /// Get the list by description sources.
      /// </summary>
      DescriptionSourceCollection DescriptionSources { get; }
      /// <summary>
      /// Get the description source.
      /// </summary>
      DescriptionSource DescriptionSource { get; }
   }
}
