/*
 * Maps PathErrorReason values to and from text. TryParseReason turns an attribute string into a
 * reason through a fixed chain of constant comparisons. The two extension methods read the
 * StringValueAttribute or DescriptionAttribute on the enum member by reflection. PathErrorNode
 * uses the string value both to write its reason attribute and to match that attribute back when
 * scanning.
 */
using EVRALIX.Enums;
using System;

namespace EVRALIX.DataConverters.DASH
{
    static class PathErrorReasonClass
    {
        //#########################################################################################################
        //
        // Parse / String Values
        //
        //#########################################################################################################
        /// <summary>
        /// Return the ERR_##### nodes that matches this string
        /// </summary>
        public static bool TryParseReason(string sa, ref PathErrorReason ar)
        {
            // sa must not be null, because ToUpper is called on it. Each constant is compared with
            // the upper-cased copy, so mixed-case input matches only where the constant itself is
            // upper case.
            var t = sa.ToUpper();
            //
            // Simple Cases
            //
            if (t == Constants.XML_VAL_ERR_UNKNOWN)
            {
                ar = PathErrorReason.Unknown;
                return true;
            }
            if (t == Constants.XML_VAL_ERR_SUBCALC_FAILED)
            {
                ar = PathErrorReason.SubCalcFailed;
                return true;
            }
            if (t == Constants.XML_VAL_ERR_SHORT_CIRCUIT)
            {
                ar = PathErrorReason.ShortCircuit;
                return true;
            }
            if (t == Constants.XML_VAL_ERR_OLD_TO_NEW_FAILURE)
            {
                ar = PathErrorReason.OldToNewFailure;
                return true;
            }
            if (t == Constants.XML_VAL_ERR_OTHER)
            {
                ar = PathErrorReason.Other;
                return true;
            }
            // A failed match still overwrites ar with None, so the caller's earlier value is lost
            // whenever this returns false.
            ar = PathErrorReason.None;
            return false;
        }
        /// <summary>
        /// Return the string value of this error reason
        /// </summary>
        public static string GetErrorReasonStringValue(this PathErrorReason pt)
        {
            // pt must be a named member, because GetField looks up the field named by
            // pt.ToString(). A value with no such name gives no field to read attributes from.
            StringValueAttribute[] desc = (StringValueAttribute[])(pt.GetType().GetField(pt.ToString()).
                                           GetCustomAttributes(typeof(StringValueAttribute), false));

            // A member without the attribute yields an empty string rather than null.
            if (desc.Length == 0)
                return "";
            return desc[0].Value;
        }
        public static string GetErrorReasonDescription(this PathErrorReason pt)
        {
            DescriptionAttribute[] desc = (DescriptionAttribute[])(pt.GetType().GetField(pt.ToString()).
                                           GetCustomAttributes(typeof(DescriptionAttribute), false));

            if (desc.Length == 0)
                return "";
            return desc[0].Description;
        }

    }
}
