using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Identifies how test results are matched to tests by identifier.
   /// </summary>
   public enum IDMatchType : byte
   {
      /// <summary>
      /// The StringValue is the stored key, and Description holds the caption shown to users.
      /// </summary>
      [StringValue("TestName")]
      [Description("Test Name")]
      TestName,

      [StringValue("TestAttribute")]
      [Description("Test Attribute")]
      TestAttribute,

      /// <summary>
      /// The test is identified by a reference held inside the results file.
      /// </summary>
      [StringValue("FileReference")]
      [Description("Referenced in File")]
      FileReference,
        AtLeast, Exactly
    }
}
