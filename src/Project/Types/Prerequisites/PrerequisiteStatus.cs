/*
 * Maps PrequisiteStatus values to and from the text in their StringValue attributes; TryParse
 * calls the reflection-based extension on each enum value until one matches the input exactly.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
    // Reimplementation of LibFactory.EnumHelper that doesn't need it
    internal static class PrequisiteStatusExtensions
    {
        public static string GetStringValue( this PrequisiteStatus a )
        {
            // The attribute sits on the enum field, so the field is fetched by the member name
            // that ToString returns.
            StringValueAttribute[] b = a.GetType().
                GetField( a.ToString() ).
                GetCustomAttributes( typeof( StringValueAttribute ), false )
                as StringValueAttribute[];
            if( b.Length > 0 ) return b[0].Value;
            return "";
        }
    }

    internal class PrequisiteStatusClass
    {
        public static bool TryParse( string v, out PrequisiteStatus res )
        {
            foreach( PrequisiteStatus b in Enum.GetValues(
                typeof( PrequisiteStatus ) ) )
            {
                if( b.GetStringValue() == v )
                {
                    res = b;
                    return true;
                }
            }
            
            // With no match, res is set to NotSatisifed and the result is false.
            res = PrequisiteStatus.NotSatisifed;
            return false;
        }
    }
}
