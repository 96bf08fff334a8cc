using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
   /// <summary>
   /// Indicates where the caption for the test procedure comes from.
   /// </summary>
   enum TestProcedureSource
   {
      /// <summary>
      /// The StringValue text is the key; Description holds the readable caption.
      /// </summary>
      [StringValue("TestDescription")]
      [Description("Test Description")]
      TestDescription,
      /// <summary>
      /// The caption is taken from a test attribute rather than the test description.
      /// </summary>
      [StringValue("TestAttribute")]
      [Description("Test Attribute")]
      TestAttribute
   }
}
