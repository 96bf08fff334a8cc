/*
 * Converts between the project's StreamType and the TX Text Control StreamType by casting, maps
 * text to a StreamType and a StreamType to a display name, and tests a value against a bit mask.
 * Every constant is read at call time from StringResolver and ResourceArrays, and the value
 * ParseStreamType falls back to is the one HasExtendedFlags treats specially.
 */
using System.Text;
using TXTextControl;

namespace EVRALIX.Project.Text
{
    internal static class StreamTypeExtensions
    {
        /// <summary>
        /// Both casts keep the underlying integer, so the two enums must use matching numbers; an
        /// integer with no member still converts.
        /// </summary>
        public static TXTextControl.StreamType ToStreamType(this StreamType value) => (TXTextControl.StreamType)value;
        public static StreamType ToStreamType(this TXTextControl.StreamType value) => (StreamType)value;

        /// <summary>
        /// Checks run in order and the first equal text wins; null or unmatched text gets the final
        /// default. Two texts map to the same element, so they give the same value.
        /// </summary>
        public static StreamType ParseStreamType(string text)
        {
            if (text == StringResolver.GetString(96808)) return (StreamType)ResourceArrays.GetInt32Element(11);
            if (text == StringResolver.GetString(94224)) return (StreamType)ResourceArrays.GetInt32Element(315);
            if (text == StringResolver.GetString(96795)) return (StreamType)ResourceArrays.GetInt32Element(20);
            if (text == StringResolver.GetString(91497)) return (StreamType)ResourceArrays.GetInt32Element(15);
            if (text == StringResolver.GetString(91414)) return (StreamType)ResourceArrays.GetInt32Element(20);
            if (text == StringResolver.GetString(91753)) return (StreamType)ResourceArrays.GetInt32Element(312);
            if (text == StringResolver.GetString(91409)) return (StreamType)ResourceArrays.GetInt32Element(25);
            if (text == StringResolver.GetString(91399)) return (StreamType)ResourceArrays.GetInt32Element(0);
            return (StreamType)ResourceArrays.GetInt32Element(316);
        }

        public static string GetDisplayName(this StreamType value)
        {
            int code = (int)value;
            int first = ResourceArrays.GetInt32Element(0);
            // The first three cases are offsets from the base element: base plus 3 picks the third
            // name, while base plus 2 has no case of its own here.
            if (code == first) return StringResolver.GetString(86340);
            if (code == first + 1) return StringResolver.GetString(87756);
            if (code == first + 3) return StringResolver.GetString(88895);
            if (code == ResourceArrays.GetInt32Element(25)) return StringResolver.GetString(77460);
            if (code == ResourceArrays.GetInt32Element(63)) return StringResolver.GetString(77478);
            if (code == ResourceArrays.GetInt32Element(11)) return StringResolver.GetString(87584);
            if (code == ResourceArrays.GetInt32Element(15)) return StringResolver.GetString(86519);
            if (code == ResourceArrays.GetInt32Element(218)) return StringResolver.GetString(77787);
            if (code == ResourceArrays.GetInt32Element(208)) return StringResolver.GetString(89080);
            if (code == ResourceArrays.GetInt32Element(312)) return StringResolver.GetString(85519);
            if (code == ResourceArrays.GetInt32Element(315)) return StringResolver.GetString(77512);
            if (code == ResourceArrays.GetInt32Element(230)) return StringResolver.GetString(84726);
            if (code == ResourceArrays.GetInt32Element(316)) return StringResolver.GetString(84730);
            // Any unmatched code, including an integer cast to the enum, gets this fallback name.
            return StringResolver.GetString(76797);
        }

        public static bool HasExtendedFlags(this StreamType value)
        {
            // For the parse default the mask is skipped and the result depends only on whether
            // element 1 is nonzero.
            if ((int)value != ResourceArrays.GetInt32Element(316))
            {
                // The comparison is strict, so a masked value equal to element 1 returns false.
                return ((int)value & ResourceArrays.GetInt32Element(317)) > ResourceArrays.GetInt32Element(1);
            }
            return ResourceArrays.GetInt32Element(1) != 0;
        }
    }
}
