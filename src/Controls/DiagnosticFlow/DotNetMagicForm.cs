using System.Windows.Forms;
using EVRALIX.Common;

namespace EVRALIX.Forms
{
    /// <summary>The project's styled dialog form; its colour scheme is the default one.</summary>
    public class DotNetMagicForm : Form
    {
        public VisualStyle Style() => VisualStyle.Default;
    }
}
