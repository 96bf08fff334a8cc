using System;
using System.IO;
using System.Text;

namespace EVRALIX.Serialization
{
    /// <summary>
    /// Saves a whole object to a data file and reads it back: the object's type name, then the
    /// object as ProjectWriter.WriteObject lays it out.
    /// </summary>
    public sealed class FileSerializer
    {
        public static readonly FileSerializer DataFileFormatter = new FileSerializer(Encoding.UTF8);

        private readonly Encoding encoding;

        private FileSerializer(Encoding encoding) { this.encoding = encoding; }

        public static void Write(FileSerializer format, Stream stream, IDSISerializer value)
        {
            ProjectWriter writer = new ProjectWriter(stream, format.encoding);
            writer.Write(value.GetType().FullName);
            writer.WriteObject(value);
            writer.Destination.Flush();
        }

        /// <summary>Only types of this program that read themselves from a ProjectReader are made.</summary>
        public static object Read(FileSerializer format, Stream stream)
        {
            ProjectReader reader = new ProjectReader(stream, format.encoding);
            Type type = typeof(FileSerializer).Assembly.GetType(reader.ReadString(), true);
            if (!typeof(IDSISerializer).IsAssignableFrom(type))
                throw new InvalidDataException("Not a project data file: " + type.FullName);
            return reader.ReadClassData((IDSISerializer)Activator.CreateInstance(type, true));
        }
    }
}
