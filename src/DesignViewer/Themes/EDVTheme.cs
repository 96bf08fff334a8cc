using System.ComponentModel;

namespace DesignViewer.Themes
{
    /// <summary>The viewer's theme component. Theming is not applied: it only names the theme.</summary>
    public class EDVTheme : Component
    {
        public string ThemeName { get; set; }
    }
}
