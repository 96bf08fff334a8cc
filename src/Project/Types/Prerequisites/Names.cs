using EVRALIX.Serialization;

namespace EVRALIX.Project.Types.Prerequisites
{
    // Field readers and writers the prerequisite IDs call; each hands on to ProjectReader / ProjectWriter.
    internal static class ByteIO
    {
        public static byte Read(ProjectReader reader) => reader.ReadByte();
        public static int Write(ProjectWriter writer, byte value) => writer.Write(value);
    }

    internal static class IntegerIO
    {
        public static int Read32(ProjectReader reader) => reader.ReadInt32();
        public static int Write(ProjectWriter writer, int value) => writer.Write(value);
    }
}
