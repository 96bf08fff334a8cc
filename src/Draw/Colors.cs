using System.Drawing;
using EVRALIX.Enums;

namespace EVRALIX.Draw
{
    /// <summary>
    /// Defines the options available for colors.
    /// </summary>
    internal enum Colors
    {
        /// <summary>Color value of ARGB 00 00 00.</summary>
        [StringValue("Black")]
        [ColorValue(0x000000)]
        Black,

        /// <summary>Color value of ARGB FF FF FF.</summary>
        [StringValue("White")]
        [ColorValue(0xffffff)]
        White,

        /// <summary>Color value of ARGB A8 A8 A8.</summary>
        [ColorValue(0xa8a8a8)]
        [StringValue("Gray")]
        Gray,

        /// <summary>Color value of ARGB 55 55 55.</summary>
        [ColorValue(0x555555)]
        [StringValue("Dark Gray")]
        DarkGray,

        /// <summary>Color value of ARGB C0 C0 C0.</summary>
        [ColorValue(0xc0c0c0)]
        [StringValue("Nice Gray")]
        NiceGray,

        /// <summary>Color value of ARGB 1A 1A 1A.</summary>
        [ColorValue(0x1a1a1a)]
        [StringValue("Gray90")]
        Gray90,

        /// <summary>Color value of ARGB 33 33 33.</summary>
        [ColorValue(0x333333)]
        [StringValue("Gray80")]
        Gray80,

        /// <summary>Color value of ARGB 4D 4D 4D.</summary>
        [ColorValue(0x4d4d4d)]
        [StringValue("Grey")]
        Gray70,

        /// <summary>Color value of ARGB 66 66 66.</summary>
        [ColorValue(0x666666)]
        [StringValue("Gray60")]
        Gray60,

        /// <summary>Color value of ARGB 80 80 80.</summary>
        [ColorValue(0x808080)]
        [StringValue("Gray50")]
        Gray50,

        /// <summary>Color value of ARGB 99 99 99.</summary>
        [ColorValue(0x999999)]
        [StringValue("Gray40")]
        Gray40,

        /// <summary>Color value of ARGB B3 B3 B3.</summary>
        [ColorValue(0xB3B3B3)]
        [StringValue("Silver")]
        Gray30,

        /// <summary>Color value of ARGB CC CC CC.</summary>
        [ColorValue(0xCCCCCC)]
        [StringValue("Gray20")]
        Gray20,

        /// <summary>Color value of ARGB D9 D9 D9.</summary>
        [ColorValue(0xD9D9D9)]
        [StringValue("Gray15")]
        Gray15,

        /// <summary>Color value of ARGB E6 E6 E6.</summary>
        [ColorValue(0xE6E6E6)]
        [StringValue("Gray10")]
        Gray10,

        /// <summary>Color value of ARGB F3 F3 F3.</summary>
        [ColorValue(0xF3F3F3)]
        [StringValue("Gray5")]
        Gray5,

        /// <summary>Color value of ARGB A8 00 00.</summary>
        [ColorValue(0xa80000)]
        [StringValue("Red")]
        Red,

        /// <summary>Color value of ARGB FF 55 55.</summary>
        [ColorValue(0xff5555)]
        [StringValue("Light Red")]
        LightRed,

        /// <summary>Color value of ARGB AD 00 00.</summary>
        [ColorValue(0xad0000)]
        [StringValue("Dark Red")]
        DarkRed,

        /// <summary>Color value of ARGB FF B4 B4.</summary>
        [ColorValue(0xffb4b4)]
        [StringValue("Pale Red")]
        PaleRed,

        /// <summary>Color value of ARGB FF E1 E1.</summary>
        [ColorValue(0xffe1e1)]
        [StringValue("Very Light Red")]
        VeryLightRed,

        /// <summary>Color value of ARGB A8 00 A8.</summary>
        [ColorValue(0xa800a8)]
        [StringValue("Magenta")]
        Magenta,

        /// <summary>Color value of ARGB FF 55 FF.</summary>
        [ColorValue(0xff55ff)]
        [StringValue("Light Magenta")]
        LightMagenta,

        /// <summary>Color value of ARGB FF BE 00.</summary>
        [ColorValue(0xffbe00)]
        [StringValue("Orange")]
        Orange,

