/*
 * Converts PrequisiteScope values to and from the text in their StringValue attributes: the
 * extension reads the attribute by reflection, and TryParse compares each enum value's text with
 * the input.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
    // Reimplementation of LibFactory.EnumHelper that doesn't need it
    internal static class PrequisiteScopeExtensions
    {
        public static string GetStringValue( this PrequisiteScope a )
        {
            StringValueAttribute[] b = a.GetType().
                GetField( a.ToString() ).
                GetCustomAttributes( typeof( StringValueAttribute ), false )
                as StringValueAttribute[];
            if( b.Length > 0 )
                return b[0].Value;
            return "";
        }
    }

    internal class PrequisiteScopeClass
    {
        public static bool TryParse( string v, out PrequisiteScope res )
        {
            foreach( PrequisiteScope b in Enum.GetValues(
                typeof( PrequisiteScope ) ) )
            {
                // The comparison is ordinal and case-sensitive, and the first value in
                // Enum.GetValues order wins.
                if( b.GetStringValue() == v )
                {
                    res = b;
                    return true;
                }
            }

            // The out parameter must be assigned, so ThisSystem is the fallback whenever false is
            // returned.
            res = PrequisiteScope.ThisSystem;
            return false;
        }
    }
}
