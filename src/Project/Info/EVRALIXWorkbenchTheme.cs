using System.ComponentModel;

namespace EVRALIX.Themes
{
    /// <summary>The workbench theme component the panels create. Theming is not applied.</summary>
    public class EVRALIXWorkbenchTheme : Component
    {
    }
}
