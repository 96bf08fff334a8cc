using System.Windows.Forms;

namespace EVRALIX.Controls
{
    /// <summary>The dialogs' push button; it draws as a plain WinForms button.</summary>
    public class ButtonWithStyle : Button
    {
    }
}
