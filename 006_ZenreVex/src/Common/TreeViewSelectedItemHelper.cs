/*
 * Provides a simpler two-way link between a TreeView's selection and an attached SelectedItem
 * property, switched on by the Enable attached property. Selections made by the user flow out
 * through a SelectedItemChanged handler. Values set from outside select the matching container
 * directly, without waiting for layout, so items that have no generated container stay unselected.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TreeViewSelectedItemHelper
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached(
                "Enable",
                typeof(bool),
                typeof(TreeViewSelectedItemHelper),
                new PropertyMetadata(false, OnEnableChanged));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached(
                "SelectedItem",
                typeof(object),
                typeof(TreeViewSelectedItemHelper),
                new PropertyMetadata(null, OnSelectedItemChanged));

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Both callbacks cast the target straight to TreeView, so attaching either property to
            // any other element throws here.
            TreeView treeView = (TreeView)d;

            treeView.SelectedItemChanged += (s, e1) =>
            {
                // Writes the tree's selection back only when it differs by reference from the
                // value already stored.
                if (GetSelectedItem(d) !=
                    treeView.SelectedItem)
                    SetSelectedItem(treeView, treeView.SelectedItem);
            };
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeView items = (TreeView)d;

            // ContainerFromItem resolves only containers this tree's generator has created, so
            // nested or not-yet-generated items are left unselected without any retry.
            TreeViewItem item = (TreeViewItem)items.ItemContainerGenerator.ContainerFromItem(GetSelectedItem(d));
            if (item != null)
                item.IsSelected = true;
        }
    }
}
