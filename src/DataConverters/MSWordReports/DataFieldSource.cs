using System;
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.MSWordReports
{
    /// <summary>
    /// Defines the DataFieldSource values
    /// </summary>
    /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
    public enum DataFieldSource
    {
        #region Public Constants

        /// <summary>
        /// A DataFieldSource that is unknown.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("Unknown")]
        [DisplayValue("Unknown")]
        Unknown,

        /// <summary>
        /// A DataFieldSource that comes from design values.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("DesignDataField")]
        [DisplayValue("The data field is from the design values.")]
        DesignDataField,

        /// <summary>
        /// A DataFieldSource that is a template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("TemplateField")]
        [DisplayValue("The data field is a MS Word document to format design data.")]
        TemplateField,

        /// <summary>
        /// A DataFieldSource that is a formatted text.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("FormattedTextField")]
        [DisplayValue("The data field is a formatted text field to format design data.")]
        FormattedTextField,

        /// <summary>
        /// A DataFieldSource that is a Explicit.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("Explicit")]
        [DisplayValue("The data field is explicitly defined.")]
        Explicit
        #endregion
    }
}
