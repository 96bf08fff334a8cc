/*
 * Int display states, each with a StringValue key and Description text; Visible is zero and so the
 * default.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Views
{
    public enum ViewDisplayType : int
    {
        [StringValue("Visible"),Description("Visible")]  
        Visible = 0,
        [StringValue("Default"),Description("Default")]    
        Default = 1,
        [StringValue("Hidden"), Description("Hidden")]    
        Hidden = 2,
        [StringValue("WithSuspects"), Description("With Suspects")]
        WithSuspects = 3,
        /// <summary>
        /// Aliases reuse the four values: Normal, Unspecified and Read equal Visible (0), and
        /// DesignViewer, Display and Write equal Default (1).
        /// </summary>
        [StringValue("Visible"),Description("Visible")] Normal = Visible,
        [StringValue("Visible"),Description("Visible")] Unspecified = Visible,
        [StringValue("Default"),Description("Default")] DesignViewer = Default,
        [StringValue("Default"),Description("Default")] Display = Default,
        [StringValue("Visible"),Description("Visible")] Read = Visible,
        [StringValue("Default"),Description("Default")] Write = Default,
        [StringValue("WithSuspects"), Description("With Suspects")] Both = WithSuspects,
        /// <summary>
        /// None equals Hidden (2), not zero, so a default ViewDisplayType is Visible, not None.
        /// </summary>
        [StringValue("Hidden"), Description("Hidden")] None = Hidden,
    }
}
