namespace EVRALIX.Common
{
    /// <summary>Colour scheme of the project's styled controls (grids, title bars, tabs, buttons).</summary>
    public enum VisualStyle
    {
        Default,
        Professional,
        OfficeXP,
        Office2007Blue,
        Office2007Silver,
        Office2007Black,
        Office2010Blue,
        Office2010Silver,
        Office2010Black,
        Metro,
        Gray,
        Workbench,
        WorkbenchDark,
        DesignViewer,
        TitleBarGradient,
        BorderOuter,
        Defaultstyle,
        Whitebold,
        Whitetube,
        Whitetubebold,
        Deepblackbold,
        Deepblacktube,
        Deepblacktubebold
    }

    /// <summary>Colours of the parts of a styled control.</summary>
    public static class VisualStyleColors
    {
        public static System.Drawing.Color GetColor(VisualStyle style)
        {
            return style == VisualStyle.BorderOuter ? System.Drawing.SystemColors.ControlDark : EVRALIX.Controls.Appearance.GetColor(style);
        }
    }
}

namespace EVRALIX.Controls
{
    public enum OfficeStyle
    {
        Standard,
        Silver
    }

    public enum MediaPlayerStyle
    {
        Small,
        Inverted,
        MediaPlayerHeader
    }

    public enum ImageSize
    {
        _16x16
    }
}
