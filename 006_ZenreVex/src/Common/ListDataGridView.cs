/*
 * Defines a WPF control that exposes list-view settings as dependency properties: a title, an
 * add-button label, a column collection, flags for sorting, read-only, hiding columns on an empty
 * list and showing the add button, and a minimum grid height. Its only tie to the applied template
 * is the DataGrid property, which looks up the part named PART_DataGrid. The column list type is
 * an observable collection of DataGrid columns.
 */
namespace ZenreVex.Common
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// A named, non-generic collection type for Columns; it adds no members and raises change
	/// notifications as columns are added or removed.
	/// </summary>
	public class DataGridColumnsCollection : System.Collections.ObjectModel.ObservableCollection<DataGridColumn>
	{
	}

	public class ListDataGridView : Control
	{
		private bool canSor = false;
		public static readonly DependencyProperty TitleProperty;
		public static readonly DependencyProperty AddButtonNameProperty;
		public static readonly DependencyProperty ColumnsProperty;
		public static readonly DependencyProperty CanUserSortColumnsProperty;
		public static readonly DependencyProperty IsReadOnlyProperty;
		public static readonly DependencyProperty HideColumnsIfItemsEmptyProperty;
		public static readonly DependencyProperty ShowAddButtonProperty;
		public static readonly DependencyProperty GridMinHeightProperty;

		/// <summary>
		/// Searched on every read; returns null before the template is applied, or when the part is
		/// absent or is not a DataGrid.
		/// </summary>
		public DataGrid DataGrid
		{
			get { return this.GetTemplateChild("PART_DataGrid") as DataGrid; }
		}

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public string AddButtonName
		{
			get { return (string)GetValue(AddButtonNameProperty); }
			set { SetValue(AddButtonNameProperty, value); }
		}


		/// <summary>
		/// Defaults to null, so a collection has to be assigned before columns can be added.
		/// </summary>
		public DataGridColumnsCollection Columns
		{
			get { return (DataGridColumnsCollection)GetValue(ColumnsProperty); }
			set { SetValue(ColumnsProperty, value); }
		}

		public bool CanUserSortColumns
		{
			get { return (bool)GetValue(CanUserSortColumnsProperty); }
			set { SetValue(CanUserSortColumnsProperty, value); }
		}

		public bool IsReadOnly
		{
			get { return (bool)GetValue(IsReadOnlyProperty); }
			set { SetValue(IsReadOnlyProperty, value); }
		}

		public bool HideColumnsIfItemsEmpty
		{
			get { return (bool)GetValue(HideColumnsIfItemsEmptyProperty); }
			set { SetValue(HideColumnsIfItemsEmptyProperty, value); }
		}

		public bool ShowAddButton
		{
			get { return (bool)GetValue(ShowAddButtonProperty); }
			set { SetValue(ShowAddButtonProperty, value); }
		}

		public double GridMinHeight
		{
			get { return (double)GetValue(GridMinHeightProperty); }
			set { SetValue(GridMinHeightProperty, value); }
		}

		/// <summary>
		/// Only defers to the base; no template part is cached, which is why DataGrid looks its
		/// part up on each access.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();			
		}

		static ListDataGridView()
		{
			TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ListDataGridView), new PropertyMetadata(null));
			AddButtonNameProperty = DependencyProperty.Register("AddButtonName", typeof(string), typeof(ListDataGridView), new PropertyMetadata(null));
			ColumnsProperty = DependencyProperty.Register("Columns", typeof(DataGridColumnsCollection), typeof(ListDataGridView), new PropertyMetadata(null));
			// Every boolean setting here defaults to true, while the two strings and Columns
			// default to null.
			CanUserSortColumnsProperty = DependencyProperty.Register("CanUserSortColumns", typeof(bool), typeof(ListDataGridView), new PropertyMetadata(true));
			IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ListDataGridView), new PropertyMetadata(true));
            HideColumnsIfItemsEmptyProperty = DependencyProperty.Register("HideColumnsIfItemsEmpty", typeof(bool), typeof(ListDataGridView), new PropertyMetadata(true));

			ShowAddButtonProperty = DependencyProperty.Register("ShowAddButton", typeof(bool), typeof(ListDataGridView), new PropertyMetadata(true));
			// Defaults to 0 through default(double).
			GridMinHeightProperty = DependencyProperty.Register("GridMinHeight", typeof(double), typeof(ListDataGridView), new PropertyMetadata(default(double)));


		}
	}
}