        /// <summary>Color value of ARGB FF 7D 00.</summary>
        [ColorValue(0xff7d00)]
        [StringValue("Dark Orange")]
        DarkOrange,

        /// <summary>Color value of ARGB FF 00 7B.</summary>
        [ColorValue(0xff007b)]
        [StringValue("Fuchsia")]
        Fuchsia,

        /// <summary>Color value of ARGB FF 7D BD.</summary>
        [ColorValue(0xff7dbd)]
        [StringValue("Pink")]
        Pink,

        /// <summary>Color value of ARGB FF 00 BD.</summary>
        [ColorValue(0xff00bd)]
        [StringValue("Hot Pink")]
        HotPink,

        /// <summary>Color value of ARGB FF B6 DE.</summary>
        [ColorValue(0xffb6de)]
        [StringValue("Baby Pink")]
        BabyPink,

        /// <summary>Color value of ARGB BD 7D FF.</summary>
        [ColorValue(0xbd7dff)]
        [StringValue("Lavender")]
        Lavender,

        /// <summary>Color value of ARGB 73 00 73.</summary>
        [ColorValue(0x730073)]
        [StringValue("Dark Purple")]
        DarkPurple,

        /// <summary>Color value of ARGB 00 A8 00.</summary>
        [ColorValue(0x00a800)]
        [StringValue("Green")]
        Green,

        /// <summary>Color value of ARGB 55 FF 55.</summary>
        [ColorValue(0x55ff55)]
        [StringValue("Light Green")]
        LightGreen,

        /// <summary>Color value of ARGB 00 73 00.</summary>
        [ColorValue(0x007300)]
        [StringValue("Dark Green")]
        DarkGreen,

        /// <summary>Color value of ARGB 52 FF 52.</summary>
        [ColorValue(0x52ff52)]
        [StringValue("Fluorescent Green")]
        FluorescentGreen,

        /// <summary>Color value of ARGB 00 FF BD.</summary>
        [ColorValue(0x00ffbd)]
        [StringValue("Sea Green")]
        SeaGreen,

        /// <summary>Color value of ARGB C6 FF B5.</summary>
        [ColorValue(0xc6ffb5)]
        [StringValue("Pale Green")]
        PaleGreen,

        /// <summary>Color value of ARGB B5 FF DE.</summary>
        [ColorValue(0xb5ffde)]
        [StringValue("Baby Green")]
        BabyGreen,

        /// <summary>Color value of ARGB E1 FF E1.</summary>
        [ColorValue(0xe1ffe1)]
        [StringValue("Very Light Green")]
        VeryLightGreen,

        /// <summary>Color value of ARGB 00 00 A8.</summary>
        [ColorValue(0x0000a8)]
        [StringValue("Blue")]
        Blue,

        /// <summary>Color value of ARGB 55 55 FF.</summary>
        [ColorValue(0x5555ff)]
        [StringValue("Light Blue")]
        LightBlue,

        /// <summary>Color value of ARGB 00 00 7F.</summary>
        [ColorValue(0x00007f)]
        [StringValue("Dark Blue")]
        DarkBlue,

        /// <summary>Color value of ARGB B5 EB FF.</summary>
        [ColorValue(0xb5ebff)]
        [StringValue("Pale Blue")]
        PaleBlue,

        /// <summary>Color value of ARGB 00 A8 A8.</summary>
        [ColorValue(0x00a8a8)]
        [StringValue("Dark Cyan")]
        Cyan,

        /// <summary>Color value of ARGB 00 AA AD.</summary>
        [ColorValue(0x00aaad)]
        [StringValue("Teal")]
        Teal,

        /// <summary>Color value of ARGB A6 CA F0.</summary>
        [ColorValue(0xa6caf0)]
        [StringValue("Nice Cyan")]
        NiceCyan,

        /// <summary>Color value of ARGB 55 FF FF.</summary>
        [ColorValue(0x55ffff)]
        [StringValue("Cyan")]
        LightCyan,

        /// <summary>Color value of ARGB 00 BE FF.</summary>
        [ColorValue(0x00beff)]
        [StringValue("Sky Blue")]
        SkyBlue,

        /// <summary>Color value of ARGB 00 00 AD.</summary>
        [ColorValue(0x0000ad)]
        [StringValue("Navy Blue")]
        NavyBlue,

