using System.Collections.Generic;
using EVRALIX.Project.Tests;

namespace EVRALIX.Common
{
	public static class RootModule
	{
		public static List<Test> EmptyTestList => new List<Test>();
	}
}
