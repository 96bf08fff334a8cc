/*
 * Parses a string into a ResultBy by returning the first member whose StringValue attribute text
 * equals it, and ResultBy.INVALID otherwise. An empty string matches any member that lacks the
 * attribute.
 */
using System;

namespace EVRALIX.Project.Tests.Results
{
    internal class ResultByClass
    {
        #region Public Queries

        public static ResultBy ParseStringValue(string value)
        {
            foreach (ResultBy aBy in Enum.GetValues(typeof(ResultBy)))
            {
                if (aBy.GetStringValue().Equals(value))
                {
                    return aBy;
                }
            }

            return ResultBy.INVALID;
        }

        #endregion Public Queries
    }
}
