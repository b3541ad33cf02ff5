/*
 * Applies a date range through a report's dialog and checks that the report rebuilds once, clears
 * its updated flag and saves the range in the reports config under its type.
 */
using System;
using System.IO;
using Xunit;
using ZenreVex.Config;
using ZenreVex.DataView;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // A report: a date range applied in its dialog is saved for its report type and the report
    // is rebuilt.
    public class ReportViewModelTests : IDisposable
    {
        /// <summary>
        /// Counts Update calls and builds nothing, so the test can see how many times applying a
        /// range rebuilds the report.
        /// </summary>
        private class Report : ReportViewModel
        {
            public int Updates;

            public override void Update() => Updates++;
        }

        public ReportViewModelTests()
        {
            // The reports config is deleted before and after each test, so no range saved by
            // another run is read back.
            File.Delete(new ConfigReports().Path);
        }

        public void Dispose()
        {
            File.Delete(new ConfigReports().Path);
        }

        [Fact]
        public void AppliedDateRangeIsSavedForTheReportTypeAndRebuildsIt()
        {
            var report = new Report { Type = ReportTypes.Rooms, IsUpdated = true };
            report.DateRangeDialog.LastAppliedDateRange = new ReportDateRange { AllTime = true };

            report.DateRangeDialog.Today = true;
            report.DateRangeDialog.ApplyRangeCommand.Execute(null);

            Assert.Equal(1, report.Updates);
            Assert.False(report.IsUpdated);
            Assert.True(new ConfigReports().Load().GetDateRange(ReportTypes.Rooms, false).Today);
        }
    }
}
