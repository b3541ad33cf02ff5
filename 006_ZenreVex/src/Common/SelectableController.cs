/*
 * Attached properties that turn UI elements into sources of selection clicks. Enabled hooks the
 * tunnelling preview presses and EnableByBubble the bubbling ones, and both feed one shared
 * handler. Right presses count only when ToSelectOnRightClick is set. The handler collects
 * ISelectionScope data contexts around the clicked element, resolves the clicked ISelectable, and
 * offers it to each scope until one marks it handled. A static field remembers the last handled
 * press so the same routed event reaching another enabled element is ignored. IsSelected is only
 * stored here.
 */
using System.Windows.Threading;
using Common;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
	public class SelectableController
	{
		public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled",
			typeof(bool), typeof(SelectableController), new PropertyMetadata(false, Enabled_Changed));

		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached("IsSelected",
			typeof(bool), typeof(SelectableController), new PropertyMetadata(false));

		public static readonly DependencyProperty ToSelectOnRightClickProperty =
			DependencyProperty.RegisterAttached("ToSelectOnRightClick",
			typeof(bool), typeof(SelectableController), new PropertyMetadata(false));

		public static readonly DependencyProperty EnableByBubbleProperty = DependencyProperty.RegisterAttached("EnableByBubble",
			typeof(bool), typeof(SelectableController), new PropertyMetadata(false, EnableByBubble_Changed));

		public static bool GetEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnabledProperty);
		}

		public static void SetEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(EnabledProperty, value);
		}

		public static bool GetIsSelected(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsSelectedProperty);
		}

		public static void SetIsSelected(DependencyObject obj, bool value)
		{
			obj.SetValue(IsSelectedProperty, value);
		}

		public static bool GetToSelectOnRightClick(DependencyObject obj)
		{
			return (bool)obj.GetValue(ToSelectOnRightClickProperty);
		}
		
		public static void SetToSelectOnRightClick(DependencyObject obj, bool value)
		{
			obj.SetValue(ToSelectOnRightClickProperty, value);
		}

		public static bool GetEnableByBubble(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnableByBubbleProperty);
		}

		public static void SetEnableByBubble(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableByBubbleProperty, value);
		}

		private static void EnableByBubble_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Bubbling variant: ancestors that also enable selection see the same press after this
			// element. Any change removes the handlers; only true adds them back.
			d.Cast<UIElement>().MouseLeftButtonDown -= new MouseButtonEventHandler(SelectableController_MouseLeftButtonDown);
			d.Cast<UIElement>().MouseRightButtonDown -= new MouseButtonEventHandler(SelectableController_MouseRightButtonDown);
			if (!(bool)e.NewValue) return;
			d.Cast<UIElement>().MouseLeftButtonDown += new MouseButtonEventHandler(SelectableController_MouseLeftButtonDown);
			d.Cast<UIElement>().MouseRightButtonDown += new MouseButtonEventHandler(SelectableController_MouseRightButtonDown);
		}

		private static void Enabled_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Tunnelling variant: the handler runs before child controls can mark the press
			// handled. Any change removes the handlers; only true adds them back.
			d.Cast<UIElement>().PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(SelectableController_MouseLeftButtonDown);
			d.Cast<UIElement>().PreviewMouseRightButtonDown -= new MouseButtonEventHandler(SelectableController_MouseRightButtonDown);
			if (!(bool)e.NewValue) return;
			d.Cast<UIElement>().PreviewMouseLeftButtonDown += new MouseButtonEventHandler(SelectableController_MouseLeftButtonDown);
			d.Cast<UIElement>().PreviewMouseRightButtonDown += new MouseButtonEventHandler(SelectableController_MouseRightButtonDown);
		}

		/// <summary>
		/// Holds the args of the last press that a scope handled. WPF passes one args object along
		/// the whole route, so a reference match means the same press. It is never reset.
		/// </summary>
		static MouseButtonEventArgs prev = null;
		private static void SelectableController_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (GetToSelectOnRightClick(sender as DependencyObject))
			{
				// A right press reuses the left-press logic. The args built later record that the
				// right button is down.
				SelectableController_MouseLeftButtonDown(sender, e);
			}
		}

		private static void SelectableController_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e == prev)
			{
				return;
			}

			// The search starts at the element that was actually hit and falls back to the sender
			// when OriginalSource is not a FrameworkElement.
			List<ISelectionScope> scopes = UIElementExtensions.FindAllParentsDataContexts<ISelectionScope>(e.OriginalSource as FrameworkElement ?? (sender as FrameworkElement));
			FrameworkElement originalElement = e.OriginalSource as FrameworkElement;
			object dataContext = null;
			if (originalElement != null)
			{
				dataContext = originalElement.DataContext;
			}
			// When the hit element's own DataContext is a scope, it is put first so that it is
			// offered the item before any ancestor scope.
			if (dataContext is ISelectionScope)
			{
				scopes.Insert(0, e.OriginalSource.Cast<FrameworkElement>().DataContext as ISelectionScope);
			}
			foreach (ISelectionScope scope in scopes)
			{
				// OriginalSource can be a content element such as a Run, which is not a UIElement;
				// in that case the sender is used.
				object target = e.OriginalSource is UIElement ? e.OriginalSource : sender;
				ISelectable item = target as ISelectable ?? UIElementExtensions.FindParentsDataContext<ISelectable>(target.Cast<UIElement>());
				// Neither target nor item depends on the scope, so this test gives the same answer
				// on every pass. When the clicked item is not the sender's DataContext, no scope
				// is offered anything.
				if (item == null || item != sender.Cast<FrameworkElement>().DataContext)
				{
					continue;
				}

				// The modifiers are compared with ==, so Ctrl alone sets the first flag.
				// Ctrl+Shift sets neither the Ctrl flag nor the Shift flag.
				SelectionInitiatedArgs arg = new SelectionInitiatedArgs(item, Keyboard.Modifiers == ModifierKeys.Control,
					Keyboard.Modifiers == ModifierKeys.Shift, Mouse.RightButton == MouseButtonState.Pressed);
				scope.OnSelectionInitiated(arg);

				// The first scope that handles the item ends the loop, and the press is recorded
				// so that other enabled elements on its route skip it.
				if (arg.Handled)
				{
					prev = e;
					break;
				}
			}
		}
	}
}
