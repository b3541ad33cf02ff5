/*
 * Code-behind for a user control that adds a bindable IsHighLighted flag, registered as a
 * dependency property that defaults to false, so styles and bindings can set it.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Interaction logic for ColorPickerView.xaml
    /// </summary>
    public partial class ColorPickerView : UserControl
    {
        public static readonly DependencyProperty IsHighLightedProperty = DependencyProperty.Register("IsHighLighted", typeof(bool), typeof(ColorPickerView), new PropertyMetadata(false));

        public bool IsHighLighted
        {
            get { return (bool)GetValue(IsHighLightedProperty); }
            set { SetValue(IsHighLightedProperty, value); }
        }

        public ColorPickerView()
        {
            InitializeComponent();
        }
    }
}
