/*
 * Builds a graph tab for player statistics: a TabItem whose header shows a shared, frozen graph
 * icon and whose content is a cash or tournament graph control, chosen by the flag given at
 * construction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using ZenreVex.DataModel;
using MaterialDalronexDesign;
using Common;
using System.Windows.Media;
using System;

namespace ZenreVex.DataView
{
    public class GraphsTabItemLogical : FrameworkElementLogical
    {
        /// <summary>
        /// Shared by every instance as the header's opacity mask and created once in the static
        /// constructor.
        /// </summary>
        public static ImageBrush GraphsIconBrush;

        static GraphsTabItemLogical()
        {
            GraphsIconBrush =
                new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/JaneDoe/graph_22x15.png")));
            // Freezing makes the brush read-only, so the one static instance can be shared by
            // every tab.
            GraphsIconBrush.Freeze();
        }

        private readonly PlayerStatisticsData _ds;
        private readonly bool _isTourneyGraphs;

        public GraphsTabItemLogical(PlayerStatisticsData ds, bool isTourneyGraphs)
        {
            _ds = ds;
            _isTourneyGraphs = isTourneyGraphs;
        }

        public override FrameworkElement GetRootView()
        {
            // The header is a white rectangle masked by the icon, so the icon's shape is painted
            // white at 22 by 15.
            var computedPlayerStatisticsItemHeader = new TabItem
            {
                Header = new Rectangle
                {
                    Fill = Brushes.White,
                    OpacityMask = GraphsIconBrush,
                    Width = 22,
                    Height = 15
                },
                Padding = new Thickness(8, 4, 8, 4),
            };

            // The cast gives the conditional the common type MaterialTabControl; tournament graphs
            // also take TournamentSummaries, while cash graphs take only ReportData.
            computedPlayerStatisticsItemHeader.Content = (!_isTourneyGraphs
                ? (MaterialTabControl)new CashGraphsByPeriods(_ds.ReportData)
                : new TournamentsWinGraphsByPeriod(_ds.TournamentSummaries, _ds.ReportData)).AlignLeftTop();

            return computedPlayerStatisticsItemHeader;
        }
    }
}
