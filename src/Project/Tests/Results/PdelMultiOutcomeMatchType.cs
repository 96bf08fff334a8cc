/*
 * Lists the two ways failure outcomes are matched to data. Each way carries a short string value
 * and a readable description.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   enum PdelMultiOutcomeMatchType
   {
      [StringValue("Enumeration")]
      [Description("Outcomes are selected from numeric value of outcome order as suffix of data name.")]
      EnumerationOfDataName,

      [StringValue("ToDescription")]
      [Description("Outcomes are selected by matching the data description to the failure outcome.")]
      MatchOutcomeToDescription
   }
}
