namespace EVRALIX.Workbench.Theme
{
    internal static class BackgroundFactory
    {
        public static System.Drawing.Color CanvasBackgroundColor => EVRALIX.Draw.DefaultColors.ControlBackground;
    }
}
