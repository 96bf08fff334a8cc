namespace EVRALIX.Workbench.Defaults
{
	// Built-in test description templates. Item and root failure templates are filled by
	// DiagnosticDefaults.GetFormatedValue ("{<Key>}"); the test templates by
	// GetDefaultTestDescription ("|<Keyword>}" or "|attribute}"): the first of each pair is used
	// when the test has a procedure description, else the second.
	public partial class DefaultTestDescriptions
	{
		private const string DEFAULTCOVERAGEFORMAT = "{<ItemName>}";
		private const string DEFAULTTESTROOTFORMAT = "{<FailureItemName>}";
		private const string DEFAULTPATHTESTSFIRSTFORMAT = "|<Requires>}";
		private const string DEFAULTPATHTESTSSECONDFORMAT = "|<commaDelimitedList>}";
		private const string DEFAULTSIGIANTURETESTSFIRSTFORMAT = "|<Requires>}";
		private const string DEFAULTSIGNATURETESTSSECONDFORMAT = "|<commaDelimitedList>}";
		private const string DEFAULTCOVERAGETESTSFIRSTFORMAT = "|<Requires>}";
		private const string DEFAULTCOVERAGETESTSSECONDFORMAT = "|<commaDelimitedList>}";
		private const string DEFAULTDIAGNOSTICPROCEDUREFIRSTFORMAT = "|<Requires>}";
		private const string DEFAULTDIAGNOSTICPROCEDURESECONDFORMAT = "|<commaDelimitedList>}";

		public string GetDescriptionUrl(EVRALIX.Project.ProjectData project, EVRALIX.Project.Tests.Test test) => GetTestDescription(project, test);
	}
}
