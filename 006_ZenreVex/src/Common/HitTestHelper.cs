/*
 * Finds the element under the mouse pointer, climbing from content elements such as a Run through
 * their logical parents to the nearest UIElement.
 */
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class HitTestHelper
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DependencyObject GetDependencyObjectUnderMouse() => (DependencyObject)Mouse.DirectlyOver;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static UIElement GetElementUnderMouse() => FindParentUiElement(Mouse.DirectlyOver);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static UIElement FindParentUiElement(object element)
		{
			// Null, or a content element with no UIElement above it, yields null.
			while (true)
			{
				if (element is UIElement) return (UIElement)element;
				if (element is FrameworkContentElement)
					element = ((FrameworkContentElement)element).Parent;
				else
					return null;
			}
		}
    }
}
