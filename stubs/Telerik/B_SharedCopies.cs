// Copies of Telerik WinControls core types that part B's stand-ins need (the core stand-ins are in A_*.cs):
// ElementVisibility (RadPropertyGrid.ToolBarVisibility) and RadSvgImage (RadTreeNode.SvgImage). Removed on merge.
namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }

    /// <summary>An SVG image; kept, not drawn.</summary>
    public class RadSvgImage { }
}
