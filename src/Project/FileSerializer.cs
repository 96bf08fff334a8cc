using System;
using System.IO;
using System.Text;
using EVRALIX.Serialization;

namespace EVRALIX.Project
{
    /// <summary>Which object a data file holds and the text encoding of its strings.</summary>
    internal sealed class FileFormatter
    {
        public FileFormatter(Func<IDSISerializer> create, Encoding encoding) { Create = create; Encoding = encoding; }
        public Func<IDSISerializer> Create { get; }
        public Encoding Encoding { get; }
    }

    /// <summary>Writes one object to a stream in its ProjectWriter layout and reads it back.</summary>
    internal static class FileSerializer
    {
        /// <summary>Project files (.cdp): one DiagnosticProject.</summary>
        public static readonly FileFormatter DataFileFormatter = new FileFormatter(() => new DiagnosticProject(), Encoding.UTF8);

        public static void Write(FileFormatter formatter, Stream stream, IDSISerializer value)
        {
            ProjectWriter writer = new ProjectWriter(stream, formatter.Encoding);
            writer.WriteObject(value);
            writer.Destination.Flush();
        }

        public static IDSISerializer Read(FileFormatter formatter, Stream stream)
        {
            ProjectReader reader = new ProjectReader(stream, formatter.Encoding);
            if (!reader.ReadBoolean())
                return null;
            IDSISerializer value = formatter.Create();
            value.Read(reader);
            return value;
        }
    }
}
