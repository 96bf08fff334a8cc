/*
 * A user control whose layout comes only from its designer-generated initialisation.
 */
using System.Windows.Forms;

namespace EVRALIX.Controls.GridView.PreviewControls
{
    partial class FailureModePreviewControl : UserControl
    {
        public FailureModePreviewControl()
        {
            InitializeComponent();
        }
    }
}
