using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built report as the range research screen shows it: its statistics, the context they are
    /// shown in (the report, its custom filter and popup) and whether it is selected and loaded.
    /// </summary>
    public class RangeReportResultViewModel : ObservableObject
    {
        private bool isSelected;

        private bool isLoaded;

        public RangeReportResultViewModel(RangeReportResult result)
        {
            Result = result;
            RangeReport report = result.Header.Report;

            StatisticsViewContext = new StatisticsViewContext
            {
                IsRangeResearchReport = true,
                RangeReseachReport = report,
                RangeResearchReportCustomFilter = report.CustomFilter,
                PopupProfile = report.CustomPopup ?? MultyEntityExtensions.GetEntity<PopupProfile>(report.PopupProfileId)
            };

            StatisticsViewData = new StatisticsViewData
            {
                GameTypeOption = ConfigGameTypes.I.FindGameType(report.GameTypeOptionId),
                GameTypeStatData = result.Data?.Data,
                HandsCount = result.Data?.Data?.HandsCount ?? 0,
                StatData = report.IsCustomFilterReport ? result.Data?.Data?.GetStatData(report.CustomFilter.Id) : null
            };

            IsLoaded = result.Data != null;
        }

        public RangeReportResult Result { get; }

        public StatisticsViewData StatisticsViewData { get; }

        public StatisticsViewContext StatisticsViewContext { get; }

        /// <summary>
        /// The report shows one stat (its custom filter) instead of a popup.
        /// </summary>
        public bool IsCustomStatMode => Result.Header.Report.IsCustomFilterReport;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// False when the shown statistics no longer match the report (its popup changed).
        /// </summary>
        public bool IsLoaded
        {
            get { return isLoaded; }
            set
            {
                isLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        /// <summary>
        /// Shows the report's statistics in a window of their own, in the given context.
        /// </summary>
        public void OpenPopupDetached(StatisticsViewContext context)
        {
            new Window
            {
                Content = new StatisticsViewDataConveter().Convert(new object[] { StatisticsViewData, context }, null, null, null),
                SizeToContent = SizeToContent.WidthAndHeight
            }.Show();
        }
    }
}
