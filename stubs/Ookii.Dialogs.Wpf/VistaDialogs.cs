// Stand-in for Ookii.Dialogs.Wpf (not served by any registry here): the two dialogs that
// Common.FileDialogHelper calls, handing on to the WinForms folder browser and the WPF open-file dialog.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; }

        public void Reset()
        {
            SelectedPath = null;
        }

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (SelectedPath != null)
                    dialog.SelectedPath = SelectedPath;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }

    public class VistaOpenFileDialog
    {
        public string Filter { get; set; }
        public bool Multiselect { get; set; }
        /// <summary>
        /// FileName can only be set by ShowDialog here, while Ookii's VistaOpenFileDialog lets
        /// callers set it to preselect a file.
        /// </summary>
        public string FileName { get; private set; }
        public string[] FileNames { get; private set; } = new string[0];

        public bool? ShowDialog()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = Filter ?? string.Empty, Multiselect = Multiselect };
            var result = dialog.ShowDialog();
            if (result == true)
            {
                FileName = dialog.FileName;
                FileNames = dialog.FileNames;
            }
            return result;
        }
    }
}
