using System;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.MSWordReports
{
    /// <summary>
    /// Defines the different templates types.
    /// </summary>
    /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
    public enum TemplateType
    {
        #region Public Constants

        /// <summary>
        /// A TemplateType that is unknown.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("Unknown")]
        [DisplayValue("Unknown")]
        Unknown,

        /// <summary>
        /// A TemplateType that is a item template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("ItemTemplate")]
        [DisplayValue("The data field is a MS Word document to format an item.")]
        ItemTemplate,

        /// <summary>
        /// A TemplateType that is a function template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("FunctionTemplate")]
        [DisplayValue("The data field is a MS Word document to format a function.")]
        FunctionTemplate,

        /// <summary>
        /// A TemplateType that is a failure mode template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("FailureModeTemplate")]
        [DisplayValue("The data field is a MS Word document to format a failure mode.")]
        FailureModeTemplate,

        /// <summary>
        /// A TemplateType that is a net template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("NetTemplate")]
        [DisplayValue("The data field is a MS Word document to format a net.")]
        NetTemplate,

        /// <summary>
        /// A TemplateType that is a port template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("PortTemplate")]
        [DisplayValue("The data field is a MS Word document to format a port.")]
        PortTemplate,

        /// <summary>
        /// A TemplateType that is a repair item group template.
        /// </summary>
        /// <remarks>Since: Version 2.8.  Revisions: None.</remarks>
        [StringValue("RepairItemGroupTemplate")]
        [DisplayValue("The data field is a MS Word document to format a repair item group.")]
        RepairItemGroupTemplate,

        /// <summary>
        /// A TemplateType that is a fault group template.
        /// </summary>
        /// <remarks>Since: Version 2.8.  Revisions: None.</remarks>
        [StringValue("FaultGroupTemplate")]
        [DisplayValue("The data field is a MS Word document to format a root failure group.")]
        FaultGroupTemplate,

        /// <summary>
        /// A TemplateType that is a maintenance action procedure template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("MaintenenanceActionTemplate")]
        [DisplayValue("The data field is a MS Word document to format a maintenance action.")]
        MaintenenanceActionTemplate,

        /// <summary>
        /// A TemplateType that is a test template.
        /// </summary>
        /// <remarks>Since: Version 2.8.  Revisions: None.</remarks>
        [StringValue("TestTemplate")]
        [DisplayValue("The data field is a MS Word document to format a test.")]
        TestTemplate,

        /// <summary>
        /// A TemplateType that is a test group template.
        /// </summary>
        /// <remarks>Since: Version 2.8.  Revisions: None.</remarks>
        [StringValue("TestGroupTemplate")]
        [DisplayValue("The data field is a MS Word document to format a test group.")]
        TestGroupTemplate,

        /// <summary>
        /// A TemplateType that is a detection steps template.
        /// </summary>
        /// <remarks>Since: Version 6.1.  Revisions: None.</remarks>
        [StringValue("DetectionStepsTemplate")]
        [DisplayValue("The data field is a MS Word document to format all detection steps.")]
        DetectionStepsTemplate,

        /// <summary>
        /// A TemplateType that is a isolation steps template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("IsolationStepsTemplate")]
        [DisplayValue("The data field is a MS Word document to format all isolation steps.")]
        IsolationStepsTemplate,

        /// <summary>
        /// A TemplateType that is a design views template.
        /// </summary>
        /// <remarks>Since: Version 3.0.  Revisions: None.</remarks>
        [StringValue("DesignViewTemplate")]
        [DisplayValue("The data field is a MS Word document to format a design view.")]
        DesignViewsTemplate,

        /// <summary>
        /// A TemplateType that is a image views template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("ImageViewTemplate")]
        [DisplayValue("The data field is a MS Word document to format an image view.")]
        ImageViewsTemplate,

        /// <summary>
        /// A TemplateType that is a Reference Image template.
        /// </summary>
        /// <remarks>Since: Version 2.0 (Initial release).  Revisions: None.</remarks>
        [StringValue("ReferenceImageTemplate")]
        [DisplayValue("The data field is a MS Word document to format a reference image.")]
        ReferenceImageTemplate,

        /// <summary>
        /// A TemplateType that is a Reference Document template.
        /// </summary>
        /// <remarks>Since: Version 2.8.  Revisions: None.</remarks>
        [StringValue("ReferenceDocumentTemplate")]
        [DisplayValue("The data field is a MS Word document to format a reference document.")]
        ReferenceDocumentTemplate,

        #endregion
    }
}
