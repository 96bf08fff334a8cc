/*
 * Lists the curve kinds as byte-sized values, each tagged with a StringValue text equal to its
 * member name.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Types.DistributionCurves
{
   /// <summary>
   /// Identifies the supported distribution curve types.
   /// </summary>
   public enum DistributionType : byte
   {
      [StringValue("Normal")]
      Normal = 0,
      [StringValue("StdNormal")]
      StdNormal = 1,
      [StringValue("LogNormal")]
      LogNormal = 2,
      [StringValue("Exponential")]
      Exponential = 3,
      [StringValue("Weibull")]
      Weibull = 4,
      /// <summary>
      /// BetaDistribution.type returns this member.
      /// </summary>
      [StringValue("Beta")]
      Beta = 5,
   }
}
