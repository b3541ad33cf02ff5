using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace ZenreVex.Common
{
    /// <summary>
    /// Walks up from an element through its visual parents (logical ones where there is no visual
    /// parent, as for elements inside a popup or content elements).
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary> The nearest ancestor of type T, or null. </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            for (DependencyObject parent = GetParent(child); parent != null; parent = GetParent(parent))
            {
                if (parent is T found)
                    return found;
            }

            return null;
        }

        /// <summary> The nearest logical ancestor of type T, or null. </summary>
        public static T FindParentLogical<T>(this DependencyObject child) where T : DependencyObject
        {
            for (DependencyObject parent = LogicalTreeHelper.GetParent(child); parent != null; parent = LogicalTreeHelper.GetParent(parent))
            {
                if (parent is T found)
                    return found;
            }

            return null;
        }

        /// <summary>
        /// The element itself or its nearest ancestor that matches the predicate, or null.
        /// </summary>
        public static DependencyObject FindParent(this DependencyObject element, Func<DependencyObject, bool> predicate)
        {
            for (DependencyObject current = element; current != null; current = GetParent(current))
            {
                if (predicate(current))
                    return current;
            }

            return null;
        }

        /// <summary> The nearest ancestor whose DataContext is a T, or null. </summary>
        public static FrameworkElement FindParentWithDataContext<T>(this FrameworkElement child)
        {
            for (DependencyObject parent = GetParent(child); parent != null; parent = GetParent(parent))
            {
                if (parent is FrameworkElement element && element.DataContext is T)
                    return element;
            }

            return null;
        }

        /// <summary> The ancestors whose DataContext is a T, nearest first. </summary>
        public static IEnumerable<FrameworkElement> FindParentsWithDataContext<T>(this FrameworkElement child)
        {
            for (DependencyObject parent = GetParent(child); parent != null; parent = GetParent(parent))
            {
                if (parent is FrameworkElement element && element.DataContext is T)
                    yield return element;
            }
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject parent = element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
