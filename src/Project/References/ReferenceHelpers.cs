using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;

namespace EVRALIX.Common
{
    public static class MessageBoxEVRALIX
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
    }
}

namespace EVRALIX.Project.References
{
    internal static class MessageBoxEVRALIX
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => EVRALIX.Common.MessageBoxEVRALIX.Show(text, caption, buttons, icon);
    }

    internal static class EvraLixMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => EVRALIX.Common.MessageBoxEVRALIX.Show(text, caption, buttons, icon);
    }

    internal static class ObjectTexts
    {
        public const string Props_File_Pagen = "/A \"page={0}\" \"{1}\"";
        public const string ObjInvalidFileLink = "Invalid file link";
    }

    /// <summary>Element and attribute names of a design reference in the XML.</summary>
    internal static class DataSetDesign
    {
        public const string FILETYPE = "DesignReference";
        public const string TYPE = "ReferenceObject";
    }

    /// <summary>The repository kind of a reference document, taken from its file extension.</summary>
    internal static class DBRepository
    {
        public enum RepositoryType { MDB, QEDX, DTDX, APQP, PFX, PFM, CCR, HQD }

        public static string GetRepositoryType(string filename) => Path.GetExtension(filename).TrimStart('.').ToUpperInvariant();
    }

    /// <summary>The program registered (HKEY_CLASSES_ROOT) for a file extension.</summary>
    internal class FileAssociationInfo
    {
        private readonly string extension;

        public FileAssociationInfo(string extension) => this.extension = extension;

        public string ProgID
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
                    return key?.GetValue(null) as string ?? string.Empty;
            }
        }
    }

    /// <summary>A shell verb of a registered program and the command line it runs.</summary>
    internal class ProgramVerb
    {
        public ProgramVerb(string verb, string commandLine)
        {
            Verb = verb;
            CommandLine = commandLine;
        }

        public string Verb { get; }

        public string CommandLine { get; }

        public string Command => CommandLine;
    }

    /// <summary>The shell verbs (HKEY_CLASSES_ROOT\ProgID\shell) of a registered program.</summary>
    internal class ProgramAssociationInfo
    {
        private readonly string progId;

        public ProgramAssociationInfo(string progId) => this.progId = progId ?? string.Empty;

        public static ProgramAssociationInfo Open(string progId) => new ProgramAssociationInfo(progId);

        public static string Extension(string extension) => new FileAssociationInfo(extension).ProgID;

        public bool IsExecutableAvailable => Verbs.Length > 0;

        public ProgramVerb[] Verbs
        {
            get
            {
                if (progId.Length == 0)
                    return new ProgramVerb[0];
                using (RegistryKey shell = Registry.ClassesRoot.OpenSubKey(progId + @"\shell"))
                {
                    if (shell == null)
                        return new ProgramVerb[0];
                    return shell.GetSubKeyNames().Select(verb =>
                    {
                        using (RegistryKey command = shell.OpenSubKey(verb + @"\command"))
                            return new ProgramVerb(verb, command?.GetValue(null) as string ?? string.Empty);
                    }).ToArray();
                }
            }
        }
    }
}
