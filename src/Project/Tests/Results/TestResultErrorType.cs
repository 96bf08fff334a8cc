/*
 * Kinds of test result error, counting up from Unknown at 0, the default.
 */
namespace EVRALIX.Project.Tests.Results
{
   enum TestResultErrorType
   {
      Unknown,
      UnrecognizedValue,
      UnsupportedValue,
      MatchError
   }
}
