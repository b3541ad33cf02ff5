/*
 * Multi-binding converter that produces the content shown for a range report result row, and only
 * when the row is expanded. Custom-stat results become a preflop or postflop stat popup, chosen by
 * whether the report's custom filter is preflop, and are given a margin and a border. All other
 * results are built by StatisticsViewDataConveter from the result's own view data and context.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using ZenreVex.DataView;

namespace ZenreVex.RangeResearch.Controls
{
    public class RangeReportResultViewModelToContentViewConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
            // The binding must supply exactly four values in this order; each cast throws if a
            // slot holds another type.
            var viewData = (StatisticsViewData)values[0];
            var viewContext = (StatisticsViewContext)values[1];
            var isExpanded = (bool)values[2];
            var resultVm = (RangeReportResultViewModel)values[3];

            // Returning null while collapsed means the view is built only once the row is
            // expanded, when the multi-binding re-runs the converter.
            if (!isExpanded)
                return null;

            // In custom-stat mode the stat data must already be loaded, and a missing one throws
            // instead of rendering an empty popup; the (object) cast gives both popup branches a
            // common type.
            return resultVm
                .IsCustomStatMode
                ? resultVm.StatisticsViewData.StatData == null
                    ? throw new InvalidOperationException("resultVm.StatisticsViewData.StatData should be filled until building report result view")
                    : resultVm.Result.Header.Report.CustomFilter.IsPreflopFilter()
                        ? new PreflopStatPopupView(0, resultVm.StatisticsViewData, resultVm.StatisticsViewContext, resultVm.Result.Header.Report.CustomFilter)
                            .WithMargin(20, 20)
                            .PackIntoBorder("#353535", 3)
                        : (object)new PostflopStatPopupView(0, resultVm.StatisticsViewData, resultVm.StatisticsViewContext, resultVm.Result.Header.Report.CustomFilter)
                            .WithMargin(20, 20)
                            .PackIntoBorder("#353535", 3)
                : new StatisticsViewDataConveter().Convert(new object[] {resultVm.StatisticsViewData, resultVm.StatisticsViewContext}, null, null, null);
        }

        /// <summary>
        /// The converter is one-way, so the binding cannot write back through it.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
