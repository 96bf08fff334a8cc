using System;

namespace EVRALIX.Project.Text
{
   /// <summary>
   /// Interface to support noatification of a name change.
   /// </summary>
   /// The change can apply to any targeted object.
   public interface INameChanged
   {
      /// <summary>
      /// Event raised when the target name changes.
      /// </summary>
      event EventHandler NameChangedEvent;

      /// <summary>
      /// Get the name of the target.
      /// </summary>
      string Name { get; }
   }
}
