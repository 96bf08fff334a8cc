/*
 * Groups a sorted set of two-part-keyed references under one int ID. The constructor needs a first
 * reference, so the set is never empty once built. Later adds and all enumeration go through the
 * inner LongSortedIDObjectReference, so entries come out in ascending packed-key order.
 */
using System.Collections.Generic;

namespace EVRALIX.Project.IDs
{
    internal class SecondaryIDObjectReference<T1, T2> : IEnumerable<LongIDObjectReference<T1, T2>>
        where T1 : class, IID, EVRALIX.Serialization.IDSISerializer, new()
        where T2 : class, new()
    {
        public int ID { get; private set; }

        public LongSortedIDObjectReference<T1, T2> References { get; private set; }

        public SecondaryIDObjectReference(int id, int primaryId, int secondaryId, T1 reference1, T2 reference2)
        {
            this.ID = id;
            
            this.References = new LongSortedIDObjectReference<T1, T2>();
            
            // The set was just created empty, so this first add cannot hit a duplicate; its result
            // is ignored.
            this.References.AddSortedByParts(primaryId, secondaryId, reference1, reference2);
        }

        /// <summary>
        /// Returns false and leaves the set unchanged when this primary/secondary pair is already
        /// present.
        /// </summary>
        public bool AddReference(int primaryId, int secondaryId, T1 reference1, T2 reference2)
        {
            return this.References.AddSortedByParts(primaryId, secondaryId, reference1, reference2);
        }

        public IEnumerator<LongIDObjectReference<T1, T2>> EnumerateReferences()
        {
            return this.References.Enumerate();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.References.Enumerate();
        }

        IEnumerator<LongIDObjectReference<T1, T2>> IEnumerable<LongIDObjectReference<T1, T2>>.GetEnumerator()
        {
            return this.References.Enumerate();
        }
    }
}
