/*
 * User control showing the designer-built startup behavior group; every input starts disabled.
 */
using System.Windows.Forms;

namespace EVRALIX.Workbench.Configuration
{
    internal partial class ResolutionHistoryConfigurationControl : UserControl
    {
        public ResolutionHistoryConfigurationControl()
        {
            // Child control fields stay null until this runs.
            InitializeComponent();
        }
    }
}
