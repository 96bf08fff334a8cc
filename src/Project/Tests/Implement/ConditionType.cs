/*
 * Marks a condition kind as a byte whose values count up from 0.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   /// <summary>
   /// Enumerate the type of conditions.
   /// </summary>
   public enum ConditionType : byte
   {
      /// <summary>
      /// Precondition is 0, so it is the default value of this type.
      /// </summary>
      [StringValue("precondition")]
      [DisplayValue("Precondition")]
      Precondition,

      [StringValue("postcondition")]
      [DisplayValue("Postcondition")]
      Postcondition,
        /// <summary>
        /// None, Pass and Inhibit take 2, 3 and 4 and carry no text attributes.
        /// </summary>
        None, Pass, Inhibit
    }
}
