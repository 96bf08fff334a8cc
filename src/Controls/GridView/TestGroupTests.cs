/*
 * Pairs a test group with its own test collection, which is empty when created; only this class
 * can replace either reference.
 */
using EVRALIX.Project.Tests;

namespace EVRALIX.Controls.GridView
{
	internal class TestGroupTests
	{
		public TestGroup TestGroup { get; private set; }
		public TestCollection Tests { get; private set; }

		public TestGroupTests(TestGroup testGroup)
		{
			TestGroup = testGroup;
			Tests = new TestCollection();
		}
	}
}
