using EVRALIX.Serialization;

namespace EVRALIX.Workbench.Configuration
{
    internal static class BoolReader { public static bool ReadBoolean(ProjectReader reader) => reader.ReadBoolean(); }
    internal static class VersionWriter { public static int WriteVersion(ProjectWriter writer, short version) => writer.WriteVersion(version); }
    internal static class EVRALIXSerializableWriter { public static int Write(ProjectWriter writer, short version) => writer.WriteVersion(version); }
    internal static class EntityTypeWriter { public static int WriteUInt16(ProjectWriter writer, ushort value) => writer.Write(value); }
    internal static class BoolWriter { public static int WriteBoolean(ProjectWriter writer, bool value) => writer.Write(value); }
}