        /// <summary>Color value of ARGB B5 EB FF.</summary>
        [ColorValue(0xb5ebff)]
        [StringValue("Baby Blue")]
        BabyBlue,

        /// <summary>Color value of ARGB E1 E1 FF.</summary>
        [ColorValue(0xe1e1ff)]
        [StringValue("Very Light Blue")]
        VeryLightBlue,

        /// <summary>Color value of ARGB FF FF 55.</summary>
        [ColorValue(0xffff55)]
        [StringValue("Yellow")]
        Yellow,

        /// <summary>Color value of ARGB BD FF 00.</summary>
        [ColorValue(0xbdff00)]
        [StringValue("Chartreuse")]
        Chartreuse,

        /// <summary>Color value of ARGB FF FF B5.</summary>
        [ColorValue(0xffffb5)]
        [StringValue("Pale Yellow")]
        PaleYellow,

        /// <summary>Color value of ARGB FF DF 7B.</summary>
        [ColorValue(0xffdf7b)]
        [StringValue("Goldenrod")]
        Goldenrod,

        /// <summary>Color value of ARGB A8 55 00.</summary>
        [ColorValue(0xa85500)]
        [StringValue("Brown")]
        Brown,

        /// <summary>Color value of ARGB FF DB B5.</summary>
        [ColorValue(0xffdbb5)]
        [StringValue("Tan")]
        Tan,

        /// <summary>Color value of ARGB FF BE 7B.</summary>
        [ColorValue(0xffbe7b)]
        [StringValue("Light Brown")]
        LightBrown,

        /// <summary>Color value of ARGB 73 55 39.</summary>
        [ColorValue(0x735539)]
        [StringValue("DarkBrown")]
        FlatBrown,

        /// <summary>Color value of ARGB FF D8 B4.</summary>
        [ColorValue(0xffd8b4)]
        [StringValue("Pale Brown")]
        PaleBrown,

        /// <summary>Color value of ARGB FF BE 7B.</summary>
        [ColorValue(0xffbe7b)]
        [StringValue("Peach")]
        Peach,

        /// <summary>Color value of ARGB B0C4DE.</summary>
        [ColorValue(0xb0c4de)]
        [StringValue("LightSteelBlue")]
        LightSteelBlue,

        /// <summary>Color value of ARGB FFFAF0.</summary>
        [ColorValue(0xfffaf0)]
        [StringValue("FloralWhite")]
        FloralWhite,

        /// <summary>Color value of ARGB F0F7FF.</summary>
        [ColorValue(0xf0f7ff)]
        [StringValue("AliceBlue")]
        AliceBlue,

        /// <summary>Color value of ARGB DCDCDC.</summary>
        [ColorValue(0xdcdcdc)]
        [StringValue("Gainsboro")]
        Gainsboro,

        /// <summary>Color value of ARGB FF4500.</summary>
        [ColorValue(0xff4500)]
        [StringValue("OrangeRed")]
        OrangeRed,

        /// <summary>Color value of ARGB D2691E.</summary>
        [ColorValue(0xd2691e)]
        [StringValue("Chocolate")]
        Chocolate,

        /// <summary>Color value of ARGB B94513.</summary>
        [ColorValue(0xb94513)]
        [StringValue("WebBrown")]
        WebBrown,

        /// <summary>Color value of ARGB FF7F50.</summary>
        [ColorValue(0xff7f50)]
        [StringValue("Coral")]
        Coral,

        /// <summary>Color value of ARGB 636C87.</summary>
        [ColorValue(0x636c87)]
        [StringValue("MediaPlayerBackground")]
        MediaPlayerBackground,

