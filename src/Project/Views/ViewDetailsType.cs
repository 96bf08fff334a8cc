/*
 * Int view-detail kinds with StringValue keys; Design is zero.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Views
{
    public enum ViewDetailsType : int
    {
        [StringValue("DesignView")]
        Design = 0,
        [StringValue("ProjectView")]
        ProjectView = 1,
        [StringValue("RelatedProjectView")]
        RelatedProjectView = 2,
        /// <summary>
        /// None and Unspecified alias Design, so both equal 0 and are keyed DesignView; View and
        /// Session alias the other two members.
        /// </summary>
        [StringValue("DesignView")] None = Design,
        [StringValue("DesignView")] Unspecified = Design,
        [StringValue("ProjectView")] View = ProjectView,
        [StringValue("RelatedProjectView")] Session = RelatedProjectView,
    }
}
