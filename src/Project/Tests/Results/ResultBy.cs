/*
 * Source of a result, stored as a byte, with Unknown at 0 as the default.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Indicates whether the results were selected by a person or imported.
   /// </summary>
   public enum ResultBy : byte
   {
      [StringValue("Unknown")]
      [DisplayValue("Unknown")]
      Unknown,
      /// <summary>
      /// The text key is Imported although the member is named Import.
      /// </summary>
      [StringValue("Imported")]
      [DisplayValue("Imported")]
      Import,
      [StringValue("ManualEntry")]
      [DisplayValue("Manual Entry")]
      ManualEntry,
      [StringValue("Guided")]
      [DisplayValue("Guided")]
      Guided,
      [StringValue("FaultCodes")]
      [DisplayValue("Fault Codes")]
      FaultCodes,
      [StringValue("History")]
      [DisplayValue("History")]
      History,
        /// <summary>
        /// Detector through Bench follow History (5) as 6 to 16 and carry no text; None here is 11,
        /// not 0.
        /// </summary>
        Detector, EDI, EIU, INVALID, Settings, None, Operator, Automated, Software, ObjectReasoner, Bench,
        /// <summary>
        /// FaultCode aliases FaultCodes (4) and shares its text.
        /// </summary>
        [StringValue("FaultCodes")] [DisplayValue("Fault Codes")] FaultCode = FaultCodes
    }
}
