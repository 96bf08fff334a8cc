using System.Collections.Generic;

namespace EVRALIX.Project
{
    internal static class CollectionLookups
    {
        /// <summary>The value stored under <paramref name="key"/>, or the default when there is none.</summary>
        public static TValue TryGetValue<TKey, TValue>(this SortedList<TKey, TValue> list, TKey key) =>
            list.TryGetValue(key, out TValue value) ? value : default(TValue);
    }
}
