using Xunit;
using ZenreVex.DataView.Services;
using ZenreVex.Poker.Entities;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    public class SolverRangeExportTests
    {
        // A preflop diagram copied for SimplePostflop lists every hand of each cell, a cell the
        // range holds only in part with its share (three decimals); CardrunnersEV groups the hands
        // by their share in whole percents.
        [Fact]
        public void ARangeIsWrittenInEachSolversFormat()
        {
            var cells = new[]
            {
                new WeightedPreflopCell { Cell = new PreflopRangeCellHoldem(0), Weight = 1 },
                new WeightedPreflopCell { Cell = new PreflopRangeCellHoldem(1), Weight = 1 / 3.0 }
            };

            Assert.Equal("AsAc,AsAh,AsAd,AcAh,AcAd,AhAd,AsKs:0.333,AcKc:0.333,AhKh:0.333,AdKd:0.333",
                new SimplePostflopSolverExporter().Export(cells).ToString());
            Assert.Equal("[100]AsAc, AsAh, AsAd, AcAh, AcAd, AhAd[/100], [33]AsKs, AcKc, AhKh, AdKd[/33]",
                new CrevSolverExporter().Export(cells).ToString());
        }
    }
}
