using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Identifies the type of test results including EVRALIX (native),
   /// PDEL, ATML and FailureCodes.
   /// </summary>
   public enum TestResultsType : byte
   {
      /// <summary>
      /// Unknown is zero and is the default.
      /// </summary>
      [StringValue("Unknown")]
      [Description("Unknown")]
      Unknown = 0,

      /// <summary>
      /// EVRALIX is set to 1 explicitly, and the members after it follow in sequence, so new ones
      /// go at the end.
      /// </summary>
      [StringValue("EVRALIX")]
      [Description("EVRALIX Test Results")]
      EVRALIX = 1, // as defined by MBO schema manually
               
      [StringValue("FaultCodes")]
      [Description("Fault Codes")]
      FaultCodes, // as defined by MBN schema manually

      /// <summary>
      /// The Description names the IEEE standard shown to users.
      /// </summary>
      [StringValue("ATML")]
      [Description("ATML Test Results (IEEE 1636.1-2013)")]
      Atml,     // ATML as defined by standards 1671.1/1

      [StringValue("PDEL")]
      [Description("PDEL Test Results (IEEE 1545-1999)")]
      Pdel,     // PDEL as defined by standard 1545

      /// <summary>
      /// These results come from the fault codes returned by a procedure entry point.
      /// </summary>
      [StringValue("ProcedureEntry")]
      [Description("Procedure Entry Point using Fault Codes")]
      ProcedureEntry,     // output of the procedure entry point that returns fault codes

      [StringValue("DataPacket")]
      [Description("Predefined Data Packet")]
      DataPacket,        //  as defined by predefined data packet
        All, NA, AtmlTestResults = Atml, Binary = DataPacket, PdelTestResults = Pdel, ProprietaryProcedure = ProcedureEntry, ATML = Atml, PDEL = Pdel, None = 0
    }
}
