using System.Windows.Forms;

namespace EVRALIX.Docking
{
    /// <summary>A form shown as a document of a dock; CloseButton and CloseButtonVisible say whether its tab offers closing.</summary>
    public class DockContent : Form
    {
        public bool CloseButton { get; set; } = true;

        public bool CloseButtonVisible { get; set; } = true;
    }
}
