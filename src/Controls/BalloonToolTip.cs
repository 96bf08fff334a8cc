using System.Drawing;
using System.Windows.Forms;

namespace EVRALIX.Controls
{
    /// <summary>A small borderless window that floats over its owner's form, as a tip balloon.</summary>
    public class BalloonToolTip : Form
    {
        public BalloonToolTip(Control owner)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = SystemColors.Info;
            Form form = owner != null ? owner.FindForm() : null;
            if (form != null) Owner = form;
        }

        protected override bool ShowWithoutActivation { get { return true; } }
    }
}
