namespace EVRALIX.Project.Diagnostics
{
    internal static class DataMemberControl
    {
        internal const string DOWNSTREAMINPUTS = "DOWNSTREAMINPUTS";
        internal const string UPSTREAMINPUTS = "UPSTREAMINPUTS";
    }

    internal static class XmlConstants
    {
        internal const string BaseCoverageOutcomeProperty = "BaseCoverageOutcomeProperty";
        internal const string BaseCoverageText = "BaseCoverageText";
        internal const string Error = "Error";
        internal const string ExcludedObject = "ExcludedObject";
        internal const string IDProperty = "IDProperty";
        internal const string NameProperty = "NameProperty";
        internal const string NextStepKey = "NextStepKey";
        internal const string NextStepOutcome = "NextStepOutcome";
    }

    internal static class XmlElementName
    {
        internal const string DownstreamInputs = "DownstreamInputs";
        internal const string UpstreamInputs = "UpstreamInputs";
    }
}
