using System;
using System.Windows.Forms;

namespace EVRALIX.Project
{
    /// <summary>Asks whether an existing file is replaced when project items are relocated.</summary>
    internal sealed class OverwritePrompt : Form
    {
        public enum Overwrite { Replace, Skip, All }

        /// <summary>Closing the dialog without a choice keeps the existing file.</summary>
        public Overwrite Result { get; private set; } = Overwrite.Skip;

        public OverwritePrompt(string path)
        {
            Text = "Overwrite";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 1, Dock = DockStyle.Fill, Padding = new Padding(8) };
            layout.Controls.Add(new Label { AutoSize = true, Text = path });
            var buttons = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
            foreach (Overwrite choice in Enum.GetValues(typeof(Overwrite)))
            {
                var button = new Button { Text = choice.ToString(), DialogResult = DialogResult.OK };
                button.Click += (s, e) => Result = choice;
                buttons.Controls.Add(button);
            }
            layout.Controls.Add(buttons);
            Controls.Add(layout);
        }
    }
}