        // Colours of the diagnostic states, the grids and the overlays.
        [ColorValue(0x3399ff)] [StringValue("Session")] Session,
        [ColorValue(0x0066cc)] [StringValue("Dark Session")] DarkSession,
        [ColorValue(0x00a800)] [StringValue("Good")] Good,
        [ColorValue(0x5555ff)] [StringValue("Covered")] Covered,
        [ColorValue(0xffff55)] [StringValue("Interference")] Interference,
        [ColorValue(0x55ff55)] [StringValue("Partially Good")] PartiallyGood,
        [ColorValue(0xff5555)] [StringValue("Primary Suspect")] PrimarySuspect,
        [ColorValue(0xffbe00)] [StringValue("Secondary Suspect")] SecondarySuspect,
        [ColorValue(0xa800a8)] [StringValue("Isolated")] Isolated,
        [ColorValue(0x00beff)] [StringValue("Location")] Location,
        [ColorValue(0x00aaad)] [StringValue("Stimuli")] Stimuli,
        [ColorValue(0xffe680)] [StringValue("Annotation Object Session")] AnnoObjectSession,
        [ColorValue(0x555555)] [StringValue("Assembly Grip")] AssemblyGrip,
        [ColorValue(0xff7f50)] [StringValue("Related Net")] RelatedNet,
        [ColorValue(0xfaebd7)] [StringValue("AntiqueWhite")] AntiqueWhite,
        [ColorValue(0xe9967a)] [StringValue("DarkSalmon")] DarkSalmon,
        [ColorValue(0xffd700)] [StringValue("Gold")] Gold,
        [ColorValue(0xadff2f)] [StringValue("GreenYellow")] GreenYellow,
        [ColorValue(0x7cfc00)] [StringValue("LawnGreen")] LawnGreen,
        [ColorValue(0xd3d3d3)] [StringValue("LightGray")] LightGray,
        [ColorValue(0xffffe0)] [StringValue("LightYellow")] LightYellow,
        [ColorValue(0xfaf0e6)] [StringValue("Linen")] Linen,
        [ColorValue(0x800000)] [StringValue("Maroon")] Maroon,
        [ColorValue(0x000080)] [StringValue("Navy")] Navy,
        [ColorValue(0x808000)] [StringValue("Olive")] Olive,
        [ColorValue(0xda70d6)] [StringValue("Orchid")] Orchid,
        [ColorValue(0xffdab9)] [StringValue("PeachPuff")] PeachPuff,
        [ColorValue(0x800080)] [StringValue("Purple")] Purple,
        [ColorValue(0xf5f5f5)] [StringValue("WhiteSmoke")] WhiteSmoke,
        [ColorValue(0xffffff)] [StringValue("Transparent")] Transparent,
        [ColorValue(0xfbceb1)] [StringValue("Apricot")] Apricot,
        [ColorValue(0xffdd80)] [StringValue("Custard")] Custard,
        [ColorValue(0xcc7722)] [StringValue("Ochre")] Ochre,
        [ColorValue(0xb6d1ea)] [StringValue("Spindle")] Spindle,
        [ColorValue(0xcae6da)] [StringValue("Skeptic")] Skeptic,
        [ColorValue(0x4f42b5)] [StringValue("Ocean Blue")] OceanBlue,
        [ColorValue(0x708090)] [StringValue("Slate")] Slate,
        [ColorValue(0xc8e6c9)] [StringValue("Almond Cream Green")] AlmondCreamGreen,
        [ColorValue(0x101010)] [StringValue("Black Smoke")] BlackSmoke,
        [ColorValue(0x6d6d6d)] [StringValue("Control Background")] ControlBackground,
        [ColorValue(0x3399ff)] [StringValue("Highlight")] Highlight,
        [ColorValue(0xa80000)] [StringValue("Failure Mode Text")] FailureModeText,
        [ColorValue(0x0000a8)] [StringValue("Function Text")] FunctionText,
        [ColorValue(0xffd5d5)] [StringValue("Failure Mode Light")] FailureModeLight,
        [ColorValue(0xd5e5ff)] [StringValue("Function Light")] FunctionLight,
        [ColorValue(0xe6f0ff)] [StringValue("Functions Row Style")] FunctionsRowStyle,
        [ColorValue(0xf0f0f0)] [StringValue("Form Element")] FormElementColor,
        [ColorValue(0x00a800)] [StringValue("Net")] Net,
        [ColorValue(0xc0c0c0)] [StringValue("Node Normal")] NodeNormalColor,
        [ColorValue(0x808080)] [StringValue("Node Normal Dark")] NodeNormalDarkColor,
        [ColorValue(0xe1e1e1)] [StringValue("Non Existent")] NonExistent,
        [ColorValue(0xfefefe)] [StringValue("White2")] White2,
    }
}
