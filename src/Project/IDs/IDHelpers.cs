using EVRALIX.Collections;

namespace EVRALIX.Project.IDs
{
    internal static class IntParser
    {
        public static bool TryParse(string text, ref int value)
        {
            int parsed;
            if (!int.TryParse(text, out parsed)) return false;
            value = parsed;
            return true;
        }
    }

    internal static class StringHasher
    {
        /// <summary>Ordinal FNV-1a hash: the same text gives the same hash in every run.</summary>
        public static int Hash(string text)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in text ?? "") hash = (hash ^ c) * 16777619;
                return hash;
            }
        }
    }

    internal static class IDListHash
    {
        public static int Compute(SortedIntList ids)
        {
            unchecked
            {
                int hash = 17;
                foreach (int id in ids) hash = hash * 31 + id;
                return hash;
            }
        }
    }
}
