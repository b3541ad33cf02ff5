using System.Linq;
using System.Windows;
using Common;
using MaterialDalronexDesign;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The range research screen: the saved range reports (a new one when none is saved), the
    /// selected one's criteria (RangeReportViewModel), its build and its result.
    /// </summary>
    public partial class RangeResearchWindow : MaterialWindow
    {
        private readonly MultiEntityEditorViewModel<RangeReport, RangeReportViewModel> reports = new MultiEntityEditorViewModel<RangeReport, RangeReportViewModel>();

        public RangeResearchWindow()
        {
            InitializeComponent();
            foreach (RangeReport report in Workflow.Get<Repository<RangeReport>>().ListObjects.DefaultIfEmpty(NewReport()))
            {
                reports.EntitiesPool.Items.Add(new RangeReportViewModel(report));
            }

            // The report chosen is opened: its saved result is loaded and shown.
            reports.EntitiesPool.PropertyChanged += (sender, e) => reports.EntitiesPool.SelectedItem?.OpenReportAsync();
            reports.EntitiesPool.SelectedItem = reports.EntitiesPool.Items.First();
            DataContext = reports;
        }

        /// <summary>
        /// A report whose criteria let every player through.
        /// </summary>
        public static RangeReport NewReport()
        {
            return new RangeReport { BaseStatsRange = new BaseStatsRange(), Expression = new StatisticalExpression() };
        }

        private void OnNewReportClick(object sender, RoutedEventArgs e)
        {
            var report = new RangeReportViewModel(NewReport());
            reports.EntitiesPool.Items.Add(report);
            reports.EntitiesPool.SelectedItem = report;
        }

        /// <summary>
        /// The stat of the report is made or chosen in the filter editor.
        /// </summary>
        private void OnChooseCustomStatClick(object sender, RoutedEventArgs e)
        {
            Filter filter = Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditorDialog(new Filter());
            if (filter != null)
                reports.EntitiesPool.SelectedItem.CustomFilterDialog.Entity = filter;
        }
    }
}
