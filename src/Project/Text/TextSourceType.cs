/*
 * Names where a text buffer's content comes from, stored as a byte. Default is 0, and the implicit
 * values run to NotShown at 7. After the alias SpecifiedText, the members are pinned to explicit
 * numbers.
 */
using System.IO;
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Text
{
   /// <summary>
   /// Enumeration of TextBuffer source types.
   /// </summary>
   public enum TextSourceType : byte
   {
      [StringValue("Default")]
      [DisplayValue("Default Description")]
      Default = 0,
      [StringValue("File")]
      [DisplayValue("File Reference")]
      File,                     // indicates is a file source
      [StringValue("Specified")]
      [DisplayValue("Specified Text")]
      Specified,
      [StringValue("Attribute")]
      [DisplayValue("Attribute")]
      Attribute,
      [StringValue("DetectionAttribute")]
      [DisplayValue("Detection Test Attribute")]
      DetectionAttribute,
      [StringValue("ReferenceDocument")]
      [DisplayValue("Reference Document")]
      ReferenceDocument,
      [StringValue("DetectionReferenceDocument")]
      [DisplayValue("Detection Test Reference Document")]
      DetectionReferenceDocument,
      [StringValue("NotShown")]
      [DisplayValue("Not Shown")]
      NotShown,
      /// <summary>
      /// SpecifiedText aliases Specified, so both names store as 2 and share the same text.
      /// </summary>
      [StringValue("Specified")][DisplayValue("Specified Text")] SpecifiedText = Specified,
      /// <summary>
      /// Pinned to 8, one past NotShown; without a number it would follow SpecifiedText = 2 as 3
      /// and collide with Attribute.
      /// </summary>
      [StringValue("MaintPlanningView")][DisplayValue("MaintPlanningView")] MaintPlanningView = 8,
      [StringValue("OutputFileTemplate")][DisplayValue("OutputFileTemplate")] OutputFileTemplate = 9,
      [StringValue("Query")][DisplayValue("Query")] Query = 10,
      [StringValue("StepOutput")][DisplayValue("StepOutput")] StepOutput = 11,
      /// <summary>
      /// TestOutput at 12 is the highest value, so a new member added after it without a number
      /// would get 13.
      /// </summary>
      [StringValue("TestOutput")][DisplayValue("TestOutput")] TestOutput = 12,
   }
}
