using Xunit;
using ZenreVex.DataView;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The date range dialog: editing a count turns on its own option, and an applied range is
    // handed out with that option.
    public class ReportDateRangeDialogTests
    {
        [Fact]
        public void EditingTheDaysCountSelectsLastDays()
        {
            var dialog = new ReportDateRangeViewModel { LastAppliedDateRange = new ReportDateRange { AllTime = true, DateEnds = System.DateTime.Now } };
            dialog.SetModel(dialog.LastAppliedDateRange);
            ReportDateRange applied = null;
            dialog.DateRangeChanged += x => applied = x;

            dialog.LastDaysCount = 7;
            dialog.ApplyRangeCommand.Execute(null);

            Assert.True(dialog.IsLastDaysSelected);
            Assert.True(applied.IsLastDaysSelected);
            Assert.Equal(7, applied.LastDaysCount);
        }
    }
}
