using System.Windows.Forms;

namespace EVRALIX.Project.Forms
{
    internal static class Strings
    {
        public const string Loading = "Loading ";
    }

    internal static class LoadingMsgBox
    {
        /// <summary>Shows the loading text in a message box with only an OK button.</summary>
        public static void NoClickOption(Control owner, string text) => MessageBox.Show(owner, text, string.Empty, MessageBoxButtons.OK);
    }
}
