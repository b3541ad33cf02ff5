/*
 * Shows modal WPF message boxes with a fixed caption, one with Yes, No and Cancel buttons and one
 * with only OK.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Common
{
    public class MessageBoxDialogService : IMessageDialogService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MessageBoxResult ShowYesNoCancelDialog(string msg, bool isWarning = false)
        {
            // Returns Yes, No or Cancel. Closing the window also gives Cancel.
            return MessageBox.Show(msg, "CalsaLia", MessageBoxButton.YesNoCancel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowOkDialog(string msg)
        {
            MessageBox.Show(msg, "CalsaLia");
        }
    }
}
