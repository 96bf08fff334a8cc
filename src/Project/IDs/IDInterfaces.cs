/*
 * Declares the id-and-name contract IID and IIDSerialize, which saves and restores an id through
 * SerializationInfo using a prefix.
 */
using System.Runtime.Serialization;

namespace EVRALIX.Project.IDs
{
    public interface IID
    {
        int ID { get; set; }
        string Name { get; set; }
    }

    internal interface IIDSerialize
    {
        void SerializeId(SerializationInfo info, StreamingContext context, string prefix);
        void DeserializeId(SerializationInfo info, StreamingContext context, string prefix);
    }
}
