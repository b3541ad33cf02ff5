/*
 * RadioButton with a bindable IsCheckedExt that binds two-way by default. A change to IsCheckedExt
 * is copied into IsChecked, and a user click sets IsCheckedExt to true so the bound source learns
 * of the selection. The shown code never writes false back when another button in the group is
 * chosen.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public class RadioButtonExtended : RadioButton
    {
        public static readonly DependencyProperty IsCheckedExtProperty = DependencyProperty.Register("IsCheckedExt", typeof(bool?), typeof(RadioButtonExtended),
                                                                            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal, IsCheckedRealChanged));

        public RadioButtonExtended()
        {
            Click += OnButton_Click;
            Checked += OnButton_Checked;
        }

        public bool? IsCheckedExt { get { return (bool?)GetValue(IsCheckedExtProperty); } set { SetValue(IsCheckedExtProperty, value); } }

        public static void IsCheckedRealChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The flag is static, so it is shared by every instance while the copy into IsChecked
            // runs, which keeps OnButton_Click from writing IsCheckedExt during that copy.
            _byCode = true;
            ((RadioButtonExtended)d).IsChecked = (bool?)e.NewValue;
            _byCode = false;
        }
        private static bool _byCode;

        private void OnButton_Click(object sender, RoutedEventArgs e)
        {
            if (!_byCode)
                IsCheckedExt = true;
        }

        private void OnButton_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
