using System.Drawing;
using System.Windows.Forms;

namespace EVRALIX.Docking
{
    /// <summary>A form shown as a document of a dock; CloseButton and CloseButtonVisible say whether its tab offers closing.</summary>
    public class DockContent : Form
    {
        private Image iconImage;

        public bool CloseButton { get; set; } = true;

        public bool CloseButtonVisible { get; set; } = true;

        /// <summary>The picture of the content's tab; it becomes the form's icon.</summary>
        public Image IconImage
        {
            get { return iconImage; }
            set { iconImage = value; Bitmap bitmap = value as Bitmap; if (bitmap != null) Icon = Icon.FromHandle(bitmap.GetHicon()); }
        }
    }
}
