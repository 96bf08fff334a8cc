using System.Windows.Forms;
using EVRALIX.Common;

namespace EVRALIX.Controls
{
    /// <summary>A button in the colours of a VisualStyle.</summary>
    public class ButtonWithStyle : Button
    {
        private VisualStyle style;

        public VisualStyle Style
        {
            get { return style; }
            set { style = value; BackColor = Appearance.GetColor(value); UseVisualStyleBackColor = false; }
        }
    }
}
