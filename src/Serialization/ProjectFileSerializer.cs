namespace EVRALIX.Serialization
{
    /// <summary>Sized field reads and writes the value types call; each hands on to ProjectReader / ProjectWriter.</summary>
    public sealed class ProjectFileSerializer
    {
        private static readonly ProjectFileSerializer instance = new ProjectFileSerializer();

        public static ProjectFileSerializer Instance() => instance;

        public short Read2ByteInt(ProjectReader reader) => reader.ReadInt16();
        public int Read4ByteInt(ProjectReader reader) => reader.ReadInt32();
        public string ReadString(ProjectReader reader) => reader.ReadString();
        public byte[] ReadByteArray(ProjectReader reader) => reader.ReadBytes();

        public int Write2ByteInt(ProjectWriter writer, short value) => writer.Write(value);
        public int Write4ByteInt(ProjectWriter writer, int value) => writer.Write(value);
        public int Write4ByteLong(ProjectWriter writer, long value) => writer.Write((int)value);
        public int WriteString(ProjectWriter writer, string value) => writer.Write(value);
        public int WriteByteArray(ProjectWriter writer, byte[] value) => writer.Write(value);
    }
}
