/*
 * Dialog that hosts a single settings control for the flow layout. The constructor binds the given
 * paint settings and project to that control, and style changes on the form are passed on to it.
 */
using System.Windows.Forms;
using EVRALIX.Project;

namespace EVRALIX.Controls.DiagnosticFlow
{

    internal partial class NodeLayoutPaintSettingsForm : Forms.DotNetMagicForm
    {
        public NodeLayoutPaintSettingsForm( ProjectData design, NodeLayoutPaintSettings paintSettings ) : base()
        {
            InitializeComponent();
            nodeLayoutPaintSettingsControl1.Bind( paintSettings, design );
        }
        protected override void OnStyleChanged( System.EventArgs e )
        {
            base.OnStyleChanged( e );
            nodeLayoutPaintSettingsControl1.Style = this.Style();
        }
    }
}
