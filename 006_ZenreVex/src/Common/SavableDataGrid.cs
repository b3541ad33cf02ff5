using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Datagrid that can save and load the column order and widths.
    /// </summary>
    public class SavableDataGrid : DataGrid
    {
        /// <summary>
        /// The id of the attached property for getting column ids.
        /// </summary>
        public static readonly DependencyProperty ColumnInfoIdProperty;

        /// <summary>
        /// Return the column id for the given object.
        /// </summary>
        /// <param name="obj">  Object to return column id for.</param>
        /// <returns>
        /// Column id for the column.
        /// </returns>
        public static string GetColumnInfoId(DependencyObject obj) => (string)obj.GetValue(ColumnInfoIdProperty);

        /// <summary>
        /// Sets the column id for the given object.
        /// </summary>
        /// <param name="obj">      Object to set column id for.</param>
        /// <param name="value">    Value to set.</param>
        public static void SetColumnInfoId(DependencyObject obj, string value) => obj.SetValue(ColumnInfoIdProperty, value);

        /// <summary>
        /// Type of the column info property.
        /// </summary>
        public static readonly DependencyProperty ColumnInfoProperty;

        /// <summary>
        /// Property for storing all column info's.
        /// </summary>
        public ObservableCollection<ColumnInfo> ColumnInfo
        {
            get => (ObservableCollection<ColumnInfo>)this.GetValue(ColumnInfoProperty);
            set => this.SetValue(ColumnInfoProperty, value);
        }

        private bool _mouseDownOnCardChanged;
        private bool _attaching;

        /// <summary>
        /// Called when the binding changes.
        /// </summary>
        /// <param name="d"> Object on which the properties change.</param>
        /// <param name="e"> Event args.</param>
        private static void OnColumnInfoBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast assumes the property is only registered on SavableDataGrid, which the
            // static constructor guarantees.
            var dataGrid = (SavableDataGrid)d;

            // RetrieveColumnInfo sets ColumnInfo from the grid's own columns; applying that value
            // back would reset sorting and reorder columns mid-change, so the flag suppresses the
            // callback.
            if (!dataGrid._attaching)
                dataGrid.ApplyColumnInfo();
        }

        /// <summary>
        /// Called when the grid has been initialized.
        /// </summary>
        /// <param name="e">    Event args.</param>
        protected override void OnInitialized(EventArgs e)
        {
            // Value-changed handlers are attached per column on Loaded and removed on Unloaded, so
            // columns added after Loaded are not tracked until the next load.
            Loaded += (x, y) =>
            {
                foreach (var column in Columns)
                {
                    sortDirectionPropertyDescriptor.AddValueChanged(column, sortDirectionChangedHandler);
                    widthPropertyDescriptor.AddValueChanged(column, widthPropertyChangedHandler);
                }
            };

            // DependencyPropertyDescriptor.AddValueChanged keeps a strong reference to the
            // handler, so removing it here lets the grid be collected once unloaded.
            Unloaded += (x, y) =>
            {
                foreach (var column in Columns)
                {
                    sortDirectionPropertyDescriptor.RemoveValueChanged(column, sortDirectionChangedHandler);
                    widthPropertyDescriptor.RemoveValueChanged(column, widthPropertyChangedHandler);
                }
            };

            // The descriptors and handlers are created before the Loaded lambda can run, since
            // Loaded always fires after OnInitialized returns.
            sortDirectionPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataGridColumn.SortDirectionProperty, typeof(DataGridColumn));
            sortDirectionChangedHandler = (x, y) => RetrieveColumnInfo();

            widthPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(DataGridColumn.WidthProperty, typeof(DataGridColumn));
            // A width change only marks the info as dirty; a drag resize raises many width
            // changes, and the snapshot is taken once on mouse-up instead.
            widthPropertyChangedHandler = (x, y) => _mouseDownOnCardChanged = true;

            base.OnInitialized(e);
        }

        /// <summary>
        /// Called to retrieve the current column info.
        /// </summary>
        private void RetrieveColumnInfo()
        {
            // The flag must be cleared after the assignment; if the setter threw, later bindings
            // would stop applying until the next successful retrieve.
            _attaching = true;
            // A new collection is assigned rather than the existing one being edited, so the
            // two-way binding sees a property change and pushes the snapshot to the source.
            ColumnInfo = new ObservableCollection<ColumnInfo>(Columns.Select(x => new ColumnInfo(x)));
            _attaching = false;
        }

        /// <summary>
        /// Called whenever a column is reordered.
        /// </summary>
        /// <param name="e">   Event args.</param>
        protected override void OnColumnReordered(DataGridColumnEventArgs e)
        {
            RetrieveColumnInfo();
            base.OnColumnReordered(e);
        }

        /// <summary>
        /// Called when the left mouse button goes up.
        /// </summary>
        /// <param name="e">	Event args.</param>
        protected override void OnPreviewMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Preview runs before the header handles the release, so the snapshot reflects the
            // final width of a resize drag.
            if (_mouseDownOnCardChanged)
            {
                _mouseDownOnCardChanged = false;
                RetrieveColumnInfo();
            }

            base.OnPreviewMouseLeftButtonUp(e);
        }

        /// <summary>
        /// Is called to reflect the changed ColumnInfo.
        /// </summary>
        private void ApplyColumnInfo()
        {
            void Apply()
            {
                if (ColumnInfo != null)
                {
                    foreach (var info in ColumnInfo)
                    {
                        var column = info;
                        // Columns without a ColumnInfoId attached property never match, and a
                        // saved id with no matching column is skipped; the first column with an
                        // equal id wins on duplicates.
                        var foundColumn = Columns.FirstOrDefault(x => column.ColumnId.Equals(GetColumnInfoId(x)));

                        if (foundColumn != null)
                        {

                            // Each info applies its own sort direction and adds the matching
                            // sort description to the grid's SortDescriptions collection.
                            info.Apply(foundColumn, Columns.Count, Items.SortDescriptions);
                        }
                    }
                }
            }

            void Clear()
            {
                // Existing sort descriptions are cleared before applying so a stale sort does not
                // survive a loaded layout.
                Items.SortDescriptions.Clear();
            }

            // Clear must run before Apply so the restored column state is not combined with the
            // previous sorting.
            Clear();
            Apply();
        }

        /// <summary>
        /// Creates the data grids.
        /// </summary>
        public SavableDataGrid()
        {
        }

        /// <summary>
        /// Initializes the class.
        /// </summary>
        static SavableDataGrid()
        {
            // Attached so ids can be set on DataGridColumn objects in markup.
            ColumnInfoIdProperty = DependencyProperty.RegisterAttached("ColumnInfoId", typeof(string), typeof(SavableDataGrid), new PropertyMetadata(default(string)));
            // Two-way by default so snapshots taken from user changes flow back to the bound
            // source without Mode=TwoWay on every binding.
            ColumnInfoProperty = DependencyProperty.Register("ColumnInfo", typeof(ObservableCollection<ColumnInfo>), typeof(SavableDataGrid),
                new FrameworkPropertyMetadata(default(ObservableCollection<ColumnInfo>),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnColumnInfoBindingChanged));
        }

        private DependencyPropertyDescriptor sortDirectionPropertyDescriptor;
        private EventHandler sortDirectionChangedHandler;

        private DependencyPropertyDescriptor widthPropertyDescriptor;
        private EventHandler widthPropertyChangedHandler;

    }

    /// <summary>
    /// Column info to save and load column data.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public partial class ColumnInfo
    {
        /// <summary>
        /// Id of the column.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public string ColumnId;

        /// <summary>
        /// The sort direction of the column. Null if no sorting is applied.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public ListSortDirection? SortDirection;

        /// <summary>
        /// Display index of the column.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public int DisplayIndex;

        /// <summary>
        /// Width of this column, in device-independent units (1/96th inch per unit).
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        public double WidthValue;

        /// <summary>
        /// Gets the units (pixels, cells) that the Width property is expressed in.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public DataGridLengthUnitType WidthType;

        public ColumnInfo()
        {
        }

        /// <summary>
        /// The column's current id, sort direction, position and width.
        /// </summary>
        public ColumnInfo(DataGridColumn column)
        {
            ColumnId = SavableDataGrid.GetColumnInfoId(column);
            SortDirection = column.SortDirection;
            DisplayIndex = column.DisplayIndex;
            WidthValue = column.Width.Value;
            WidthType = column.Width.UnitType;
        }

        /// <summary>
        /// Applies to the given column.
        /// </summary>
        /// <param name="column">               Column to apply the info to.</param>
        /// <param name="gridColumnCount">      Amount of columns in the grid.</param>
        /// <param name="sortDescriptions">     Reference to the datagrids sort descriptions.</param>
        public void Apply(DataGridColumn column, int gridColumnCount, SortDescriptionCollection sortDescriptions)
        {
            // Fixed-size columns keep their markup width even if a saved width exists.
            if (column.CanUserResize)
                column.Width = new DataGridLength(WidthValue, WidthType);

            // Columns that cannot be sorted keep their current sort direction.
            if (column.CanUserSort)
            {
                column.SortDirection = this.SortDirection;
                if (this.SortDirection.HasValue)
                    sortDescriptions.Add(new SortDescription(column.SortMemberPath, this.SortDirection.Value));
            }

            // We can't reorder a column when the user may not reorder it.
            if (column.DisplayIndex != DisplayIndex && column.CanUserReorder)
            {
                // Clamps the saved index into range, for example a saved index of 7 with 5 columns
                // becomes 4; with 0 columns the bound is 0.
                var maxIndex = gridColumnCount != 0 ? (gridColumnCount - 1) : 0;
                // Negative saved indexes are not clamped and are passed through to
                // DataGridColumn.DisplayIndex as stored.
                column.DisplayIndex = DisplayIndex <= maxIndex ? DisplayIndex : maxIndex;
            }
        }
    }
}
