using System;
using System.Drawing;
using System.Linq;
using EVRALIX.DataConverters;
using EVRALIX.Enums;
using EVRALIX.Project.Diagnostics;

#pragma warning disable CA1062
#pragma warning disable CA1822

namespace EVRALIX.Draw
{
    internal class ColorValueAttribute : Attribute
    {
        public Color ColorValue { get; protected set; }

        public ColorValueAttribute(int s)
        {
            // Forces alpha to 255, so attribute values are given as 0xRRGGBB only.
            ColorValue = Color.FromArgb(s | unchecked((int)0xFF000000));
        }
    }

    internal class DefaultColors
    {
        public static Color Session => Colors.Session.ToColor();

        public static Color DarkSession => Colors.DarkSession.ToColor();

        public static Color Good => Colors.Good.ToColor();

        public static Color Covered => Colors.Covered.ToColor();

        public static Color Interference => Colors.Interference.ToColor();

        public static Color PartiallyGood => Colors.PartiallyGood.ToColor();

        public static Color PrimarySuspect => Colors.PrimarySuspect.ToColor();

        public static Color SecondarySuspect => Colors.SecondarySuspect.ToColor();

        public static Color Isolated => Colors.Isolated.ToColor();

        /// <summary>
        /// Same colour as Isolated, so the two cannot be told apart.
        /// </summary>
        public static Color IsolatedWithin => Colors.Isolated.ToColor();

        public static Color Location => Colors.Location.ToColor();

        public static Color Stimuli => Colors.Stimuli.ToColor();

        public static Color SelectionBackgroundColor => Colors.Session.ToColor();

        public static Color SelectionForegroundColor => Color.White;

        public static Color Object => Colors.Stimuli.ToColor();

        public static Color AnnoObjectSession => Colors.AnnoObjectSession.ToColor();

        public static Color ControlBackground => Color.FromArgb(109, 109, 109);

        public static Color AssemblyGrip => Colors.AssemblyGrip.ToColor();

        public static Color ComponentGrip => Colors.Covered.ToColor();

        public static Color DrawingBackground => Color.FromArgb(167, 167, 167);

        public static Color RelatedNet => Colors.RelatedNet.ToColor();

        /// <summary>The fill an association has under the mouse (the association default, Gold).</summary>
        public static Color MouseInside => Colors.Gold.ToColor();
    }

    /// <summary>Colours of a drawing put on paper.</summary>
    internal static class PrintingColors
    {
        public static Color DrawingBackground => Color.White;
    }

    internal static class ColorsExtensions
    {
        public static Color Black => Colors.Black.ToColor();

        public static Color WithAlpha( this Color color, byte alpha)
        {
            return Color.FromArgb(alpha, color.R, color.G, color.B);
        }
        public static Color WithDefaultAlpha(this Color color)
        {
            // This keeps the colour and sets alpha 255; e.g. (10, 20, 30) stays
            // (10, 20, 30).
            return WithAlpha(color, 0xFF);
        }


        public static Color InvertWithAlpha(this Color color, byte alpha)
        {
            // Bitwise NOT on a byte gives 255 minus the channel.
            var red   = (byte)(~color.R);
            var green = (byte)(~color.G);
            var blue  = (byte)(~color.B);
            return Color.FromArgb(alpha, red, green, blue);
        }

