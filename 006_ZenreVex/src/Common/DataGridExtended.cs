/*
 * Extends DataGrid so its selection can be bound. Every selection change copies the SelectedItems
 * reference into the SelectedItemsList dependency property and scrolls the current item into view.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
	public class DataGridExtended : DataGrid
	{
		public DataGridExtended()
		{
			SelectionChanged += _UIGridSelected_SelectionChanged;
		}

		private void _UIGridSelected_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SelectedItemsList = this.SelectedItems;
			// With nothing selected, SelectedItem is null and no scrolling happens.
			if (this.SelectedItem != null)
			{
				this.ScrollIntoView(this.SelectedItem);
			}
		}
		public IList SelectedItemsList
		{
			get { return (IList)GetValue(SelectedItemsListProperty); }
			set { SetValue(SelectedItemsListProperty, value); }
		}
		public static readonly DependencyProperty SelectedItemsListProperty = DependencyProperty.Register("SelectedItemsList", typeof(IList), typeof(DataGridExtended),new PropertyMetadata(null));
	}
}
