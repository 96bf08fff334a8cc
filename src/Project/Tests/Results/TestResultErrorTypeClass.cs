/*
 * Maps the three known error types to readable labels for messages; any other value yields
 * "Unknown".
 */
namespace EVRALIX.Project.Tests.Results
{
    static class TestResultErrorTypeClass
    {

        public static string GetMessage(this TestResultErrorType type)
        {
            switch(type)
            {
                case TestResultErrorType.UnrecognizedValue:
                    return "Unrecognized Value";
                case TestResultErrorType.UnsupportedValue:
                    return "Unsupported Value";
                case TestResultErrorType.MatchError:
                    return "Match Error";
                // Covers any type value beyond the three named cases.
                default:
                   return "Unknown";
            }
        }


    }
}
