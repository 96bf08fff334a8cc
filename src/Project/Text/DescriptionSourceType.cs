/*
 * Lists where description text can come from; each member carries a StringValue token for its text
 * form and a DisplayValue phrase for display.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Text
{
   /// <summary>
   /// Describes the type of description text to display
   /// resulting from a user selecting the description command.
   /// </summary>
   public enum DescriptionSourceType : byte
   {
      /// <summary>
      /// Declared first on a byte base, so NotUsed is 0 and is what an unassigned field of this
      /// type holds.
      /// </summary>
      [StringValue("NotUsed")]
      [DisplayValue("Test description source normally not displayed.")]
      NotUsed,

      [StringValue("Default")]
      [DisplayValue("Use default test description.")]
      DefaultDescription,

      /// <summary>
      /// Attribute and DetectionAttribute are the types for which DescriptionSourceDefinition
      /// writes AttributeName.
      /// </summary>
      [StringValue("Attribute")]
      [DisplayValue("Use attribute from current diagnostic step.")]
      Attribute,

      [StringValue("DetectionAttribute")]
      [DisplayValue("Use attribute from detection test.")]
      DetectionAttribute,

      /// <summary>
      /// The two reference document types are the ones for which ReferenceDocumentID is written.
      /// </summary>
      [StringValue("ReferenceDocument")]
      [DisplayValue("Use reference document assigned to current diagnostic step.")]
      ReferenceDocument,

      [StringValue("DetectionReferenceDocument")]
      [DisplayValue("Use reference document assigned to detection test.")]
      DetectionReferenceDocument
   }
}
