namespace EVRALIX.Workbench.Session
{
    /// <summary>Element and attribute names of the saved session report options.</summary>
    internal static class SessionReportUtilities
    {
        internal static class XmlElement
        {
            public const string CostSectionOptions = "CostSectionOptions";
            public const string DatabaseSectionOptions = "SessionReportDatabaseOptions";
            public const string DisplayCombinedSections = "DisplayCombinedSections";
            public const string DisplayFullTestResults = "DisplayFullTestResults";
            public const string DisplayNoTestResults = "DisplayNoTestResults";
            public const string DisplayRootFailures = "DisplayRootFailures";
            public const string DisplaySessionStatus = "DisplaySessionStatus";
            public const string DisplaySuspectedLinks = "DisplaySuspectedLinks";
            public const string GeneralSectionOptions = "Report_Settings";
            public const string Id = "Id";
            public const string Name = "Name";
            public const string ProbabilitySectionOptions = "ProbabilitySectionOptions";
            public const string ReportDocumentLocation = "ReportDocumentLocation";
            public const string ReportFormat = "ReportFormat";
            public const string SaveReportDocument = "SaveReportDocument";
            public const string SaveXMLReport = "SaveXMLReport";
            public const string TimeSectionOptions = "TimeSectionOptions";
            public const string XML_REPORT_OPTIONS = "SessionReportOptions";
            public const string XmlReportHeader = "HeaderOption";
            public const string XmlReportHeaders = "Workbench_Session_Report_Header_Collection";
            public const string XmlReportLocation = "XmlReportLocation";
        }

        internal static class XmlAttribute
        {
            public const string DefaultConfiguration = "DefaultConfiguration";
            public const string IsDefault = "IsDefault";
        }
    }
}
