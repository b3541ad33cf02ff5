/*
 * Makes every TextBox select all its text when it gains keyboard focus. The first mouse press on
 * an unfocused TextBox only focuses it, so that press does not replace the selection with a caret.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public class ClickSelectTextBox : TextBox
    {
        /// <summary>
        /// The handlers are registered on TextBox and not on this subclass, so every TextBox gets
        /// the behavior once this static constructor has run.
        /// </summary>
        static ClickSelectTextBox()
        {
            EventManager.RegisterClassHandler(typeof(TextBox), PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton));
            // The true argument makes the handler run even when another handler has already marked
            // the focus event handled.
            EventManager.RegisterClassHandler(typeof(TextBox), GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText), true);
        }

        #region Methods
        
        private static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // A source that is not a UIElement ends the search at once.
            DependencyObject parent = e.OriginalSource as UIElement;

            while (parent != null)
            {
                if (parent is TextBox)
                {
                    break;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            if (parent != null)
            {
                var textBox = (TextBox)parent;
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                    // Handling the press keeps the TextBox from placing the caret, which would
                    // clear the selection made on focus.
                    e.Handled = true;
                }
            }
        }

        private static void SelectAllText(object sender, RoutedEventArgs e)
        {
            var textBox = e.OriginalSource as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
            }
        }

        #endregion
    }
}
