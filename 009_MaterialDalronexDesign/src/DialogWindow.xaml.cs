/*
 * Holds the dialog's message and button flags as dependency properties, so the window's markup can
 * bind to them. The OK click handler sets DialogResult to true, which in WPF closes a window
 * opened with ShowDialog and returns true to the caller.
 */
using System.Windows;

namespace MaterialDalronexDesign {
    /// <summary>
    /// A modal dialog: a message above the content, OK and Cancel below (each shown when asked).
    /// OK closes it with true, Cancel with false.
    /// </summary>
    public partial class DialogWindow {
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register(nameof(Message), typeof(string), typeof(DialogWindow));

        /// <summary>
        /// Registered without metadata, so ShowOk and ShowCancel start as false until a caller sets
        /// them.
        /// </summary>
        public static readonly DependencyProperty ShowOkProperty =
            DependencyProperty.Register(nameof(ShowOk), typeof(bool), typeof(DialogWindow));

        public static readonly DependencyProperty ShowCancelProperty =
            DependencyProperty.Register(nameof(ShowCancel), typeof(bool), typeof(DialogWindow));

        public DialogWindow() {
            InitializeComponent();
        }

        public string Message {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public bool ShowOk {
            get { return (bool)GetValue(ShowOkProperty); }
            set { SetValue(ShowOkProperty, value); }
        }

        public bool ShowCancel {
            get { return (bool)GetValue(ShowCancelProperty); }
            set { SetValue(ShowCancelProperty, value); }
        }

        /// <summary>
        /// Setting DialogResult works only on a window opened with ShowDialog; on one opened with
        /// Show, WPF throws InvalidOperationException.
        /// </summary>
        private void OkButton_OnClick(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }
    }
}
