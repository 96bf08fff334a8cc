/*
 * Byte-sized coverage status; ProvenGood is zero and therefore the default.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
	internal enum PrerequisiteCoverageStatus : byte
	{
		[StringValue("Proven Good")]
		ProvenGood = 0,
		[StringValue("Under Suspicion")]
		UnderSuspicion = 1
	}
}
