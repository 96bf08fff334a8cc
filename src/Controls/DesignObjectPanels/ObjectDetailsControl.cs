/*
 * Read-only detail fields; the designer partial builds and places them.
 */
using System.Windows.Forms;

namespace EVRALIX.Controls.DesignObjectPanels
{
    internal partial class ObjectDetailsControl : UserControl
    {
        public ObjectDetailsControl()
        {
            // Creates every label and text box.
            InitializeComponent();
        }
    }
}
