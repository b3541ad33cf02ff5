/*
 * Declares one attached bool, IsAllItemsInGroupSelected, which defaults to false and has plain
 * accessors. It has no change callback, so setting it only stores the value for whatever reads it.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;

namespace ZenreVex.Common
{
	public class GroupedSelectable
	{
		public static readonly DependencyProperty IsAllItemsInGroupSelectedProperty =
			DependencyProperty.RegisterAttached("IsAllItemsInGroupSelected", typeof(bool), typeof(GroupedSelectable),
				new PropertyMetadata(false));

		public static bool GetIsAllItemsInGroupSelected([NotNull] DependencyObject obj)
		{
			return (bool)obj.GetValue(IsAllItemsInGroupSelectedProperty);
		}

		public static void SetIsAllItemsInGroupSelected([NotNull] DependencyObject obj, bool value)
		{
			obj.SetValue(IsAllItemsInGroupSelectedProperty, value);
		}
	}
}
