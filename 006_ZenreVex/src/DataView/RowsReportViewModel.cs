using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report shown as rows (TRow) under a first column of row titles, with a total of them
    /// (TTotal), both worked out anew on each update.
    /// </summary>
    public abstract class RowsReportViewModel<TRow, TTotal> : ReportViewModel
    {
        private List<TRow> rows = new List<TRow>();
        private TTotal total;

        protected RowsReportViewModel(ReportTypes type, bool isTourney, ICustomSorter sorter, IReportRowTitleConverter rowTitleConverter)
        {
            Type = type;
            IsTourney = isTourney;
            Name = type.GetName();
            Sorter = sorter;
            RowTitleConverter = rowTitleConverter;
            LoadSettings();
        }

        public List<TRow> Rows
        {
            get { return rows; }
            private set
            {
                rows = value;
                RaisePropertyChanged(nameof(Rows));
            }
        }

        public TTotal Total
        {
            get { return total; }
            protected set
            {
                total = value;
                RaisePropertyChanged(nameof(Total));
            }
        }

        /// <summary>
        /// Orders the rows by their titles; null orders them by the titles' own order.
        /// </summary>
        public ICustomSorter Sorter { get; }

        /// <summary>
        /// The text of the rows' titles (ReportRowTitleConverter); null shows the titles as they are.
        /// </summary>
        public IReportRowTitleConverter RowTitleConverter { get; }

        public string FirstColumnHeader => Type.GetFirstColumnHeader();

        public override void Update()
        {
            _ = UpdateAsync();
        }

        public Task UpdateAsync()
        {
            return UpdateAsync(token =>
            {
                List<TRow> newRows = GetRows(token, out TTotal newTotal);
                token.ThrowIfCancellationRequested();
                Rows = newRows;
                Total = newTotal;
            });
        }

        protected abstract List<TRow> GetRows(CancellationToken token, out TTotal newTotal);

        /// <summary>
        /// One row per group of the items (made by newRow from the group, each item added to it by
        /// add), in the sorter's order.
        /// </summary>
        protected List<TRow> GetGroupRows<TItem>(IEnumerable<TItem> items, Func<TItem, object> getGroup, Func<object, TRow> newRow, Action<TRow, TItem> add, Func<TRow, object> getTitle)
        {
            var rowsByGroup = new Dictionary<object, TRow>();
            foreach (TItem item in items)
            {
                object group = getGroup(item);
                if (!rowsByGroup.TryGetValue(group, out TRow row))
                {
                    row = newRow(group);
                    rowsByGroup.Add(group, row);
                }

                add(row, item);
            }

            List<TRow> result = rowsByGroup.Values.ToList();
            if (Sorter != null)
                result.Sort((x, y) => Sorter.Compare(x, y));
            else
                result.Sort((x, y) => Comparer<object>.Default.Compare(getTitle(x), getTitle(y)));
            return result;
        }
    }
}
