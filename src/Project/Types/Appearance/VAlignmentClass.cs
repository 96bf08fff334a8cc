using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Appearance
{
    // Reimplementation of LibFactory.EnumHelper that doesn't need it
    internal static class VAlignmentExtensions
    {
        public static string GetStringValue( this VAlignment a )
        {
            StringValueAttribute[] b = a.GetType().
                GetField( a.ToString() ).
                GetCustomAttributes( typeof( StringValueAttribute ), false )
                as StringValueAttribute[];
            // A member lacking the attribute returns an empty string rather than throwing.
            if( b.Length > 0 ) return b[0].Value;
            return "";
        }
    }

    internal class VAlignmentClass
    {
        public static bool TryParse( string v, out VAlignment res )
        {
            // Exact, case-sensitive match on the display string; "top" or " Top" will not parse.
            foreach( VAlignment b in Enum.GetValues(
                typeof( VAlignment ) ) )
            {
                if( b.GetStringValue() == v )
                {
                    res = b;
                    return true;
                }
            }

            // Unlike the other lists, the failure default here is Center, not the first member.
            res = VAlignment.Center;
            return false;
        }
    }
}
