namespace EVRALIX.Serialization
{
    /// <summary>The version-then-fields layout some collections write through these static calls.</summary>
    public static class PersistHelpers
    {
        public static short StartClass(ProjectReader reader) => reader.ReadInt16();
        public static int WriteFileVer(ProjectWriter writer, short version) => writer.Write(version);
        public static int WriteInt(ProjectWriter writer, int value) => writer.Write(value);
    }
}
