using System.Runtime.InteropServices;
using System.Windows;

namespace Common.Helpers
{
    public static class ClipboardHelper
    {
        /// <summary>
        /// Puts the text on the clipboard. While another program holds the clipboard the copy fails;
        /// that is logged rather than thrown.
        /// </summary>
        public static void Copy(string text)
        {
            try
            {
                Clipboard.SetText(text);
            }
            catch (COMException exc)
            {
                Logger.Main.LogException("Failed to copy to the clipboard", exc);
            }
        }
    }
}
