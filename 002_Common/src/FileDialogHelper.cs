/*
 * Shows folder, open-file and save-file dialogs and returns the chosen paths. Each method builds a
 * new dialog, shows it modally and reads the path only when ShowDialog returns true. Exceptions
 * are caught inside each method, so callers get null or an empty list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;

namespace Common
{
    public class FileDialogHelper : IFileDialogs
    {
        public static string ImageFilter = "All Graphics Types|*.bmp;*.jpg;*.jpeg;*.png;*.tif;*.tiff";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ChooseDirectory(string initialDirectory = null)
        {
            try
            {
                // A failure while setting the start folder or showing the dialog triggers one
                // retry after Reset; if that retry throws too, the outer catch returns null.
                var dialog = new VistaFolderBrowserDialog();
                bool? result;
                try
                {
                    if (initialDirectory != null)
                    {
                        // Makes sure the path ends with a backslash, so "C:\Data" becomes
                        // "C:\Data\" and "C:\Data\" is left as it is.
                        dialog.SelectedPath = initialDirectory.EndsWith("\\") ? initialDirectory : initialDirectory + '\\';  
                    }
                    result = dialog.ShowDialog();
                }
                catch (Exception ex)
                {
                    dialog.Reset();
                    result = dialog.ShowDialog();
                }

                // ShowDialog returns a nullable bool, so a null result and false both count as
                // cancel.
                if (result != null && result.Value)
                {
                    return dialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                return null;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> ChooseFiles(bool multiSelect = true, string filter = null)
        {
            try
            {
                var dialog = new VistaOpenFileDialog {Filter = filter, Multiselect = multiSelect};

                var result = dialog.ShowDialog();

                if (result != null && result.Value)
                {
                    // With multiSelect set to false, the single FileName is wrapped so the return
                    // type stays a list.
                    return multiSelect ? new List<string>(dialog.FileNames) : new List<string> {dialog.FileName};
                }
                // A cancel gives null, but an exception gives an empty list, so callers can tell
                // the two apart.
                return null;
            }
            catch (Exception ex)
            {
                return new List<string>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ChooseFileToSave(string defDir, string extension = null)
        {
            bool? result = null;
            string fileName = null;
            try
            {
                var dialog = new SaveFileDialog();
                // DefaultExt is only set when an extension is given; otherwise the dialog keeps
                // its default.
                if (extension != null)
                {
                dialog.DefaultExt = extension;
            }
                result = dialog.ShowDialog();
                if (result != null && result.Value)
                {
                    fileName = dialog.FileName;
                }
            }
            catch (Exception e)
            {
                // ignored
            }
            // Stays null when the user cancels or when creating or showing the dialog throws.
            return fileName;
        }
    }
}
