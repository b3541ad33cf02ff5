/*
 * Depth-first searches of the WPF visual tree for a descendant, by type with an optional name or
 * by name alone; both return null when nothing matches.
 */
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class FindChildHelper
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
		{
			if (parent == null)
				return default(T);

			var foundChild = default(T);

			var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
			// The parent itself is never tested; each child is checked before its own subtree, and
			// the first match ends the loop.
			for (var i = 0; i < childrenCount; i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);

				// A child of type T matches when childName is null or empty, or when it is a
				// FrameworkElement with that Name; any other child has its subtree searched.
				var typedChild = child as T;
				if (typedChild == null)
				{
					foundChild = FindChild<T>(child, childName);

					if (foundChild != null)
						break;
				}
				else if (!string.IsNullOrEmpty(childName) && !(child is FrameworkElement frameworkElement && frameworkElement.Name == childName))
				{
					foundChild = FindChild<T>(child, childName);

					if (foundChild != null)
						break;
				}
				else
				{
					foundChild = (T)child;
					break;
				}
			}
			return foundChild;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DependencyObject FindChild(DependencyObject parent, string name)
		{
			DependencyObject ret = null;
			if (parent == null || string.IsNullOrEmpty(name))
				return null;

			// Unlike the generic overload, the start element itself can match.
			if (parent is FrameworkElement && (parent as FrameworkElement).Name == name)
				return parent;

			(parent as FrameworkElement)?.ApplyTemplate();
			// ApplyTemplate runs first so a control's template parts exist as visual children
			// before they are counted.
			var count = VisualTreeHelper.GetChildrenCount(parent);
			for (var i = 0; i < count; i++)
			{
				ret = FindChild(VisualTreeHelper.GetChild(parent, i), name);
				if (ret != null)
					return ret;
			}
			return ret;
		}
	}
}
