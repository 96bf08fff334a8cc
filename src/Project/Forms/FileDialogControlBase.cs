using System;
using System.Windows.Forms;

namespace EVRALIX.FileDialogExtenders
{
    /// <summary>Where an add-on panel sits beside the file dialog.</summary>
    public enum AddonWindowLocation
    {
        None = 0,
        Right = 1,
        Bottom = 2,
        BottomRight = 3
    }

    /// <summary>
    /// An add-on panel for the open-file dialog. ShowDialog shows a WinForms OpenFileDialog with the
    /// settings made here and reports the chosen file through EventFileNameChanged; the panel itself
    /// is not embedded in the system dialog.
    /// </summary>
    public class FileDialogControlBase : UserControl
    {
        public delegate void PathChangedEventHandler(IWin32Window sender, string filePath);

        public event PathChangedEventHandler EventFileNameChanged;

        public string Title { get; set; } = string.Empty;

        public string DialogTitle { get => Title; set => Title = value; }

        public string Filter { get; set; } = string.Empty;

        public string[] FileFilterList { get => Filter.Length == 0 ? new string[0] : new[] { Filter }; set => Filter = string.Join("|", value ?? new string[0]); }

        public int FilterIndex { get; set; } = 1;

        public string InitialDirectory { get; set; } = string.Empty;

        public string FileName { get; set; } = string.Empty;

        public bool RestoreDirectory { get; set; }

        /// <summary>Text of the dialog's accept button (the system dialog keeps its own).</summary>
        public string DefaultButtonText { get; set; } = string.Empty;

        /// <summary>Whether the chosen file may be accepted; a file picked while false gives Cancel.</summary>
        public bool EnableButton { get; set; } = true;

        public AddonWindowLocation AddonLocation { get; set; }

        public DialogResult ShowDialog() => ShowDialog(null);

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (var dialog = new OpenFileDialog { Title = Title, Filter = Filter, FilterIndex = FilterIndex, InitialDirectory = InitialDirectory, FileName = FileName, RestoreDirectory = RestoreDirectory })
            {
                DialogResult result = dialog.ShowDialog(owner);
                if (result != DialogResult.OK)
                    return result;
                FileName = dialog.FileName;
                EventFileNameChanged?.Invoke(this, FileName);
                return EnableButton ? DialogResult.OK : DialogResult.Cancel;
            }
        }
    }
}
