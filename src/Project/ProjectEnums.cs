/*
 * Defines project-wide enums for logo placement, handling of multiple result files, and startup
 * choice. Only MultiFileResultsType carries StringValue and Description text.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project
{
    public enum LogoPosition : int
    {
        TopLeft = 0,
        TopRight = 1,
        BottomCenter = 2,
    }

    /// <summary>
    /// Byte-backed. MostRecent is 0, so an unset value loads only the most recent results.
    /// </summary>
    internal enum MultiFileResultsType : byte
    {
        [StringValue("MostRecent")]
        [Description("Load Only Most Recent")]
        MostRecent = 0,
        [StringValue("AllWithRequirements")]
        [Description("Load All with Matching Requirements")]
        AllWithRequirements = 1,
        [StringValue("Prompt")]
        [Description("Prompt to Load Matching Results")]
        Prompt = 2,
    }

    /// <summary>
    /// None is 0; UseLast and UseSpecified follow as 1 and 2.
    /// </summary>
    internal enum StartupType : int
    {
        None = 0,
        UseLast = 1,
        UseSpecified = 2,
    }
}
