using System.Windows.Forms;

namespace EVRALIX.Controls
{
    /// <summary>The dialogs' push button; it draws as a plain WinForms button.</summary>
    public class ButtonWithStyle : Button
    {
        /// <summary>The visual style the dialogs set; theming is not applied.</summary>
        public EVRALIX.Common.VisualStyle Style { get; set; }
    }
}
