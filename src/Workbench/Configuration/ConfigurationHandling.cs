using System;
using System.IO;
using System.Windows.Forms;

namespace EVRALIX.Workbench.Configuration
{
    internal static class ExceptionHandling
    {
        public static void Show(Exception error, Type source)
        {
            MessageBox.Show(error.Message, source.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    internal static class SecurityHandling
    {
        /// <summary>
        /// The text stored in the named file of the folder.
        /// </summary>
        public static string GetValue(string folder, string name)
        {
            return File.ReadAllText(Path.Combine(folder, name)).Trim();
        }
    }
}
