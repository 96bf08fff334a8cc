/*
 * Declares a class with no members except an empty parameterless constructor.
 */
using EVRALIX.Project.Tests;

namespace EVRALIX.Controls.GridView
{
	internal class SortedTestGroupList
	{
		public SortedTestGroupList()
		{
		}
	}
}
