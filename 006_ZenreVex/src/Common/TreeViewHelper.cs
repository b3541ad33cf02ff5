/*
 * Lets a TreeView's selection be bound two-way through the attached SelectedItem property. A value
 * set from outside goes through OnSelectedItemChanged to a per-tree TreeViewSelectionHelper. That
 * helper finds the item's container and marks it selected, or waits for the next LayoutUpdated if
 * no container exists yet. The same helper listens to the tree's SelectedItemChanged and writes
 * the user's choice back into the attached property. IsBroughtIntoViewWhenSelected is read on the
 * container when it is selected, to decide whether to scroll it into view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TreeViewHelper
    {
        #region properties

        /// <summary>
        /// Holds one selection helper per TreeView, created the first time SelectedItem changes on
        /// that tree and reused afterwards, so the tree's SelectedItemChanged is subscribed only
        /// once.
        /// </summary>
        private static Dictionary<DependencyObject, TreeViewSelectionHelper> _selectionHelpers =
            new Dictionary<DependencyObject, TreeViewSelectionHelper>();

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached(
                "SelectedItem",
                typeof(object),
                typeof(TreeViewHelper),
                new UIPropertyMetadata(null, OnSelectedItemChanged));

        /// <summary>
        /// When true, this will cause the TreeViewItem to be brought into view when it is selected.
        /// This is an attached property.
        /// </summary>
        public static readonly DependencyProperty IsBroughtIntoViewWhenSelectedProperty =
            DependencyProperty.RegisterAttached("IsBroughtIntoViewWhenSelected", typeof(bool), typeof(TreeViewHelper),
            new UIPropertyMetadata(false, OnIsBroughtIntoViewWhenSelectedChanged));
        #endregion properties

        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        private static void OnSelectedItemChanged(DependencyObject d,
                                                       DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TreeView))
                return;

            if (!_selectionHelpers.ContainsKey(d))
                _selectionHelpers.Add(d, new TreeViewSelectionHelper((TreeView)d));

            // When the tree itself reports a new selection, the helper writes it back through
            // SetSelectedItem, which re-enters this callback. The container is then already
            // selected, so setting IsSelected to true again changes nothing.
            _selectionHelpers[d].SelectItem(e.NewValue);
        }

        /// <summary>
        /// Get the set value of the IsBroughtIntoViewWhenSelected property.
        /// </summary>
        public static bool GetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(IsBroughtIntoViewWhenSelectedProperty);
        }

        /// <summary>
        /// Set the IsBroughtIntoViewWhenSelected property.  This is an attached property.
        /// </summary>
        public static void SetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(IsBroughtIntoViewWhenSelectedProperty, value);
        }

        /// <summary>
        /// Occurs when the IsBroughtIntoViewWhenSelectedProperty is changed on a TreeViewItem.
        /// </summary>
        private static void OnIsBroughtIntoViewWhenSelectedChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            TreeViewItem item = depObj as TreeViewItem;

            if (item == null)
                return;

            // Only a boolean new value adds or removes the Loaded handler; any other value leaves
            // the subscription as it is.
            if (e.NewValue is bool == false)
                return;

            if ((bool)e.NewValue)
            { item.Loaded += TreeViewItem_Loaded; }
            else
            { item.Loaded -= TreeViewItem_Loaded; }
        }
        /// <summary>
        /// Occurs when a TreeViewItem is loaded.
        /// </summary>
        private static void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            var item = sender;
            var originalSource = e.OriginalSource;
        }
        private static void TreeViewItem_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (sender as TreeViewItem).SizeChanged -= TreeViewItem_SizeChanged;
            (sender as TreeViewItem).BringIntoView();
        }

        private class TreeViewSelectionHelper
        {
            private TreeView _view;

            /// <summary>
            /// Holds the most recently requested item, so that a selection that cannot be applied
            /// yet can be retried after the tree has laid out.
            /// </summary>
            private object _pendingSelection;

            public TreeViewSelectionHelper(TreeView view)
            {
                _view = view;
                // Mirrors selections made in the tree into the attached property on the same
                // TreeView.
                _view.SelectedItemChanged += (sender, e) => SetSelectedItem(view, e.NewValue);
            }

            public void SelectItem(object o)
            {
                // The request is stored before the lookup, so the deferred retry always uses the
                // newest request; a later call replaces an earlier pending item.
                _pendingSelection = o;

                // Returns null for nested items or ones whose containers are not yet generated;
                // the selection is then retried after the next layout pass.
                var item = (TreeViewItem)_view.ItemContainerGenerator.ContainerFromItem(o);
                if (item != null)
                {
                    item.IsSelected = true;

                    // Only containers whose IsBroughtIntoViewWhenSelected value is true are
                    // scrolled into view.
                    if (GetIsBroughtIntoViewWhenSelected(item))
                        item.BringIntoView();
                }
                else
                {
                    // Removing the handler before adding it keeps at most one subscription, even
                    // if several selections are requested before the next layout pass.
                    _view.LayoutUpdated -= view_Initialized;
                    _view.LayoutUpdated += view_Initialized;
                }
            }

            void view_Initialized(object sender, EventArgs e)
            {
                // Unsubscribing first makes the retry run once per deferred request. If the
                // container is still missing after this pass, the selection is dropped and not
                // retried again.
                _view.LayoutUpdated -= view_Initialized;

                // A null pending request means there is nothing to select.
                if (_pendingSelection == null)
                    return;

                TreeViewItem item =
                    (TreeViewItem)_view.ItemContainerGenerator.ContainerFromItem(_pendingSelection);

                if (item == null)
                    return;

                item.IsSelected = true;

                if (GetIsBroughtIntoViewWhenSelected(item))
                    item.BringIntoView();
            }
        }
    }
}
