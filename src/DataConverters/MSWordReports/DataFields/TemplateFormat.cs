using System;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
    /// <summary>
    /// Defines the TemplateFormatType options
    /// </summary>
    ///
    /// <remarks>
    /// <b>Since</b>: Version 3.6.</para> <para><b>Revisions</b>: None.
    /// </remarks>
    internal enum TemplateFormat
    {
        /// <summary>
        /// Word format for the template.
        /// </summary>
        Word,

        /// <summary>
        /// Rich text format for the template.
        /// </summary>
        Rtf,

        /// <summary>
        /// PDF format for the template.
        /// </summary>
        Pdf,
    }
}
