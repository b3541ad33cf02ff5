/*
 * Wraps an element in containers (wrap panel, dark-styled scroll viewer, clipping border, coloured
 * border, material expander) and walks up the element tree to find data contexts. The upward walks
 * share GetParent, which tries the visual parent before the logical one.
 */
using Common;
using MaterialDalronexDesign;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public static class UIElementExtensions
    {
		/// <summary>
		/// The element inside a new wrap panel.
		/// </summary>
		public static WrapPanel PackedIntoWrapPanel(this UIElement el)
		{
			var panel = new WrapPanel();
			panel.Children.Add(el);
			return panel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ScrollViewer PackedIntoDarkScrollViewer(this UIElement el, bool focusable = false)
		{
			// FindResource throws if ScrollViewerDarkStyle is missing from the application
			// resources; by default the viewer is not focusable, so it takes no keyboard focus.
			return new ScrollViewer
			{
				VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
				Style = (Style)Application.Current.FindResource("ScrollViewerDarkStyle"),
				Focusable = focusable,
				Content = el
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ClippingBorder PackIntoClippingBorder(this UIElement el, double cornerRadius = 3)
		{
			return new ClippingBorder
			{
				Child = el,
				CornerRadius = new CornerRadius(5)
			};
		}

		/// <summary>
		/// The string goes through ToBrush and the resulting brush is passed to the Brush overload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Border PackIntoBorder(this UIElement el, string background, double cornerRadius = 3) => PackIntoBorder(el, background.ToBrush(), cornerRadius);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Border PackIntoBorder(this UIElement el, Brush background, double corderRadius = 3)
		{
			return new Border
			{
				Child = el,
				Background = background
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static MaterialExpander PackedIntoExpander(this UIElement el, object header = null)
		{
			return new MaterialExpander
			{
				Content = el,
				Header = header,
				ArrowDock = Dock.Left,
				ExpanderArrowBrush = Brushes.White,
				Foreground = Brushes.White
			};
		}

		/// <summary>
		/// The data context of type T nearest the element: its own, else its parents' going up the
		/// tree; default(T) when none is.
		/// </summary>
		public static T FindParentsDataContext<T>(UIElement el)
		{
			for (DependencyObject current = el; current != null; current = GetParent(current))
			{
				if (current is FrameworkElement element && element.DataContext is T dataContext)
					return dataContext;
			}

			return default(T);
		}

		/// <summary>
		/// The data contexts of type T of the element's parents, nearest first, each once.
		/// </summary>
		public static System.Collections.Generic.List<T> FindAllParentsDataContexts<T>(FrameworkElement el)
		{
			var result = new System.Collections.Generic.List<T>();
			// Starting at the parent leaves the element's own DataContext out. Inherited contexts
			// repeat up the tree and Contains keeps only the nearest; for example a panel with B
			// under a grid and window both with A gives [B, A].
			for (DependencyObject current = GetParent(el); current != null; current = GetParent(current))
			{
				if (current is FrameworkElement element && element.DataContext is T dataContext && !result.Contains(dataContext))
					result.Add(dataContext);
			}

			return result;
		}

		private static DependencyObject GetParent(DependencyObject el)
		{
			// Non-visual objects such as content elements, and elements with no visual parent,
			// fall back to the logical parent; null comes back at the root.
			return (el is Visual ? VisualTreeHelper.GetParent(el) : null) ?? LogicalTreeHelper.GetParent(el);
		}
	}
}
