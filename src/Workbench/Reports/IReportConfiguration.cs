namespace EVRALIX.Workbench.Reports
{
    using System;
    using System.Xml;

    using EVRALIX.Project;
    using EVRALIX.Project.Text;
    using EVRALIX.Xml;

    /// <summary>
    /// Implementations raise ConfigurationChanged when a setting changes, and they own resources
    /// released through Dispose.
    /// </summary>
    public interface IReportConfiguration : IDisposable, IXmlReader, INameChanged
    {
        event EventHandler StateChanged;

        /// <summary>Unique identifier for the report configuration within the observable project.</summary>
        int ID { get; set; }

        /// <summary>The Type of report that is generated with this</summary>
        ReportType ReportType { get; }

        /// <summary>True/False : Default report configuration to use</summary>
        bool IsDefault { get; set; }

        /// <summary>True/False : Save the Report as an XML document in the Session's folder</summary>
        bool SaveXmlReport { get; set; }

        /// <summary>True/False : View the report after generation</summary>
        bool ViewReport { get; set; }

        /// <summary>The location to save the XML report.</summary>
        string XmlReportLocation { get; set; }

        /// <summary>True/False : Save the Report as a document in the Session's folder</summary>
        bool SaveReportDocument { get; set; }

        /// <summary>The Report Format to use for the document report - PDF, HTML, RTF, Word, etc.</summary>
        ReportFormat ReportFormat { get; set; }

        /// <summary>The location to save the report, including the file name.</summary>
        string ReportDocumentLocation { get; set; }        

        /// <summary>
        /// Flag telling the owner that this configuration has changed and needs to be saved or
        /// regenerated.
        /// </summary>
        bool UpdateRequired { get; set; }

        /// <summary>
        /// Re-reads the configuration, throwing away any unsaved in-memory changes.
        /// </summary>
        void Reload();

        void Dispose(bool disposing);

        /// <summary>
        /// Writes the configuration as XML; it is the counterpart of the reading side of
        /// IXmlReader, so the two must stay symmetric.
        /// </summary>
        void WriteXml(XmlWriter writer);
    }
}
