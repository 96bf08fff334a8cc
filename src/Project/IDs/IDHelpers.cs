using System;
using System.Collections.Generic;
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

    internal static class StringChecker
    {
        public static bool IsBlank(string text) => string.IsNullOrWhiteSpace(text);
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

        public static int qmq(string text) => Hash(text);
    }

    internal static class InstanceHolder3410
    {
        public static int ToInt32(string text) => Convert.ToInt32(text);
    }

    internal static class SingletonHolder288
    {
        public static List<IIDHashList> zud() => new List<IIDHashList>();
    }

    internal static class SingletonHolder289
    {
        public static void zuf(List<IIDHashList> list) => list.Sort((a, b) => a.HashCode.CompareTo(b.HashCode));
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

    internal static class SingletonHolder276
    {
        public static List<IIDListObject> ztf() => new List<IIDListObject>();
    }

    internal static class SingletonHolder282
    {
        public static List<IIDHashCollection> ztr() => new List<IIDHashCollection>();
    }

    internal static class SingletonHolder283
    {
        public static void ztt(List<IIDHashCollection> list) => list.Sort((a, b) => a.HashCode.CompareTo(b.HashCode));
    }
}
