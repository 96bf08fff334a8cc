using EVRALIX.Enums;

namespace EVRALIX.Collections.SelectedObjects
{
    /// <summary>
    /// Defines a handler for the FileObject Changed event.
    /// </summary>
    /// <param name="sender">Defines the object that sent the event.</param>
    /// <param name="e">Defines the arguments for the event.</param>
    public delegate void FileObjectChangedHandler(object sender, FileObjectArgs e);

    /// <summary>
    /// Defines a handler for the FileObject Added event.
    /// </summary>
    /// <param name="sender">Defines the object that sent the event.</param>
    /// <param name="e">Defines the arguments for the event.</param>
    public delegate void FileObjectAddedHandler(object sender, FileObjectArgs e);

    /// <summary>
    /// Defines a handler for the FileObject Removed event.
    /// </summary>
    /// <param name="sender">Defines the object that sent the event.</param>
    /// <param name="e">Defines the arguments for the event.</param>
    public delegate void FileObjectRemovedHandler(object sender, FileObjectArgs e);

    #region Public Enumerations

    /// <summary>
    /// Each member carries a StringValue key and a DisplayValue title shown to the user; keep
    /// StringValue stable if the key is stored or matched as text, since renaming it breaks those
    /// lookups.
    /// </summary>
    public enum FileObjectType
    {
        [StringValue("Unknown")]
        [DisplayValue("Unknown")]
        Unknown,

        [StringValue("DiagnosticFile")]
        [DisplayValue("Diagnostic File (Xml)")]
        DiagnosticFile,

        [StringValue("DesignFile")]
        [DisplayValue("Design Data")]
        DesignFile,

        [StringValue("ThumbnailImage")]
        [DisplayValue("Thumbnail Image")]
        ThumbnailImage,

        [StringValue("ConfigurationFile")]
        [DisplayValue("EVRALIX Workbench Configuration File")]
        ConfigurationFile,

        [StringValue("ImageView")]
        [DisplayValue("Image View")]
        ImageView,

        [StringValue("PDFView")]
        [DisplayValue("PDF VIew")]
        PDFView,

        [StringValue("Overlay")]
        [DisplayValue("Image Overlay")]
        Overlay,

        [StringValue("LimitsFile")]
        [DisplayValue("Test Result Limits Definition File")]
        LimitsFile,

        [StringValue("ReferenceDocument")]
        [DisplayValue("Reference Document")]
        ReferenceDocument,

        /// <summary>
        /// PDF, DOCX, RTF and TXT name procedure documents by format, separate from the PDFView
        /// kind above.
        /// </summary>
        [StringValue("PDF")]
        [DisplayValue("PDF Test or Repair Procedure")]
        PDF,

        [StringValue("DOCX")]
        [DisplayValue("MS Word Test or Repair Procedure")]
        DOCX,

        [StringValue("RTF")]
        [DisplayValue("Rich Text Test or Repair Procedure")]
        RTF,

        [StringValue("TXT")]
        [DisplayValue("Text Test or Repair Procedure")]
        TXT
    }

    #endregion
}
