/*
 * Starts the viewer: enables visual styles, runs the main form with the command-line arguments,
 * and hands any exception escaping the form to NoProjectFile.HandleFatal.
 */
using System;
using System.Windows.Forms;
using EVRALIX.Reports;
using EVRALIX.Utility;
using EVRALIX.Workbench;

namespace DesignViewer
{
    /// <summary>
    /// The main program
    /// </summary>
    static class Program
    {
        static public string BuildExtension = "";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // Blocks until the main form closes.
                Application.Run(new DesignViewerForm(args));
            }
            catch (Exception e)
            {
                NoProjectFile.HandleFatal(e);
            }
        }
    }
}
