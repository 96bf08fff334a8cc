using System;

namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Interface to support associating 1:M test results with tests.
   /// </summary>
   /// This is particularly used to indicate how to associate multiple 
   /// test results not intentionally named by test name.
   /// Specifically used to support the importing of test results where
   /// the outcomes are generally represented by attachments in the data file.
   public interface IMultiResults : IDisposable
   {
      /// <summary>
      /// Add an associated test result.
      /// </summary>
      void AddResults(TestResultsCollection resultsCollection, TestResults results);
   }
}
