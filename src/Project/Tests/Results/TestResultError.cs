/*
 * Holds one error found while processing test results: its type, its position given as a line and
 * a character, and two text fields for detail and description.
 */
namespace EVRALIX.Project.Tests.Results
{
    class TestResultError
    {
        public TestResultErrorType ErrorType { get; set; }
        public int LineNumber {get;set;}
        public int CharNumber { get; set; }

        public string Detail { get; set; }
        public string Description { get; set; }

        public TestResultError(TestResultErrorType errorType, int lineNumber, int charNumber, string detail, string description)
        {
            ErrorType = errorType;
            LineNumber = lineNumber;
            CharNumber = charNumber;
            Detail = detail;
            Description = description;
        }

    }
}
