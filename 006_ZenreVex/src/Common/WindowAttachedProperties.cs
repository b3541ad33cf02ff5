using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// CloseAfterNote: a window holding a quick-note menu closes once a note has been added.
    /// </summary>
    public static class WindowAttachedProperties
    {
        public static readonly DependencyProperty CloseAfterNoteProperty =
            DependencyProperty.RegisterAttached("CloseAfterNote", typeof(bool), typeof(WindowAttachedProperties), new PropertyMetadata(false));

        public static bool GetCloseAfterNote(DependencyObject obj)
        {
            return (bool)obj.GetValue(CloseAfterNoteProperty);
        }

        public static void SetCloseAfterNote(DependencyObject obj, bool value)
        {
            obj.SetValue(CloseAfterNoteProperty, value);
        }

        public static Window ToCloseAfterNote(this Window window, bool value)
        {
            SetCloseAfterNote(window, value);
            return window;
        }
    }
}
