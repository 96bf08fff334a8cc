/*
 * Byte logic operators for combining prerequisites, each tagged with its upper-case StringValue.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
	public enum PrerequisiteOperator : byte
	{
		[StringValue("AND")]
		AND = 0,
		[StringValue("OR")]
		OR = 1,
		[StringValue("NAND")]
		NAND = 2,
		[StringValue("NOR")]
		NOR = 3
	}
}
