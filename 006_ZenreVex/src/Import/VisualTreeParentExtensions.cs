using System.Windows;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// Finds the nearest ancestor of a given type of an element in the visual tree.
    /// </summary>
    public static class VisualTreeParentExtensions
    {
        /// <summary>
        /// The closest ancestor of type T (the element itself is not checked); null when there is
        /// none.
        /// </summary>
        public static T FindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject parent = GetParent(element);
            while (parent != null)
            {
                if (parent is T result)
                    return result;
                parent = GetParent(parent);
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            // Elements outside the visual tree (such as content elements) have only a logical parent.
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
                return VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            return LogicalTreeHelper.GetParent(element);
        }
    }
}
