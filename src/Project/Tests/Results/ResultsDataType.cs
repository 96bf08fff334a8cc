/*
 * Lists the data types a measurement in the analysis results can have. Each member carries a
 * StringValue and a Description attribute for text lookup. The members after OutcomeWithScanData
 * are aliases sharing numeric values with earlier members.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Describes the data type associated with a measurement in the analysis results file.
   /// </summary>
   /// This enumeration must be kept in synch with the enumeration contained in the
   /// DesignViewerLib class library (Telemetry.MeasurementDataType).
   enum ResultsDataType
   {
      [StringValue("Unspecified")]
      [Description("Unspecified Data Type.")]
      Unspecified,
      [StringValue("BIT_Boolean")]
      [Description("A logical 1 bit boolean of 0 or 1.")]
      BIT_Boolean,
      [StringValue("String_Boolean")]
      [Description("A string boolean of \"TRUE\" or \"FALSE\".")]
      String_Boolean,
      [StringValue("SByte")]
      [Description("A signed 8-bit integer.")]
      SByte,
      [StringValue("Byte")]
      [Description("An unsigned 8-bit integer.")]
      Byte,
      [StringValue("Int16")]
      [Description("A signed 16-bit integer.")]
      Int16,
      [StringValue("UInt16")]
      [Description("An unsigned 16-bit integer.")]
      UInt16,
      [StringValue("Int32")]
      [Description("A signed 32-bit integer.")]
      Int32,
      [StringValue("UInt32")]
      [Description("An unsigned 32-bit integer.")]
      UInt32,
      [StringValue("Single")]
      [Description("A single-precision floating-point number.")]
      Single,
      [StringValue("Double")]
      [Description("A double-precision floating-point number.")]
      Double,
      [StringValue("String")]
      [Description("A UTF-16 Unicode String.")]
      String,
      /// <summary>
      /// These two carry no StringValue or Description attributes. They take the values 12 and 13,
      /// following String at 11.
      /// </summary>
      OutcomeOnly, OutcomeWithScanData,
      /// <summary>
      /// Each alias has the same numeric value as its target, so None equals Unspecified (0). The
      /// name that ToString returns for a shared value is not fixed. Each alias repeats its
      /// target's attributes, so text lookups give the same result whichever name is resolved.
      /// </summary>
      [StringValue("Unspecified")] [Description("Unspecified Data Type.")] None = Unspecified, [StringValue("Unspecified")] [Description("Unspecified Data Type.")] NONE = Unspecified,
      [StringValue("BIT_Boolean")] [Description("A logical 1 bit boolean of 0 or 1.")] Boolean = BIT_Boolean,
      [StringValue("Int16")] [Description("A signed 16-bit integer.")] Short = Int16, [StringValue("UInt16")] [Description("An unsigned 16-bit integer.")] UShort = UInt16,
      [StringValue("Int32")] [Description("A signed 32-bit integer.")] Integer = Int32, [StringValue("UInt32")] [Description("An unsigned 32-bit integer.")] UInteger = UInt32,
      [StringValue("Single")] [Description("A single-precision floating-point number.")] Float = Single
   }
}
