namespace EVRALIX.Serialization
{
    /// <summary>The header a stand-alone serialized file starts with: its format version.</summary>
    public static class FileHeader
    {
        public const int Size = 2;

        public static short ReadSignatureAndVersion(ProjectReader reader) => reader.ReadVersion();

        public static int WriteSignatureAndVersion(ProjectWriter writer, short version) => writer.WriteVersion(version);
    }
}

namespace EVRALIX.Serialization
{
    /// <summary>The version a tagged record starts with, read when the record is opened.</summary>
    public sealed class SerializedDataOrganiser
    {
        public SerializedDataOrganiser(short version) { Version = version; }

        public short Version { get; }
    }
}
