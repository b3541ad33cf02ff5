/*
 * Code-behind for a search input control. Two dependency properties, registered once in the static
 * constructor, expose a watermark text and a flag that, when true, makes the load handler move
 * keyboard focus to the inner element named TextBox.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common.SearchDialog
{
    public partial class SearchBoxView : UserControl
    {
        public SearchBoxView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty WatermarkProperty;

        public static readonly DependencyProperty FocusOnLoadProperty;

        static SearchBoxView()
        {
            // Watermark falls back to this literal when no value is set. FocusOnLoad defaults to
            // false, so focus is taken only when a consumer sets it.
            WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(SearchBoxView), new PropertyMetadata("Search filters..."));
            FocusOnLoadProperty = DependencyProperty.Register("FocusOnLoad", typeof(bool), typeof(SearchBoxView), new PropertyMetadata(false));
        }

        public string Watermark
        {
            get
            {
                return (string)GetValue(WatermarkProperty);
            }
            set
            {
                SetValue(WatermarkProperty, value);
            }
        }

        public bool FocusOnLoad
        {
            get
            {
                return (bool)GetValue(FocusOnLoadProperty);
            }
            set
            {
                SetValue(FocusOnLoadProperty, value);
            }
        }

        private void OnLoaded(object a, RoutedEventArgs c)
        {
            if (FocusOnLoad)
            {
                TextBox.Focus();
            }
        }
    }
}
