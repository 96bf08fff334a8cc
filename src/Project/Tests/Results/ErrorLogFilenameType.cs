/*
 * Choices for how the import error log file is named.
 */
namespace EVRALIX.Project.Tests.Results
{
   enum ErrorLogFilenameType
   {
      Primary,
      Secondary,
      UniqueFileName
   }
}
