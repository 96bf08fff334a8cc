/*
 * Stores a 64-bit ID together with two references. The second constructor builds the ID from two
 * ints, putting the primary id in the upper 32 bits and the secondary id in the lower 32 bits.
 */
namespace EVRALIX.Project.IDs
{
    internal class LongIDObjectReference<T1, T2>
        where T1 : class, IID, EVRALIX.Serialization.IDSISerializer, new()
        where T2 : class, new()
    {
        public ulong ID { get; private set; }

        public T1 Reference1 { get; private set; }

        public T2 Reference2 { get; private set; }

        public LongIDObjectReference(ulong id, T1 reference1, T2 reference2)
        {
            this.ID = id;
            Reference1 = reference1;
            Reference2 = reference2;
        }

        public LongIDObjectReference(int primaryId, int secondaryId, T1 reference1, T2 reference2)
        {
            // Example: primary 1 and secondary 2 give (1 << 32) | 2 = 4294967298.
            this.ID = ((ulong)primaryId << 32) | (ulong)secondaryId;
            Reference2 = reference2;
            Reference1 = reference1;
        }
    }
}
