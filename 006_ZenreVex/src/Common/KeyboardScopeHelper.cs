/*
 * Attaches an IKeyboardScope to a UI element, so clicking the element gives it keyboard focus and
 * key presses that reach it go to the scope first. The scope can then mark a key press handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Common
{
    public class KeyboardScopeHelper
    {
        public static readonly DependencyProperty KeyboardScopeProperty = 
            DependencyProperty.RegisterAttached("KeyboardScope", typeof (IKeyboardScope), typeof (KeyboardScopeHelper), new PropertyMetadata(null, OnKeyboardScopePropertyChanged));

        public static IKeyboardScope GetKeyboardScope(DependencyObject obj)
        {
            return (IKeyboardScope) obj.GetValue(KeyboardScopeProperty);
        }
        public static void SetKeyboardScope(DependencyObject obj, IKeyboardScope value)
        {
            obj.SetValue(KeyboardScopeProperty, value);
        }

        /// <summary>
        /// Holds the last MouseDown args seen by any scoped element. A bubbling event passes the
        /// same args object to each element on its route, so only the first scoped element it
        /// reaches, the innermost, takes focus.
        /// </summary>
        private static MouseButtonEventArgs lastMouseEvent;

        private static void OnKeyboardScopePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null value attaches no handlers.
            if (e.NewValue == null)
            {
                return;
            }

            var el = (UIElement)d;
            // The element must be focusable, or the Keyboard.Focus call below cannot move focus to
            // it.
            el.Focusable = true;
            el.MouseDown += (s, e1) =>
            {
                if (e1 != lastMouseEvent)
                {
                    lastMouseEvent = e1;
                    Keyboard.Focus(el);
                }
            };
            el.KeyDown += (s, e1) =>
            {
                if (e1.Handled)
                {
                    return;
                }

                // Keys typed into a TextBox are left to the text box and never reach the scope.
                if (e1.OriginalSource is TextBox)
                {
                    return;
                }

                // The scope is read when the key arrives, not captured here, so a later
                // replacement scope is the one consulted.
                var scope = (IKeyboardScope)el.GetValue(KeyboardScopeProperty);
                if (scope != null && scope.OnKeyPressed(e1))
                {
                    e1.Handled = true;
                }
            };
        }
    }
}
