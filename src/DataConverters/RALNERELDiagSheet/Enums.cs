/*
 * Turns loosely formatted text into one of several source and format enums used when reading a
 * diagnostic sheet, and reads back the text attached to each enum member. The text can be either a
 * member name or a numeric code. Each static class handles a single enum, pairing one TryParse
 * method with two extension methods. Every TryParse first passes its input through
 * EVRALIXStringExtensions.CheckEnum and then matches the result exactly against a fixed list of
 * names and numeric aliases. The value readers find the member's field by reflection and return
 * the first StringValueAttribute or DisplayValueAttribute value, or an empty string. No state is
 * shared, so calls can come in any order.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.RALNERELDiagSheet
{

    /// <summary>
    /// Parses and reads attributes for ProcedureTitleSource. A top-level class with no access
    /// modifier is internal, so these extension methods are visible only inside this assembly.
    /// </summary>
    static class ProcedureTitleSourceClass
    {
        /// <summary>
        /// Matches the CheckEnum result against six names, each with its own numeric alias. For
        /// example, both "18" and "FC2_EXECTI_SHORTDESC" set r to FC2_EXECTI_SHORTDESC and return
        /// true. The comparison is exact and case-sensitive, so input matches only in the form
        /// CheckEnum returns it.
        /// </summary>
        public static Boolean TryParseTitleSource(String s, out ProcedureTitleSource r)
        {
            // fix our string first and then test the fixed string
            // this allows us to check for the integer as well
            s = EVRALIXStringExtensions.CheckEnum(s);

            // A string switch compares ordinally and sends null to default. If CheckEnum yields
            // null, the parse therefore fails rather than throwing.
            switch (s)
            {
                case "PD_TITLE":
                case "0":
                    r = ProcedureTitleSource.PD_TITLE;
                    return (true);
                case "POD_PROCEDURE_NAME":
                case "1":
                    r = ProcedureTitleSource.POD_PROCEDURE_NAME;
                    return (true);
                case "POD_QUERY":
                case "2":
                    r = ProcedureTitleSource.POD_QUERY;
                    return (true);
                case "FC2_EXECTI_SHORTDESC":
                case "18":
                    r = ProcedureTitleSource.FC2_EXECTI_SHORTDESC;
                    return (true);
                case "FC1_EXECTI_SHORTDESC":
                case "20":
                    r = ProcedureTitleSource.FC1_EXECTI_SHORTDESC;
                    return (true);
                case "FC_SHORTDESC":
                case "22":
                    r = ProcedureTitleSource.FC_SHORTDESC;
                    return (true);
                // On failure r is Blank, so a caller that ignores the return value still gets
                // Blank rather than a real title source.
                default:
                    r = ProcedureTitleSource.Blank;
                    return (false);
            }
        }
        /// <summary>
        /// value.ToString() gives the member name, GetField finds the matching static field, and
        /// the first StringValueAttribute's Value is returned, or an empty string when none is
        /// attached. The value must be a named member. A number cast to the enum with no matching
        /// name makes ToString return digits, GetField return null, and the call throw
        /// NullReferenceException.
        /// </summary>
        public static String TitleSourceStringValue(this ProcedureTitleSource value)
        {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
        /// <summary>
        /// Uses the same reflection lookup as TitleSourceStringValue but reads
        /// DisplayValueAttribute, so one member can carry different stored and display text.
        /// Passing false to GetCustomAttributes ignores inherited attributes.
        /// </summary>
        public static String TitleSourceDisplayValue(this ProcedureTitleSource value)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
    }


    /// <summary>
    /// Parses and reads attributes for ProcedureAuthorSource, built the same way as the
    /// title-source class.
    /// </summary>
    static class ProcedureAuthorSourceClass
    {
        /// <summary>
        /// Accepts four names, with numeric aliases 0, 1, 2 and 18. For example, "1" sets r to
        /// POD_AUTHOR_NAME and returns true, while "3" or "19" reaches default.
        /// </summary>
        public static Boolean TryParseAuthorSource(String s, out ProcedureAuthorSource r)
        {
            // fix our string first and then test the fixed string
            // this allows us to check for the integer as well
            s = EVRALIXStringExtensions.CheckEnum(s);

            switch (s)
            {
                case "PD_AUTHORED_BY":
                case "0":
                    r = ProcedureAuthorSource.PD_AUTHORED_BY;
                    return (true);
                case "POD_AUTHOR_NAME":
                case "1":
                    r = ProcedureAuthorSource.POD_AUTHOR_NAME;
                    return (true);
                case "POD_INVALID_TO_NAME":
                case "2":
                    r = ProcedureAuthorSource.POD_INVALID_TO_NAME;
                    return (true);
                case "EDR_AUTH_NAME":
                case "18":
                    r = ProcedureAuthorSource.Blank;
                    return (true);
                // Unrecognised input sets r to Blank and returns false.
                default:
                    r = ProcedureAuthorSource.Blank;
                    return (false);
            }
        }
        /// <summary>
        /// Returns the first StringValueAttribute text on the member's field, or an empty string. A
        /// value with no member name would leave GetField returning null.
        /// </summary>
        public static String AuthorSourceStringValue(this ProcedureAuthorSource value)
        {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
        /// <summary>
        /// Works like AuthorSourceStringValue but reads DisplayValueAttribute instead.
        /// </summary>
        public static String AuthorSourceDisplayValue(this ProcedureAuthorSource value)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
    }


    /// <summary>
    /// Parses and reads attributes for ProcedureFCSource, built the same way as the other source
    /// classes in this namespace.
    /// </summary>
    static class ProcedureFCSourceClass
    {
        /// <summary>
        /// Aliases here are 0, 1, 2, 18 and 20; for example, "CASE_FC" or "2" gives CASE_FC with
        /// true. The numbers are compared as text, so "02" matches only if CheckEnum turns it into
        /// "2".
        /// </summary>
        public static Boolean TryParseFCSource(String s, out ProcedureFCSource r)
        {
            // fix our string first and then test the fixed string
            // this allows us to check for the integer as well
            s = EVRALIXStringExtensions.CheckEnum(s);

            switch (s)
            {
                case "FC2":
                case "0":
                    r = ProcedureFCSource.FC2;
                    return (true);
                case "FC1":
                case "1":
                    r = ProcedureFCSource.FC1;
                    return (true);
                case "CASE_FC":
                case "2":
                    r = ProcedureFCSource.CASE_FC;
                    return (true);
                case "EDR_FC2":
                case "18":
                    r = ProcedureFCSource.EDR_FC2;
                    return (true);
                case "EDR_FC1":
                case "20":
                    r = ProcedureFCSource.Blank;
                    return (true);
                // Any other text returns false with r set to Blank.
                default:
                    r = ProcedureFCSource.Blank;
                    return (false);
            }
        }
        /// <summary>
        /// Reads the member's StringValueAttribute through its reflected field, returning an empty
        /// string when the member has none.
        /// </summary>
        public static String FCSourceStringValue(this ProcedureFCSource value)
        {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
        /// <summary>
        /// Reads DisplayValueAttribute the same way. The member must exist by name, or GetField
        /// returns null.
        /// </summary>
        public static String FCSourceDisplayValue(this ProcedureFCSource value)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
    }


    /// <summary>
    /// Parses and reads attributes for ProcedureTaskSource.
    /// </summary>
    static class ProcedureTaskSourceClass
    {
        /// <summary>
        /// Accepts four names with aliases 0, 1, 2 and 18. For example, "POD_QUERY_COUNT" or "2"
        /// gives POD_QUERY_COUNT with true.
        /// </summary>
        public static Boolean TryParseTaskSource(String s, out ProcedureTaskSource r)
        {
            // fix our string first and then test the fixed string
            // this allows us to check for the integer as well
            s = EVRALIXStringExtensions.CheckEnum(s);

            switch (s)
            {
                case "PD_TASK":
                case "0":
                    r = ProcedureTaskSource.PD_TASK;
                    return (true);
                case "POD_NUMBER":
                case "1":
                    r = ProcedureTaskSource.POD_NUMBER;
                    return (true);
                case "POD_QUERY_COUNT":
                case "2":
                    r = ProcedureTaskSource.POD_QUERY_COUNT;
                    return (true);
                case "EDR_TASK_POSSIBVAL":
                case "18":
                    r = ProcedureTaskSource.Blank;
                    return (true);
                // Failure sets r to Blank and returns false.
                default:
                    r = ProcedureTaskSource.Blank;
                    return (false);
            }
        }
        /// <summary>
        /// Returns the first StringValueAttribute value on the member, or an empty string if it has
        /// none.
        /// </summary>
        public static String TaskSourceStringValue(this ProcedureTaskSource value)
        {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
        /// <summary>
        /// Returns the first DisplayValueAttribute value on the member, or an empty string if it
        /// has none.
        /// </summary>
        public static String TaskSourceDisplayValue(this ProcedureTaskSource value)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
    }


    /// <summary>
    /// Parses and reads attributes for ProcedureConditionSource.
    /// </summary>
    static class ProcedureConditionSourceClass
    {
        /// <summary>
        /// Accepts five names with aliases 0, 1, 2, 18 and 20. For example, "20" sets r to
        /// EDR_FC2_POSSIBVAL and returns true, and "PD_CONDITION" or "0" gives PD_CONDITION.
        /// </summary>
        public static Boolean TryParseConditionSource(String s, out ProcedureConditionSource r)
        {
            // fix our string first and then test the fixed string
            // this allows us to check for the integer as well
            s = EVRALIXStringExtensions.CheckEnum(s);

            switch (s)
            {
                case "PD_CONDITION":
                case "0":
                    r = ProcedureConditionSource.PD_CONDITION;
                    return (true);
                case "POD_STATEMENT":
                case "1":
                    r = ProcedureConditionSource.POD_STATEMENT;
                    return (true);
                case "POD_CHANGED_VALUE":
                case "2":
                    r = ProcedureConditionSource.POD_CHANGED_VALUE;
                    return (true);
                case "EDR_FC1_POSSIBVAL":
                case "18":
                    r = ProcedureConditionSource.EDR_FC1_POSSIBVAL;
                    return (true);
                case "EDR_FC2_POSSIBVAL":
                case "20":
                    r = ProcedureConditionSource.EDR_FC2_POSSIBVAL;
                    return (true);
                // Unmatched input gives Blank with false.
                default:
                    r = ProcedureConditionSource.Blank;
                    return (false);
            }
        }
        /// <summary>
        /// Reads the stored string through the same reflection lookup as the other classes.
        /// </summary>
        public static String ConditionSourceStringValue(this ProcedureConditionSource value)
        {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
        /// <summary>
        /// Reads the display string. An empty result means the member carries no
        /// DisplayValueAttribute.
        /// </summary>
        public static String ConditionSourceDisplayValue(this ProcedureConditionSource value)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
    }


    /// <summary>
    /// Parses and reads attributes for RequiredResourcesSource.
    /// </summary>
    static class RequiredResourcesSourceClass
    {
        /// <summary>
        /// Recognises only two names, with aliases 0 and 2. There is no case for "1", so "1" goes
        /// to default.
        /// </summary>
        public static Boolean TryParseRequiredResources(String s, out RequiredResourcesSource r)
        {
            // fix our string first and then test the fixed string
            // this allows us to check for the integer as well
            s = EVRALIXStringExtensions.CheckEnum(s);

            switch (s)
            {
                case "PD_REQ_RESOURCES":
                case "0":
                    r = RequiredResourcesSource.PD_REQ_RESOURCES;
                    return (true);
                case "EDR_REQ_RESOURCES":
                case "2":
                    r = RequiredResourcesSource.Blank;
                    return (true);
                // Unlike the Blank fallbacks above, failure sets r to PD_REQ_RESOURCES, the same
                // member "0" produces. The return value is therefore the only way to tell a match
                // from unrecognised text.
                default:
                    r = RequiredResourcesSource.PD_REQ_RESOURCES;
                    return (false);
            }
        }
        /// <summary>
        /// Returns the first StringValueAttribute value on the member, or an empty string.
        /// </summary>
        public static String RequiredResourcesStringValue(this RequiredResourcesSource value)
        {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
        /// <summary>
        /// Returns the first DisplayValueAttribute value on the member, or an empty string.
        /// </summary>
        public static String RequiredResourcesDisplayValue(this RequiredResourcesSource value)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
    }


    /// <summary>
    /// Parses and reads attributes for IsolationTestPromptSource.
    /// </summary>
    static class IsolationTestPromptSourceClass
    {
        /// <summary>
        /// Accepts two names, with aliases 0 and 2; "1" is not accepted. For example,
        /// "EDR_IT_COND_PROMPT" or "2" gives EDR_IT_COND_PROMPT with true.
        /// </summary>
        public static Boolean TryParseIsolationTestPrompt(String s, out IsolationTestPromptSource r)
        {
            // fix our string first and then test the fixed string
            // this allows us to check for the integer as well
            s = EVRALIXStringExtensions.CheckEnum(s);

            switch (s)
            {
                case "PD_IT_COND_PROMPT":
                case "0":
                    r = IsolationTestPromptSource.PD_IT_COND_PROMPT;
                    return (true);
                case "EDR_IT_COND_PROMPT":
                case "2":
                    r = IsolationTestPromptSource.EDR_IT_COND_PROMPT;
                    return (true);
                // Failure leaves r as PD_IT_COND_PROMPT, identical to a successful "0". Callers
                // must branch on the returned Boolean.
                default:
                    r = IsolationTestPromptSource.PD_IT_COND_PROMPT;
                    return (false);
            }
        }
        /// <summary>
        /// Reads the member's StringValueAttribute, falling back to an empty string.
        /// </summary>
        public static String IsolationTestPromptStringValue(this IsolationTestPromptSource value)
        {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
        /// <summary>
        /// Reads the member's DisplayValueAttribute, falling back to an empty string.
        /// </summary>
        public static String IsolationTestPromptDisplayValue(this IsolationTestPromptSource value)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
    }


    /// <summary>
    /// Parses and reads attributes for OutcomePromptType.
    /// </summary>
    static class OutcomePromptTypeClass
    {
        /// <summary>
        /// Maps EDR_OUTCOME_PROMPT to code 0 and PD_OUTCOME_PROMPT to code 1. This order puts the
        /// EDR name first, unlike the other parsers in this namespace.
        /// </summary>
        public static Boolean TryParseOutcomePromptType(String s, out OutcomePromptType r)
        {
            // fix our string first and then test the fixed string
            // this allows us to check for the integer as well
            s = EVRALIXStringExtensions.CheckEnum(s);

            switch (s)
            {
                case "EDR_OUTCOME_PROMPT":
                case "0":
                    r = OutcomePromptType.EDR_OUTCOME_PROMPT;
                    return (true);
                case "PD_OUTCOME_PROMPT":
                case "1":
                    r = OutcomePromptType.PD_OUTCOME_PROMPT;
                    return (true);
                // Falls back to EDR_OUTCOME_PROMPT with false. For example, "2" leaves the same r
                // as "0" but returns false.
                default:
                    r = OutcomePromptType.EDR_OUTCOME_PROMPT;
                    return (false);
            }
        }
        /// <summary>
        /// Returns the stored string attribute text, or an empty string when absent.
        /// </summary>
        public static String OutcomePromptTypeStringValue(this OutcomePromptType value)
        {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
        /// <summary>
        /// Returns the display attribute text, or an empty string when absent.
        /// </summary>
        public static String OutcomePromptTypeDisplayValue(this OutcomePromptType value)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
    }


    /// <summary>
    /// Parses and reads attributes for TestStepFormat.
    /// </summary>
    static class TestStepFormatClass
    {
        /// <summary>
        /// Maps OLD to 0, LIST to 1 and NEW to 2. For example, "LIST" or "1" sets r to LIST and
        /// returns true.
        /// </summary>
        public static Boolean TryParseTestStepFormat(String s, out TestStepFormat r)
        {
            // fix our string first and then test the fixed string
            // this allows us to check for the integer as well
            s = EVRALIXStringExtensions.CheckEnum(s);

            switch (s)
            {
                case "OLD":
                case "0":
                    r = TestStepFormat.OLD;
                    return (true);
                case "LIST":
                case "1":
                    r = TestStepFormat.LIST;
                    return (true);
                case "NEW":
                case "2":
                    r = TestStepFormat.NEW;
                    return (true);
                // Falls back to OLD, so input such as "xyz" leaves the same r as "OLD" and differs
                // only in the false return.
                default:
                    r = TestStepFormat.OLD;
                    return (false);
            }
        }
        /// <summary>
        /// Returns the first StringValueAttribute value on the TestStepFormat member, or an empty
        /// string.
        /// </summary>
        public static String TestStepFormatStringValue(this TestStepFormat value)
        {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
        /// <summary>
        /// Returns the first DisplayValueAttribute value on the TestStepFormat member, or an empty
        /// string. The value must be a named member for GetField to find it.
        /// </summary>
        public static String TestStepFormatDisplayValue(this TestStepFormat value)
        {
            EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : string.Empty;
        }
    }

}
