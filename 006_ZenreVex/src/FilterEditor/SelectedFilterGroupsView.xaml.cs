/*
 * Code-behind for the selected-groups view; it adds two bindable properties, Title and ItemsToAdd,
 * that a parent view sets.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Interaction logic for SelectedFilterGroupsView.xaml
    /// </summary>
    public partial class SelectedFilterGroupsView
    {
        /// <summary>
        /// Registered with a null default, so no title shows until a binding or setter supplies
        /// one.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(SelectedFilterGroupsView), new PropertyMetadata(null));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Takes any IList and defaults to null; the wrapper below only forwards to GetValue and
        /// SetValue.
        /// </summary>
        public static readonly DependencyProperty ItemsToAddProperty = DependencyProperty.Register("ItemsToAdd", typeof(IList), typeof(SelectedFilterGroupsView), new PropertyMetadata(null));

        public IList ItemsToAdd
        {
            get => (IList)GetValue(ItemsToAddProperty);
            set => SetValue(ItemsToAddProperty, value);
        }

        public SelectedFilterGroupsView()
        {
            InitializeComponent();
        }
    }
}