        public static Color ToColor( this Colors colors )
        {
            // Looks up the enum field by name, so a value with no named member makes GetField
            // return null.
            ColorValueAttribute[] attributes = (ColorValueAttribute[])
                                               typeof( Colors ).GetField( colors.ToString() ).GetCustomAttributes( typeof( ColorValueAttribute ),  true );

            if(attributes.Length == 0)
            {
                // Members without a ColorValue attribute fall back to light grey (225, 225, 225).
                return Color.FromArgb(0xE1, 0xE1, 0xE1);
            }

            return attributes[ 0 ].ColorValue;
        }
        public static string GetStringValue(this Colors colors)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])
                                               typeof( Colors ).GetField( colors.ToString() ).GetCustomAttributes( typeof( StringValueAttribute ),  true );

            if (attributes.Length == 0)
            {
                return "";
            }

            return attributes[ 0 ].StringValue;
        }

        /// <summary>
        /// Parses a color given as a number, as "R-G-B" or as the name of a predefined color.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static Color ParseColor( this string str )
        {
            if( str == null || str.Length == 0 )
            {
                return Color.Black;
            }

            // A plain number (a leading minus is its sign, as ToArgb writes opaque colours) is read
            // as a packed ARGB int, so "16711680" has alpha 0 and is fully transparent.
            if(str.IndexOf( '-', 1 ) < 0)
            {
                if( int.TryParse( str, out var arg ) )
                {
                    return Color.FromArgb( arg );
                }
            }

            var split = str.Split( new[] { '-' } );

            // Extra parts after the third are ignored; "10-20-30-40" gives (10, 20, 30). Channels
            // outside 0..255 throw from FromArgb.
            if(split.Length >= 3)
            {
                int[]  c   = new int[ 3 ];
                bool isError = false;
                for( int i = 0; i < 3; ++i )
                {
                    if(int.TryParse( split[ i ], out c[ i ] ) == false)
                    {
                        isError = true;
                        break;
                    }
                }

                if( !isError )
                {
                    return Color.FromArgb( c[ 0 ], c[ 1 ], c[ 2 ] );
                }
            }

            var colors = typeof( Colors );
            if (Enum.IsDefined( colors, str ))
            {
                return ( (Colors) Enum.Parse( colors, str ) ).ToColor();
            }

            // A name written by GetColorName matches exactly above; otherwise the first enum name
            // (in declaration order) that contains the text. The match is case sensitive.
            foreach (var enumeration in colors.GetEnumNames())
            {
                if (enumeration.Contains( str ))
                {
                    return ( (Colors) Enum.Parse(colors, enumeration) ).ToColor();
                }
            }

            return Color.Black;
        }

        /// <summary>
        /// Lighten the specified value by multiplying the R,G,B values by (5 + lightenAmount) / 5
        /// </summary>
        /// <param name="color"></param>
        /// <param name="lightenAmount"></param>
        /// <returns>Returns a value that has been shifted lighter, limited to 255 per channel</returns>
        public static Color Lighten( this Color color, int lightenAmount )
        {
            // Scales each channel by (5 + amount) / 5 with integer division; e.g. 100 with amount
            // 1 gives 120. A negative amount below -5 makes channels negative and FromArgb throws.
            int r = (color.R * (5 + lightenAmount)) / 5; if(r > 255) { r = 255; }
            var g = (color.G * (5 + lightenAmount)) / 5; if(g > 255) { g = 255; }
            var b = (color.B * (5 + lightenAmount)) / 5; if(b > 255) { b = 255; }

            return Color.FromArgb( r,g,b );
        }

        /// <summary>
        /// Darken the specified value by multiplying the R,G,B values by (5 - darkenAmount) / 5
        /// </summary>
        /// <param name="color"></param>
        /// <param name="darkenAmount"></param>
        /// <returns>Returns a value that has been shifted darker, limited to 0 per channel</returns>
        public static Color Darken(this Color color, int darkenAmount)
        {
            // With amount 5 the result is black; amounts above 5 are clamped to 0, while a
            // negative amount can push channels past 255 and throw.
            int r = (color.R * (5 - darkenAmount)) / 5; if (r < 0) { r = 0; }
            var g = (color.G * (5 - darkenAmount)) / 5; if (g < 0) { g = 0; }
            var b = (color.B * (5 - darkenAmount)) / 5; if (b < 0) { b = 0; }

            return Color.FromArgb(r, g, b);
        }

        public static int GetLuminance(this Color color)
        {
            // Weighted sum of the channels, range 0..255; e.g. pure green gives 149.
            return (int)((color.R * 0.299) + (color.G * 0.587) + (color.B * 0.114));
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string GetColorName(this Color color)
        {
            var colors = typeof(Colors);

            foreach (var enumeration in colors.GetEnumNames())
            {
                // Compares by Color equality, which also compares names and known-colour state, so
                // a colour read from a number may not match an equal-looking enum colour.
                if (((Colors)Enum.Parse(colors, enumeration)).ToColor() == color)
                {
                    return enumeration;
                }
            }

            // Falls back to the "R-G-B" form, which ParseColor reads back; alpha is dropped.
            return $"{color.R}-{color.G}-{color.B}";
        }

        #region HSV
        /// <summary>
        /// Converts an HSL color value into RGB.
        /// </summary>
        /// <param name="h">The Hue value, in degrees.</param>
        /// <param name="s">The saturation value.</param>
        /// <param name="l">The lumanance.</param>
        /// <returns></returns>
        public static Color FromHsl(float h, float s, float l)
        {
            float red = 0.0f;
            float green = 0.0f;
            float blue = 0.0f;

            // Standard HSL to RGB: s and l are expected in 0..1 and h in degrees 0..360; e.g. h=0,
            // s=1, l=0.5 gives chroma 1 and pure red.
            float chroma = (1.0f - Math.Abs(2.0f * l - 1.0f)) * s;
            float match = l - chroma / 2.0f;
            float second = chroma * (1.0f - Math.Abs(h / 60.0f % 2.0f - 1.0f));

            // A hue outside 0..360 matches no branch and yields the grey level of match alone.
            if (0.0f <= h && h < 60.0f)
            {
                red = chroma;
                green = second;
            }
            else if (60.0f <= h && h < 120.0f)
            {
                red = second;
                green = chroma;
            }
            else if (120.0f <= h && h < 180.0f)
            {
                green = chroma;
                blue = second;
            }
            else if (180.0f <= h && h < 240.0f)
            {
                green = second;
                blue = chroma;
            }
            else if (240.0f <= h && h < 300.0f)
            {
                red = second;
                blue = chroma;
            }
            else if (300.0f <= h && h < 360.0f)
            {
                red = chroma;
                blue = second;
            }

            red = (red + match) * 255.0f;
            green = (green + match) * 255.0f;
            blue = (blue + match) * 255.0f;

            // Truncation rather than rounding can give a channel one below the exact value.
            return Color.FromArgb((int)red, (int)green, (int)blue);
        }

        /// <summary>
        /// Raises the lightness of a color by (128 + dimOrIntensify) / 128, limited to 0..1
        /// </summary>
        /// <param name="color"></param>
        /// <param name="dimOrIntensify"></param>
        /// <returns></returns>
        public static Color IncreaseLightness(this Color color, int dimOrIntensify)
        {
            // GetBrightness returns HSL lightness, so this scales lightness; e.g. 0.5 with +64
            // gives 0.75.
            float newBrightness = (color.GetBrightness() * (128.0f + dimOrIntensify)) / 128.0f;
            if (newBrightness > 1.0f)
            {
                newBrightness = 1.0f;
            }
            if (newBrightness < 0.0f)
            {
                newBrightness = 0.0f;
            }

            return FromHsl(color.GetHue(), color.GetSaturation(), newBrightness);
        }

        /// <summary>
        /// Lowers the lightness of a color by (128 - dimOrIntensify) / 128, limited to 0..1
        /// </summary>
        /// <param name="color"></param>
        /// <param name="dimOrIntensify"></param>
        /// <returns></returns>
        public static Color DecreaseLightness(this Color color, int dimOrIntensify)
        {
            // With 128 the lightness becomes 0 (black); values above 128 are clamped to 0.
            float newBrightness = (color.GetBrightness() * (128.0f - dimOrIntensify)) / 128.0f;
            if (newBrightness > 1.0f)
            {
                newBrightness = 1.0f;
            }
            if (newBrightness < 0.0f)
            {
                newBrightness = 0.0f;
            }

            return FromHsl(color.GetHue(), color.GetSaturation(), newBrightness);
        }
        #endregion
    }
}
#pragma warning restore CA1822
#pragma warning restore CA1062
