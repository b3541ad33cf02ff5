/*
 * Code-behind for a control whose toggle button opens a popup containing a second toggle button.
 * Event handlers keep the two buttons and the popup's open state in step, so closing the popup by
 * any route unchecks the outer button.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MaterialDalronexDesign;

namespace ZenreVex.PopupHudEditor {
    /// <summary>
    /// Логика взаимодействия для MultiEntitySelectionDialogView.xaml
    /// </summary>
    public partial class MultiEntitySelectionDialogView : UserControl {
        public MultiEntitySelectionDialogView() {
            InitializeComponent();
        }

        private void Button_Checked(object sender, RoutedEventArgs e) {
            // Copies the outer name box's rendered width so the box inside the popup lines up with
            // it.
            tbProfileNameInMenu.Width = tbProfileName.ActualWidth;
            Popup.IsOpen = true;
            // Checking the inner toggle lets a later uncheck close everything through
            // ButtonInMenu_Unchecked.
            ToggleButtonInMenu.IsChecked = true;
        }

        private void Button_Unchecked(object sender, RoutedEventArgs e) {
        }

        private void ButtonInMenu_Unchecked(object sender, RoutedEventArgs e) {
            ToggleButton.IsChecked = false;
            Popup.IsOpen = false;
        }

        private void Popup_MouseDown(object sender, MouseButtonEventArgs e) => Popup.IsOpen = false;

        /// <summary>
        /// Any close, including a mouse press in the popup, unchecks the outer toggle so the next
        /// click opens the popup again.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e) => this.ToggleButton.IsChecked = false;
    }
}
