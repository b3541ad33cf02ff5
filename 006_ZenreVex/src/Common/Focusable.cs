/*
 * Keeps track, for each focus-group string, of which element is marked as focused, using attached
 * properties. Setting Enabled to true hooks the element's PreviewMouseDown. A click then clears
 * IsFocused on the group's previously recorded element and sets it on the clicked one. Setting
 * IsFocused directly goes through OnIsFocusedChanged to the same FocusIn/FocusOut pair. The map
 * that records the current element is static, so every element in the process shares it, keyed
 * only by group name.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using JetBrains.Annotations;

namespace ZenreVex.Common
{
    public class Focusable
	{
		/// <summary>
		/// One entry per group name; elements that never set FocusGroup all share the default key.
		/// </summary>
		[NotNull]
		private static readonly Dictionary<string, FrameworkElement> _focusIdToElementMap =
			new Dictionary<string, FrameworkElement>();

		public static readonly DependencyProperty EnabledProperty =
			DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(Focusable),
				new PropertyMetadata(false, SetFocusEvents));

		public static readonly DependencyProperty FocusGroupProperty =
			DependencyProperty.RegisterAttached("FocusGroup", typeof(string), typeof(Focusable),
				new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty IsFocusedProperty =
			DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(Focusable),
				new PropertyMetadata(false, OnIsFocusedChanged));

		public static bool GetEnabled([NotNull] DependencyObject obj)
		{
			return (bool)obj.GetValue(EnabledProperty);
		}

		public static void SetEnabled([NotNull] DependencyObject obj, bool value)
		{
			obj.SetValue(EnabledProperty, value);
		}

		public static string GetFocusGroup([NotNull] DependencyObject obj)
		{
			return (string)obj.GetValue(FocusGroupProperty);
		}

		public static void SetFocusGroup([NotNull] DependencyObject obj, string value)
		{
			obj.SetValue(FocusGroupProperty, value);
		}

		public static bool GetIsFocused([NotNull] DependencyObject obj)
		{
			return (bool)obj.GetValue(IsFocusedProperty);
		}

		public static void SetIsFocused([NotNull] DependencyObject obj, bool value)
		{
			obj.SetValue(IsFocusedProperty, value);
		}

		private static void SetFocusEvents([NotNull] DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The direct cast throws if Enabled is attached to something that is not a
			// FrameworkElement.
			FrameworkElement focusable = (FrameworkElement) d;

			// Only a change to true attaches the handler.
			if ((bool) e.NewValue)
			{
				focusable.PreviewMouseDown += TextBoxOnPreviewMouseDown;
			}
		}

		private static void OnIsFocusedChanged([NotNull] DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement element = d as FrameworkElement;
			// FocusIn and FocusOut set IsFocused themselves, which re-enters here. The nested set
			// does not change the value, so no further callback fires and the recursion stops
			// after one level.
			if (!(bool) e.NewValue)
			{
				FocusOut(element);
			}
			else
			{
				FocusIn(element);
			}
		}

		private static void TextBoxOnPreviewMouseDown([CanBeNull] object sender, [NotNull] MouseButtonEventArgs e)
		{
			FrameworkElement textBox = sender as FrameworkElement;
			FrameworkElement currentEntry = _focusIdToElementMap.GetValue(GetFocusGroup(textBox));
			
			// Clicking the element already recorded for its group changes nothing.
			if (Equals(currentEntry, textBox))
			{
				return;
			}

			// A null entry means the group has no focused element yet, so there is nothing to
			// clear.
			if (!Equals(currentEntry, textBox) && currentEntry != null)
			{
				FocusOut(currentEntry);
			}

			FocusIn(textBox);
		}

		private static void FocusIn([NotNull] FrameworkElement focusable)
		{
			string focusGroup = GetFocusGroup(focusable);

			// Set before the map update, so the change callback's nested FocusIn records the same
			// element first.
			SetIsFocused(focusable, true);

			_focusIdToElementMap.AddOrSet(focusGroup, focusable);
		}

		private static void FocusOut([NotNull] FrameworkElement focusable)
		{
			string focusGroup = GetFocusGroup(focusable);

			SetIsFocused(focusable, false);

			_focusIdToElementMap.RemoveIfExists(focusGroup);
		}
	}
}
