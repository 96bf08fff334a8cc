/*
 * Maps the project's result-related enums to and from text stored in attributes on their members,
 * and holds a small set of publishing flags. Each static extension class reads a StringValue,
 * Description or DisplayValue attribute by reflection and returns an empty string when the member
 * has none. Each companion class reverses that lookup by scanning the enum's members for the first
 * whose text equals the input. When nothing matches, the lookup falls back to a fixed member
 * chosen per enum, so unknown text yields that member rather than an error.
 */
using System;
using System.Windows.Forms;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Controls;
using Telerik.WinControls.UI;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
    #region Enumerations
    static class IDMatchTypeExtensions
    {
        public static string GetStringValue(this IDMatchType a)
        {
            // The field is found by the member's name from ToString, so the value must be a named
            // member; a number cast to the enum has no field of that name to read.
            StringValueAttribute[] attributes = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);

            // If more than one attribute is returned, only the first one's text is used.
            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        public static string GetDescription(this IDMatchType a)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true);

            return attributes.Length > 0 ? attributes[0].Description : "";
        }

        /// <summary>
        /// Exactly and AtLeast map to the MatchType members of the same name; any other IDMatchType
        /// member becomes MatchType.Exactly.
        /// </summary>
        public static MatchType ToMatchType(this IDMatchType a)
        {
            if (a == IDMatchType.Exactly)
                return MatchType.Exactly;
            else if (a == IDMatchType.AtLeast)
                return MatchType.AtLeast;
            else
                return MatchType.Exactly;
        }
    }

    class IDMatchTypeClass
    {
        public static IDMatchType FromStringValue(string a)
        {
            
            // Enum.GetValues yields members in order of their underlying values, so when two
            // members carry the same text, the one with the lower value is returned.
            foreach (IDMatchType m in Enum.GetValues(typeof(IDMatchType)))
            {
                if (a == m.GetStringValue()) return m;
            }
            // Unmatched text, including null, resolves to Exactly; an empty input instead matches
            // the first member without a StringValue attribute.
            return IDMatchType.Exactly;
        }

        public static IDMatchType FromDescription(string a)
        {
            // Same scan as FromStringValue, but compared against each member's Description, so the
            // two lookups can disagree for a given string.
            foreach (IDMatchType m in Enum.GetValues(typeof(IDMatchType)))
            {
                if (a == m.GetDescription()) return m;
            }
            return IDMatchType.Exactly;
        }
    }
    #endregion

    #region Results Publising Options
    /// <summary>
    /// Three independent flags with no defaults; the constructor requires all three, and the public
    /// setters let callers change them later.
    /// </summary>
    public class ResultsPubOptions
    {
        #region Data Model
        public bool IncludeUUT { get; set; }              // UUT XML file
        public bool IncludeTestLimits { get; set; }       // Test Limits XML file
        public bool IncludeResultsBy { get; set; }        // Each result - Run-by and Run-time
        #endregion

        #region Constructor
        public ResultsPubOptions(bool includeUUT, bool includeTestLimits, bool includeResultsBy)
        {
            this.IncludeUUT = includeUUT;
            this.IncludeTestLimits = includeTestLimits;
            this.IncludeResultsBy = includeResultsBy;
        }
        #endregion
    }
    #endregion

    #region Reference Types
    static class ResultsReferenceTypeExtensions
    {
        public static string GetStringValue(this ResultsReferenceType a)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
            
            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        public static string GetDisplayValue(this ResultsReferenceType a)
        {
            // DisplayValue text is kept apart from StringValue, so the reverse lookup below only
            // understands the StringValue form.
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), true);
            
            return attributes.Length > 0 ? attributes[0].DisplayValue : "";
        }
    }

    /// <summary>
    /// Any text that matches no member becomes Filename.
    /// </summary>
    class ResultsReferenceTypeClass
    {
        //To convert string to ResultsReferenceType enum
        public static ResultsReferenceType FromStringValue(string a)
        {
            foreach (ResultsReferenceType m in Enum.GetValues(typeof(ResultsReferenceType)))
            {
                // The == comparison is ordinal and case-sensitive, so text differing only in case
                // falls through to the Filename fallback.
                if (a == m.GetStringValue()) return m;
            }
            return ResultsReferenceType.Filename;
        }
    }
    #endregion

    #region Match Types
    static class MatchTypeExtensions
    {
        public static string GetStringValue(this MatchType a)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);

            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        public static string GetDescription(this MatchType a)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true);

            return attributes.Length > 0 ? attributes[0].Description : "";
        }
    }

    class MatchTypeClass
    {
        public static MatchType FromStringValue(string a)
        {
            // Members are scanned in underlying-value order and the first exact StringValue match
            // wins.
            foreach (MatchType m in Enum.GetValues(typeof(MatchType)))
            {
                if (a == m.GetStringValue()) return m;
            }
            // Unmatched text resolves to Exactly, the same fallback IDMatchTypeClass uses.
            return MatchType.Exactly;
        }

        public static MatchType FromDescription(string a)
        {
            foreach (MatchType m in Enum.GetValues(typeof(MatchType)))
            {
                if (a == m.GetDescription()) return m;
            }
            return MatchType.Exactly;
        }
    }
    #endregion

    #region Results
    static class ResultExtensions
    {
        public static string GetStringValue(this Result a)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);

            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        /// <summary>
        /// True only for Failed and Failed_Marginal.
        /// </summary>
        public static bool HasAlternateOutcome(this Result a)
        {
            return (a == Result.Failed || a == Result.Failed_Marginal);
        }

        /// <summary>
        /// Accepts the two members above plus Passed, so every result for which HasAlternateOutcome
        /// is true also passes this check.
        /// </summary>
        public static bool IsAlternateOutcome(this Result a)
        {
            return (a == Result.Failed || a == Result.Failed_Marginal || a == Result.Passed); ;
        }
    }

    class ResultClass
    {
        public static Result FromStringValue(string a)
        {
            foreach (Result m in Enum.GetValues(typeof(Result)))
            {
                if (a == m.GetStringValue()) return m;
            }
            // Unmatched text resolves to InProcess, so a misspelled result string reads as
            // InProcess rather than raising an error.
            return Result.InProcess;
        }
    }
    #endregion

    #region Test Limits
    static class TestLimitTypeExtensions
    {
        public static string GetStringValue(this TestLimitType a)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);

            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        /// <summary>
        /// Reads the DisplayValue attribute the same way GetStringValue reads StringValue,
        /// returning an empty string when it is absent.
        /// </summary>
        public static string GetDisplayValue(this TestLimitType a)
        {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), true);
            
            return attributes.Length > 0 ? attributes[0].DisplayValue : "";
        }
    }

    class TestLimitTypeClass
    {
        public static TestLimitType FromStringValue(string a)
        {
            foreach (TestLimitType m in Enum.GetValues(typeof(TestLimitType)))
            {
                if (a == m.GetStringValue()) return m;
            }
            // Text matching no member's StringValue resolves to AlphaNumeric.
            return TestLimitType.AlphaNumeric;
        }
    }
    #endregion
}
