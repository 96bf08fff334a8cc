using System.Linq;

namespace EVRALIX.Project.Types
{
   /// <summary>
   /// Interface to extend functionality of a design object to return attribute information.
   /// </summary>
   /// The purpose of this interface is to encapsulate the behavior associated with
   /// retrieving an attribute tied directly to a design object. This abstraction is
   /// used to implement association attaching an attribute from the test results context menu
   /// and populate the associated design object in support of updating test results by name.
   public interface IAttr
   {
      /// <summary>
      /// Attributes associated with this object.
      /// </summary>
      AttributeCollection Attributes { get; }
   }
}
