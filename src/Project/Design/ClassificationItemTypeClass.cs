using System;


namespace EVRALIX.Project.Design
{
    internal static class ClassificationItemTypeClass
    {
        /// <summary>
        /// Stops at the first "*" and reports success, keeping only the flags gathered before it.
        /// Unknown codes are skipped without failing. A null value throws on Split.
        /// </summary>
        public static bool TryParseFlags(string value, out ClassificationItemType result)
        {
            // Empty entries from ";;" or a trailing ";" are dropped, so an empty string yields no
            // entries and returns false.
            string[] strArray = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            result = default(ClassificationItemType);
            bool flag = false;
            foreach (string str in strArray)
            {
                string str1 = str;
                if (str1.Eq("*"))
                {
                    return true;
                }
                if (str1.Eq("d"))
                {
                    result |= ClassificationItemType.Item;
                    flag = true;
                }
                else if (str1.Eq("s"))
                {
                    result |= ClassificationItemType.FailureMode;
                    flag = true;
                }
                else if (str1.Eq("r"))
                {
                    result |= ClassificationItemType.Function;
                    flag = true;
                }
            }
            // True only if at least one of "d", "s" or "r" was seen.
            return flag;
        }
    }
}
