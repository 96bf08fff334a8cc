namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Each results format supplies its own kind and its own way of building results.
   /// </summary>
   interface ITestResultsType
   {
      /// <summary>
      /// The type of test results collection.
      /// </summary>
      TestResultsType ResultsType { get; }

      /// <summary>
      /// Build the test results for the given reference.
      /// </summary>
      TestResults BuildResults(ProjectData project, TestResultsReference reference);
   }
}
