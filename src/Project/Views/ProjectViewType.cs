/*
 * Byte view content types with StringValue keys; Unspecified is zero.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Views
{
    public enum ProjectViewType : byte
    {
        [StringValue("Unspecified")]
        Unspecified = 0,
        [StringValue("Design")]
        Design = 1,
        [StringValue("Image")]
        Image = 2,
        [StringValue("PDF")]
        PDF = 3,
        /// <summary>
        /// The keys differ in case: PDF is upper case and html is lower case.
        /// </summary>
        [StringValue("html")]
        html = 4,
        /// <summary>
        /// Aliases reuse values: Pdf equals PDF (3), and Html and HyperText both equal html (4).
        /// </summary>
        [StringValue("Unspecified")] Undefined = Unspecified,
        [StringValue("PDF")] Pdf = PDF,
        [StringValue("html")] Html = html,
        [StringValue("html")] HyperText = html,
        [StringValue("Image")] WindowsImage = Image,
    }
}
