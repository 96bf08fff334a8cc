/*
 * Kinds of prerequisite element; None is zero, so it is the default value.
 */
namespace EVRALIX.Project.Types.Prerequisites
{
	public enum PrerequisiteElementType
	{
		None = 0,
		TestPrequisite = 1,
		CoveragePrequiste = 2,
		PrerequisiteGroup = 3,
	}
}
