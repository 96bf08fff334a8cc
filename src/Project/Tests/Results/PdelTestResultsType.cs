/*
 * Identifies how PDEL test results are worked out: from measured values against limits, from a
 * data type chosen by attribute, or from an extension data type.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   enum PdelTestResultsType
   {
      [StringValue("MeasuredValues")]
      [Description("Test results are defined by comparing measured values to test limits.")]
      DefinedFromFromMeasureValues,

      [StringValue("ByAttribute")]
      [Description("Test results are defined by checking data type defined by attribute.")]
      DefinedFromTestResultByAttribute,

      [StringValue("ByExension")]
      [Description("Test results are defined by checking data type which is extension to test values data type.")]
      DefinedFromTestResultByExtension,
        /// <summary>
        /// None comes last at 3 with no text, so 0, the default, is DefinedFromFromMeasureValues
        /// rather than None.
        /// </summary>
        None
    }
}
