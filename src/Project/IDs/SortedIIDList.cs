using System;
using System.Collections.Generic;
using EVRALIX.Collections;
using EVRALIX.Serialization;

namespace EVRALIX.Project.IDs
{
    public class SortedIIDList<T> : SortedIIDListBase<T> where T : class, IID, IDSISerializer, IDSIEmbeddedSerializer, new()
    {
        public SortedIIDList() { }

        public SortedIIDList(int capacity) : base(capacity) { }

        public SortedIIDList(List<T> collection) : base(collection) { }

        /// <summary>
        /// Writes the count and then each item in ID order; returns the bytes written.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int size = writer.Write(Count);
            foreach (T item in List) size += writer.WriteObject(item);
            return size;
        }

        /// <summary>
        /// Reads what Write wrote. Items come back sorted by ID whatever order they were stored in.
        /// </summary>
        public static SortedIIDList<T> Read(ProjectReader reader)
        {
            int count = reader.ReadInt32();
            SortedIIDList<T> result = new SortedIIDList<T>(Math.Max(count, 0));
            for (int i = 0; i < count; i++) result.Add(reader.ReadObject<T>());
            return result;
        }

        /// <summary>
        /// Adds to target each ID of source that target does not hold yet.
        /// </summary>
        public static void AddAll(SortedIntList target, SortedIntList source)
        {
            foreach (int id in source)
            {
                if (!target.Contains(id)) target.Add(id);
            }
        }
    }
}
