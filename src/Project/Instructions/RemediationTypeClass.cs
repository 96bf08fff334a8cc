/*
 * Maps a name to the RemediationType member whose ToString text matches it exactly, falling back
 * to NONE.
 */
using System;

namespace EVRALIX.Project.Instructions
{
    internal class RemediationTypeClass
    {
        public static RemediationType FromName(string type)
        {
            foreach( RemediationType t in Enum.GetValues(typeof(RemediationType)))
            {
                if(t.ToString() == type)
                {
                    return t;
                }
            }

            // Null, empty or differently cased names land here, since string equality is ordinal
            // and case-sensitive.
            return RemediationType.NONE;
        }
    }
}
