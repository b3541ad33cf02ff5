using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common.Extensions
{
    public static class UIElementCollectionExtensions
    {
        /// <summary>
        ///     Gets the first frameworkElement contained in the collection of UIElements matching the predicate, if not found
        ///     returns null.
        /// </summary>
        /// <param name="coll">UIElement collection.</param>
        /// <param name="predicate">The predicate.</param>
        public static FrameworkElement FirstFrameworkElementOrDefault(this UIElementCollection coll,
            Func<FrameworkElement, bool> predicate)
        {
            // Non-FrameworkElement children are skipped without being passed to the predicate.
            foreach (var child in coll)
                if (child is FrameworkElement && predicate((FrameworkElement) child))
                    return (FrameworkElement) child;

            return null;
        }
    }
}
