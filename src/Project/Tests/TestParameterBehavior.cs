using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
   /// <summary>
   /// Represents the behavior to associate with test with parameters.
   /// </summary>
   public enum TestParameterBehavior
   {
      /// <summary>
      /// The StringValue text is a key separate from the DisplayValue caption shown to users.
      /// </summary>
      [StringValue("Normal")]
      [DisplayValue("Normal Pass/Fail")]
      NormalPassFail
     ,
      /// <summary>
      /// The stored key "EnterValues" differs from the member name, so renaming the member leaves
      /// the key unchanged.
      /// </summary>
      [StringValue("EnterValues")]
      [DisplayValue("Pass/Fail then Enter Values")]
      EnterParameterValues,
        Log, Normal, UseAll
    }
}
