/*
 * Converts a semicolon-separated list of one-letter codes into a combined ClassificationItemType
 * flags value, OR-ing in one flag for each recognised code and reporting whether any code was
 * recognised.
 */
using System;


namespace EVRALIX.Project.Design
{
    internal static class ClassificationItemTypeClass
    {
        public static bool TryParseFlags(string value, out ClassificationItemType result)
        {
            // Empty entries are dropped, so "d;;s" yields only the two entries "d" and "s".
            string[] strArray = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            result = default(ClassificationItemType);
            bool found = false;
            foreach (string entry in strArray)
            {
                string code = entry;
                // A "*" entry returns true at once and keeps whatever flags earlier entries set,
                // so "d;*" gives Item and "*" alone gives the default value.
                if (code.Eq("*"))
                {
                    return true;
                }
                if (code.Eq("d"))
                {
                    result |= ClassificationItemType.Item;
                    found = true;
                }
                else if (code.Eq("s"))
                {
                    result |= ClassificationItemType.FailureMode;
                    found = true;
                }
                else if (code.Eq("r"))
                {
                    result |= ClassificationItemType.Function;
                    found = true;
                }
            }
            // Unrecognised codes are skipped, so "x" returns false while "d;x" returns true with
            // Item.
            return found;
        }
    }
}
