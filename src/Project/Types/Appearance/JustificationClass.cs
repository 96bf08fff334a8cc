using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Appearance
{
    // Reimplementation of LibFactory.EnumHelper that doesn't need it
    internal static class JustificationExtensions
    {
        public static string GetStringValue( this Justification a )
        {
            // Reflection reads the StringValue attribute of the enum field named after this value.
            StringValueAttribute[] b = a.GetType().
                GetField( a.ToString() ).
                GetCustomAttributes( typeof( StringValueAttribute ), false )
                as StringValueAttribute[];
            if( b.Length > 0 ) return b[0].Value;
            return "";
        }
    }

    internal static class JustificationClass
    {
        public static bool TryParse( string v, out Justification res )
        {
            foreach( Justification b in Enum.GetValues(
                typeof( Justification ) ) )
            {
                // Exact, case-sensitive match; the display strings must stay unique for parsing to
                // be unambiguous.
                if( b.GetStringValue() == v )
                {
                    res = b;
                    return true;
                }
            }

            // Unknown input falls back to Left and returns false.
            res = Justification.Left;
            return false;
        }
    }
}
