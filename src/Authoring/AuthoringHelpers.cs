using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EVRALIX.Serialization;

namespace EVRALIX.Authoring
{
    /// <summary>Writes and reads a whole IDSISerializer object as one binary stream.</summary>
    internal static class EDSerializer
    {
        public static void Write(Type type, Stream stream, object value)
        {
            ProjectWriter writer = new ProjectWriter(stream, Encoding.UTF8);
            writer.WriteObject((IDSISerializer)value);
            writer.Destination.Flush();
        }

        public static object Read(Type type, Stream stream)
        {
            ProjectReader reader = new ProjectReader(stream, Encoding.UTF8);
            if (!reader.ReadBoolean())
                return null;
            IDSISerializer value = (IDSISerializer)Activator.CreateInstance(type, true);
            value.Read(reader);
            return value;
        }
    }

    internal static class ExceptionMessageBox
    {
        public static void Show(Exception e, Type source)
        {
            ExceptionLogger.Log(e);
            MessageBox.Show(ExceptionLogger.Describe(e), source.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    internal static class AuthoringExtensions
    {
        public static string GetPath(this Uri uri) => uri.IsAbsoluteUri ? uri.LocalPath : uri.OriginalString;

        public static bool EqualsEVRALIX(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }
}
