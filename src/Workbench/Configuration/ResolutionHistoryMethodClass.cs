using EVRALIX.Enums;
using System;
using System.Linq;

namespace EVRALIX.Workbench.Configuration
{
    /// <summary>
    /// Extends <see cref="ResolutionHistoryMethod"/> enums with new functionality.
    /// </summary>
    internal static class ResolutionHistoryMethodExtensions
    {
        /// <summary>
        /// Gets the display value associated with a given enum.
        /// </summary>
        /// <param name="value">The Enum with which to retrieve the display value from.</param>
        /// <returns><see cref="string"/> representation of the parameter value.</returns>
        public static string GetDisplayValue ( this ResolutionHistoryMethod value )
        {
            // The lookup goes through the field named by ToString, so it reads the attribute on
            // that named enum member.
            DisplayValueAttribute[] attributes = ( DisplayValueAttribute[] ) value
                .GetType()
                .GetField( value.ToString() )
                .GetCustomAttributes( typeof( DisplayValueAttribute ), true );
            // A member without DisplayValueAttribute shows as an empty string, not its name.
            return attributes.Length > 0 ? attributes[0].DisplayValue : string.Empty;
        }
    }

    /// <summary>
    /// Returns a <see cref="ResolutionHistoryMethod"/> based on the specified <see cref="string"/> parameter.
    /// </summary>
    internal class ResolutionHistoryMethodClass
    {   
        /// <summary>
        /// Returns the method whose name matches the string that is passed in.
        /// </summary>
        /// <param name="input">The name of the method to retrieve as a Enum.</param>
        public static ResolutionHistoryMethod FindResolutionHistoryMethod ( string input )
        {
            // Enum.GetValues orders members by underlying value, so if two members share a value,
            // the first in that order is returned.
            foreach ( ResolutionHistoryMethod value in Enum.GetValues( typeof( ResolutionHistoryMethod ) ) )
            {
                // The comparison is ordinal and case-sensitive, and it matches the member name
                // rather than any display text.
                if ( value.ToString() == input )
                {
                    return value;
                }
            }
            // Input that matches no name, including null, falls back to the member whose
            // underlying value is 1. There is no error.
            return ( ResolutionHistoryMethod ) 1;
        }
    }

    internal class SortSuspectsBy
    {
    }

    /// <summary>
    /// Extends <see cref="SortOrder"/> enums with new functionality.
    /// </summary>
    internal static class SortOrderExtensions
    {
        /// <summary>
        /// Gets the string value associated with a given enum.
        /// </summary>
        /// <param name="value">The Enum with which to retrieve the string value from.</param>
        /// <returns><see cref="string"/> representation of the parameter value.</returns>
        public static string GetStringValue ( this SortOrder value )
        {
            // The stored text comes from StringValueAttribute rather than the member name, so
            // renaming a member keeps stored settings readable.
            StringValueAttribute[] attributes = ( StringValueAttribute[] ) value
                .GetType()
                .GetField( value.ToString() )
                .GetCustomAttributes( typeof( StringValueAttribute ), true );
            // Members without StringValueAttribute map to an empty string. An empty input then
            // matches the first of them.
            return attributes.Length > 0 ? attributes[0].StringValue : string.Empty;
        }
    }

    /// <summary>
    /// Returns a <see cref="SortOrder"/> based on the specified <see cref="string"/> parameter.
    /// </summary>
    internal class SortOrderByClass
    {
        /// <summary>
        /// Returns the sort order whose string value matches the string that is passed in.
        /// </summary>
        /// <param name="input">The string value to convert to its enum equivalant.</param>
        public static SortOrder FindSortOrderByString ( string input )
        {
            foreach ( SortOrder value in Enum.GetValues( typeof( SortOrder ) ) )
            {
                // The input is compared against the attribute text, so it must be the exact stored
                // string and not the display text or member name.
                if ( value.GetStringValue() == input )
                {
                    return value;
                }
            }
            // Unmatched or null input returns the member whose underlying value is 1.
            return ( SortOrder ) 1;
        }
    }

    /// <summary>
    /// Extends <see cref="SortTestsBy"/> enums with new functionality.
    /// </summary>
    internal static class SortTestsByExtensions
    {
        /// <summary>
        /// Gets the string value associated with a given enum.
        /// </summary>
        /// <param name="value">The Enum with which to retrieve the string value from.</param>
        /// <returns><see cref="string"/> representation of the parameter value.</returns>
        public static string GetStringValue ( this SortTestsBy value )
        {
            // Stored text comes from StringValueAttribute, so it stays separate from both the
            // member name and the display text.
            StringValueAttribute[] attributes = ( StringValueAttribute[] ) value
                .GetType()
                .GetField( value.ToString() )
                .GetCustomAttributes( typeof( StringValueAttribute ), true );
            return attributes.Length > 0 ? attributes[0].StringValue : string.Empty;
        }

        /// <summary>
        /// Gets the display value associated with a given enum.
        /// </summary>
        /// <param name="value">The Enum with which to retrieve the display value from.</param>
        /// <returns><see cref="string"/> representation of the parameter value.</returns>
        public static string GetDisplayValue ( this SortTestsBy value )
        {
            // The display text is read from a different attribute than the stored text, so the two
            // can differ per member.
            DisplayValueAttribute[] attributes = ( DisplayValueAttribute[] ) value
                .GetType()
                .GetField( value.ToString() )
                .GetCustomAttributes( typeof( DisplayValueAttribute ), true );
            return attributes.Length > 0 ? attributes[0].DisplayValue : string.Empty;
        }
    }

    /// <summary>
    /// Returns a <see cref="SortTestsBy"/> based on the specified <see cref="string"/> parameter.
    /// </summary>
    internal class SortTestsByClass
    {
        /// <summary>
        /// Returns the sort criterion whose string value matches the string that is passed in.
        /// </summary>
        /// <param name="input">The string value to convert to its enum equivalant.</param>
        public static SortTestsBy FindSortTestsByString ( string input )
        {
            foreach ( SortTestsBy value in Enum.GetValues( typeof( SortTestsBy ) ) )
            {
                // Only the StringValue text is compared, ordinally. Display text passed here never
                // matches.
                if ( value.GetStringValue() == input )
                {
                    return value;
                }
            }
            // Any unmatched input, including null, falls back to the member whose underlying value
            // is 1.
            return ( SortTestsBy ) 1;
        }
    }
}
