using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Types
{
   /// <summary>
   /// Enumeration use for returning an entity collection.
   /// </summary>
   /// A collection of related information can be requested by passing
   /// a bit-wise flag composed of one or more entities to a method, for example,
   /// to perform a traversal. All nodes with a matching entity type are returned.
   [Flags]
   public enum EntityType : ushort
   {
      /// <summary>
      /// Unknown is zero and matches no flag, so a mask of Unknown returns no nodes.
      /// </summary>
      [StringValue("Unknown")]
      Unknown = 0,
      /// <summary>
      /// Single bits combine with OR, for example Item | Test gives 17; there are eight bits within
      /// a ushort.
      /// </summary>
      [StringValue("Item")]
      Item = 1 << 0,
      [StringValue("Function")]
      Function = 1 << 1,
      [StringValue("FailureMode")]
      FailureMode = 1 << 2,
      [StringValue("TestProcedure")]
      TestProcedure = 1 << 3,
      [StringValue("Test")]
      Test = 1 << 4,
      [StringValue("TestGroup")]
      TestGroup = 1 << 5,
      [StringValue("Maintenance")]
      Maintenance = 1 << 6,
      [StringValue("Design")]
      Design = 1 << 7
   }
}
