using Microsoft.Win32;

namespace EVRALIX.Project.Views
{
    /// <summary>Where and how a panel is docked (DockLocationExtensions.GetDockState).</summary>
    public enum DockState : byte
    {
        Document,
        DockedTop,
        DockedLeft,
        DockedBottom,
        DockedRight,
        Float,
        FloatingTopLeft,
        FloatingAutoHiddenTopLeft,
        FloatingAutoHiddenBottomLeft,
        FloatingAutoHiddenBottomRight
    }

    /// <summary>Which end of its side a docked panel keeps to.</summary>
    public enum DockAlignment : byte
    {
        Left,
        Center,
        Right
    }

    internal static class DockStateConverter
    {
        /// <summary>The alignment that goes with a dock state: left and right states keep to their side.</summary>
        public static DockAlignment ToDockAlignment(DockState state)
        {
            switch (state)
            {
                case DockState.DockedLeft:
                case DockState.FloatingTopLeft:
                case DockState.FloatingAutoHiddenTopLeft:
                case DockState.FloatingAutoHiddenBottomLeft:
                    return DockAlignment.Left;
                case DockState.DockedRight:
                case DockState.FloatingAutoHiddenBottomRight:
                    return DockAlignment.Right;
                default:
                    return DockAlignment.Center;
            }
        }
    }

    /// <summary>Panel settings under HKEY_CURRENT_USER\Software\Document Science.</summary>
    internal static class RegistryReader
    {
        internal const string Root = @"Software\Document Science";

        public static string ReadValue(string subKey, string name, string defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subKey.Length == 0 ? Root : Root + "\\" + subKey))
            {
                return key?.GetValue(name) as string ?? defaultValue;
            }
        }
    }

    internal static class RegistryWriter
    {
        public static void WriteValue(string subKey, string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(subKey.Length == 0 ? RegistryReader.Root : RegistryReader.Root + "\\" + subKey))
            {
                key.SetValue(name, value);
            }
        }
    }
}
