/*
 * Converts PathType values to and from text through the StringValueAttribute on each enum member.
 * It also tests a path type for single flags by bit masking. PathNode uses the parser when
 * scanning type attributes and the string value when writing them.
 */
using EVRALIX.Enums;
using System;

namespace EVRALIX.DataConverters.DASH
{
    static class PathTypeClass
    {
        //#########################################################################################################
        //
        // Parse
        //
        //#########################################################################################################
        /// <summary>
        /// Return the PATH_TYPE nodes that matches this string
        /// </summary>
        public static bool TryParsePathType(string sa, ref PathType pt)
        {
            // Enum.GetValues returns named members in ascending value order, so if two members
            // share a string value, the lower-valued one wins. The comparison is exact and
            // case-sensitive.
            foreach (PathType e in Enum.GetValues(typeof(PathType)))
            {
                if (sa == e.GetPathTypeStringValue())
                {
                    pt = e;
                    return true;
                }
            }
            // On failure pt keeps whatever the caller set, unlike TryParseReason, which resets its
            // output to None.
            return false;
        }
        public static bool HasFirstFlag(this PathType pt)
        {
            // True only when every bit of OnExit is also set in pt. A value combining OnExit and
            // Error therefore passes both this test and HasSecondFlag.
            return ((pt & PathType.OnExit) == PathType.OnExit);
        }
        public static bool HasSecondFlag(this PathType pt)
        {
            return ((pt & PathType.Error) == PathType.Error);
        }
        public static bool HasThirdFlag(this PathType pt)
        {
            return ((pt & PathType.NextPath) == PathType.NextPath);
        }
        public static bool HasFourthFlag(this PathType pt)
        {
            return ((pt & PathType.PassPath) == PathType.PassPath);
        }
        public static bool HasFifthFlag(this PathType pt)
        {
            return ((pt & PathType.FailPath) == PathType.FailPath);
        }
        public static bool HasSixthFlag(this PathType pt)
        {
            return ((pt & PathType.Phase) == PathType.Phase);
        }
        //#########################################################################################################
        //
        // String Value
        //
        //#########################################################################################################
        /// <summary>
        /// Return the string value of this path type
        /// </summary>
        public static string GetPathTypeStringValue(this PathType pt)
        {
            // pt must be a named member, because a combined flag value has no field of that name
            // for GetField to find.
            StringValueAttribute[] desc = (StringValueAttribute[])(pt.GetType().GetField(pt.ToString()).
                                           GetCustomAttributes(typeof(StringValueAttribute), false));

            if (desc.Length == 0)
                return "";
            return desc[0].Value;
        }
    }

}
