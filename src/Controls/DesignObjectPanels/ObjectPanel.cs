/*
 * Hosts a fill-docked tab control with three pages whose captions are hidden.
 */
using System.Windows.Forms;

namespace EVRALIX.Controls.DesignObjectPanels
{
    internal partial class ObjectPanel : UserControl
    {
        public ObjectPanel()
        {
            // Builds the tab control and adds its pages.
            InitializeComponent();
        }
    }
}
