/*
 * Builds and updates WPF views from a tree of FrameworkElementLogical elements. The LogicalView
 * attached property on each view and the element's RootView link the two trees both ways.
 * BuildVisualTree creates, attaches and populates a view once per element, guarded by
 * IsInitialized, while AddRootViewToParent only creates and attaches one. UpdateVisualTree walks
 * initialized elements, refreshes those needing an update, removes views whose element left
 * Children and builds newly added children.
 */
using System;
using System.Linq;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using System.Windows.Controls;
using ZenreVex.Common;
using System.Runtime.CompilerServices;
using ItemsControl = System.Windows.Controls.ItemsControl;
using MessageBox = System.Windows.MessageBox;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public static class ManualTreeHelper
    {
        /// <summary>
        /// Null default, so GetLogicalView returns null for a view never linked; UpdateVisualTree
        /// keeps such views.
        /// </summary>
        public static readonly DependencyProperty LogicalViewProperty = DependencyProperty.RegisterAttached(
            "LogicalView", typeof(FrameworkElementLogical), typeof(System.Windows.FrameworkElement),
            new PropertyMetadata(null));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FrameworkElementLogical GetLogicalView(DependencyObject obj)
        {
            return (FrameworkElementLogical)obj.GetValue(LogicalViewProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLogicalView(DependencyObject obj, FrameworkElementLogical value)
        {
            obj.SetValue(LogicalViewProperty, value);
        }

        /// <summary>
        /// Returns the new root view, or null for an already initialized element, which is left
        /// untouched. A root element with no Parent is attached only if parentView is a Grid.
        /// IsInitialized is set after the children, so an exception that escapes leaves the element
        /// uninitialized.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Windows.FrameworkElement BuildVisualTree(System.Windows.FrameworkElement parentView,
            FrameworkElementLogical logicalElement, Func<bool> cancellactionCondition = null)
        {
            if (!logicalElement.IsInitialized)
            {
                var rootView = logicalElement.SetProperties(logicalElement.GetRootView());

                logicalElement.RootView = rootView;

                SetLogicalView(rootView, logicalElement);

                if (logicalElement.Parent != null && parentView != null)
                    logicalElement.Parent.AddChild(parentView, rootView);

                if (logicalElement.Parent == null)
                {
                    (parentView as Grid)?.Children.Add(rootView);
                }

                logicalElement.PopulateRootView(rootView);

                if ((logicalElement) is PopupViewLogical)
                {
                    // Инициализация дочерних обьектов учитывая, что TabControl.Items должнен содержать только TabItem
                    for (int i = 0; i < logicalElement.Children.Count; i++)
                    {
                        var child = logicalElement.Children[i];

                        // The cancellation condition is checked when each queued call runs, not
                        // when it is queued.
                        if (i == 0)
                            BuildVisualTree(rootView, child, cancellactionCondition);
                        else
                        {
                            DispatcherHelper.Invoke(() =>
                            {
                                if (cancellactionCondition == null || !cancellactionCondition.Invoke())
                                    BuildVisualTree(rootView, child, cancellactionCondition);
                            }, System.Windows.Threading.DispatcherPriority.Background);
                        }
                      
                    }
                }
                else
                {
                    // An InvalidOperationException here, such as Children changing while
                    // enumerated, is logged; the remaining children are skipped and the element is
                    // still marked initialized.
                    try
                    {
                        foreach (var child in logicalElement.Children)
                        {
                            BuildVisualTree(rootView, child, cancellactionCondition);
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        LogSessions.Main.LogException("In BuildVisualTree on logicalElement.Children enumeration", ex);
                    }
                }

                logicalElement.IsInitialized = true;

                return rootView;
            }

            return null;
        }

        /// <summary>
        /// Unlike BuildVisualTree, calls neither SetProperties nor PopulateRootView, builds no
        /// children and leaves IsInitialized unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Windows.FrameworkElement AddRootViewToParent(FrameworkElementLogical logicalElement,
            System.Windows.FrameworkElement parentView, FrameworkElementLogical parentViewLogical)
        {
            System.Windows.FrameworkElement rootView;
            rootView = logicalElement.GetRootView();

            SetLogicalView(rootView, logicalElement);

            logicalElement.RootView = rootView;

            parentViewLogical.AddChild(parentView, rootView);

            return rootView;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BuildNotInitializedChildren(System.Windows.FrameworkElement parentView, FrameworkElementLogical parentViewLogical, Func<bool> cancellactionCondition = null)
        {
            foreach (var child in parentViewLogical.Children.Where(x => !x.IsInitialized))
            {
                BuildVisualTree(parentView, child, cancellactionCondition);

                child.IsInitialized = true;
            }
        }

        /// <summary>
        /// Returns true if this element or any descendant required an update; uninitialized
        /// subtrees are skipped. A NullReferenceException is logged as a warning and the flag
        /// gathered so far is returned; NotImplementedException propagates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateVisualTree(FrameworkElementLogical logicalElement, Func<bool> cancellactionCondition = null)
        {
            var updatedProperty = false;

            try
            {
                if (logicalElement.IsInitialized)
                {
                    if (logicalElement.RequiresUpdate)
                    {
                        updatedProperty = true;

                        // UpdateRootView may return the current view or a replacement; a
                        // replacement is swapped into the parent and relinked.
                        var newRootView = logicalElement.UpdateRootView(logicalElement.RootView);

                        // Обновление всех дочерних (в визуальном дереве внутри текущего) элементов
                        if (!Equals(newRootView, logicalElement.RootView))
                        {
                            // remove old root view
                            logicalElement.Parent.RemoveChild(logicalElement.Parent.RootView, logicalElement.RootView);

                            // add new root view
                            logicalElement.Parent.AddChild(logicalElement.Parent.RootView,
                                newRootView);

                            logicalElement.RootView = newRootView;

                            SetLogicalView(newRootView, logicalElement);

                            if (logicalElement.Children.Count > 0)
                                throw new NotImplementedException(
                                    "Не реализовано построение дочерних обьектов, " +
                                    "если rootView был заменен при апдейте логического элеемнта");
                        }

                        // ToList copies the child views so RemoveChild cannot change the sequence
                        // being filtered; views without a logical element are kept.
                        logicalElement.GetChildrenViews(logicalElement.RootView).ToList()
                            .Where(x => GetLogicalView(x) != null
                                        && !logicalElement.Children.Contains(GetLogicalView(x))).ForEach(
                                x => { logicalElement.RemoveChild(logicalElement.RootView, x); });

                        BuildNotInitializedChildren(logicalElement.RootView, logicalElement, cancellactionCondition);
                    }

                    foreach (var child in logicalElement.Children)
                    {
                        // The recursive call comes before || so every child is visited even once
                        // updatedProperty is true.
                        updatedProperty = UpdateVisualTree(child) || updatedProperty;
                    }
                }

                return updatedProperty;
            }
            catch (NullReferenceException ex)
            {
                LogSessions.Hud.LogExceptionUnique("in ManualTreeHelper.UpdateVisualTree", ex, null, Level.Warning);
                return updatedProperty;
            }
        }
    }
}
