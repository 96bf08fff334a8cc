// Copies of Telerik WinControls core types that part B's stand-ins need (the core stand-ins are in A_*.cs):
// ElementVisibility, ToggleState. Same members as the core copies; removed on merge.
namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }
}

namespace Telerik.WinControls.Enumerations
{
    public enum ToggleState { Off, On, Indeterminate }
}

namespace Telerik.WinControls
{
    /// <summary>An SVG image; kept, not drawn.</summary>
    public class RadSvgImage { }
}
