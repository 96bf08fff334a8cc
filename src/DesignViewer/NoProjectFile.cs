using System;
using System.Windows.Forms;

namespace DesignViewer
{
    /// <summary>Reports an exception that ended the program.</summary>
    internal static class NoProjectFile
    {
        public static void HandleFatal(Exception e)
        {
            Console.Error.WriteLine(e);
            MessageBox.Show(e.Message, "DesignViewer", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
