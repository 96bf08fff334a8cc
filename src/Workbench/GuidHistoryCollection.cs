using System;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Workbench
{
    /// <summary>
    /// Container for Guid history records
    /// </summary>
    public class GuidHistoryCollection : IEnumerable<GuidHistoryRecord>
    {
        /// <summary>
        /// Records keep insertion order; duplicate Guids are allowed.
        /// </summary>
        private List<GuidHistoryRecord> list;

        /// <summary>
        /// Standard constructor
        /// </summary>
        public GuidHistoryCollection()
        {
            list = new List<GuidHistoryRecord>();
        }

        /// <summary>
        /// Indexer
        /// </summary>
        /// <param name="index">Index to get or set</param>
        /// <returns>Indexed GuidHistoryRecord</returns>
        public GuidHistoryRecord this[int index]
        {
            get { return list[index]; }
            // Replaces a record in place; the index must already exist.
            set { list[index] = value; }
        }

        /// <summary>
        /// Determine whether this container has a given Guid
        /// </summary>
        /// <param name="a">Guid to be queried</param>
        /// <returns>True if found, false if not</returns>
        public bool ContainsGuid(Guid a)
        {
            return FindByGuid(a) != null;
        }

        /// <summary>
        /// Get the record for a given Guid
        /// </summary>
        /// <param name="a">Guid to locate</param>
        /// <returns>Record if found, null if not</returns>
        public GuidHistoryRecord FindByGuid(Guid a)
        {
            // Linear search that returns the first record whose Guid matches, so when a Guid is
            // duplicated the later records are never found.
            foreach (GuidHistoryRecord r in list)
                if (r.Guid.Equals(a))
                    return r;
            return null;
        }

        /// <summary>
        /// Add a record to the container
        /// </summary>
        /// <param name="a">Record to be added</param>
        public void Add(GuidHistoryRecord a)
        {
            // Does not check for an existing Guid.
            list.Add(a);
        }

        /// <summary>
        /// Adds the record unless it is null.
        /// </summary>
        public void AddIfValid(GuidHistoryRecord a)
        {
            if (a != null)
                Add(a);
        }

        /// <summary>
        /// Get an enumerator for the container
        /// </summary>
        /// <returns>Enumerator for the container</returns>
        public IEnumerator<GuidHistoryRecord> GetRecordEnumerator()
        {
            // Returns the same enumerator as foreach; changing the collection during enumeration
            // throws.
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
        IEnumerator<GuidHistoryRecord> IEnumerable<GuidHistoryRecord>.GetEnumerator()
        {
            return list.GetEnumerator();
        }
    }

    /// <summary>
    /// Record for use in GuidHistoryCollection
    /// </summary>
    public class GuidHistoryRecord
    {
        /// <summary>
        /// Date stamp of the update
        /// </summary>
        public DateTime DateStamp { get; set; }

        /// <summary>
        /// Guid for this update
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Comment associated with this update
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="a">Guid to store</param>
        /// <param name="d">Date stamp of the update</param>
        /// <param name="e">Comment associated with this update</param>
        public GuidHistoryRecord(Guid a, DateTime d, string e = "")
        {
            // The comment defaults to an empty string rather than null when omitted.
            Guid = a;
            DateStamp = d;
            Comment = e;
        }
    }
}
