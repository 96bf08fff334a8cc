using Telerik.WinControls.UI.Docking;

namespace DesignViewer
{
    /// <summary>Settings for the Telerik controls the viewer shows.</summary>
    internal static class TelerikComponentHelper
    {
        /// <summary>The dock and its documents draw through WinForms (GDI+) here, so there is no OpenGL rendering to switch off.</summary>
        public static void DisableOpenGL(RadDock dock)
        {
        }
    }
}
