namespace ZenreVex.DataView
{
	using System;
	using Common;
	using global::Common;
	using Properties;

	/// <summary>
	/// VM фильтра "Грида" отчета
	/// </summary>
	public class ReportFilterCellViewModel : ObservableObject
	{
		/// <summary>
		/// Титл
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Action на очистку
		/// </summary>
		public Action<ReportFilter> ClearValueAction;

		/// <inheritdoc />
		public ReportFilterCellViewModel(string title, Action<ReportFilter> clearValueAction)
		{
			this.Title = title;
			// Clearing is left to the owner through this callback, which takes the filter to
			// clear.
			this.ClearValueAction = clearValueAction;
		}
	}
}
