using System.Windows.Forms;
using EVRALIX.Common;
using TXTextControl;

namespace EVRALIX.Workbench.Session.Report
{
    /// <summary>Window showing a generated report document.</summary>
    internal class ReportViewer : Form
    {
        private readonly TextControl _text = new TextControl { Dock = DockStyle.Fill };

        public ReportViewer(VisualStyle style, string title)
        {
            Text = title;
            Width = 900;
            Height = 700;
            Controls.Add(_text);
        }

        /// <summary>Shows a copy of the report in <paramref name="source"/>; <paramref name="editable"/> false makes it read-only.</summary>
        public void LoadDocument(TextControl source, string name, bool editable)
        {
            source.Save(out string rtf, StringStreamType.RichTextFormat);
            _text.Load(rtf, StringStreamType.RichTextFormat);
            _text.EditMode = editable ? EditMode.Edit : EditMode.ReadOnly;
            if (!string.IsNullOrEmpty(name))
                Text += " - " + name;
        }
    }
}
