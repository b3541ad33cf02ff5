using System.IO;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using CalsaLia.Tests.ZenreVex.Database;

namespace CalsaLia.Tests.ZenreVex.Config
{
    [Collection(nameof(LocalPostgresCollection))]
    public class ExpressionStatValueTests : LocalPostgresTests
    {
        // An expression stat's value: each [Name] is the stat of that filter in percent; a stat
        // with no opportunities is NaN (the cell shows "--"), dividing by a zero stat gives
        // infinity, and a name no filter has gives no value. (Filter ids map to short ids in the
        // database.)
        [Fact]
        public void ExpressionStatsEvaluateOverTheNamedFiltersStats()
        {
            UseNewDatabase();
            var filters = new Repository<Filter>(new SaveLoadObjectJson(), Path.GetTempPath(), ".filter", Path.GetTempPath());
            filters.AddObject(new Filter { Id = 9001, Name = "VPIP" });
            filters.AddObject(new Filter { Id = 9002, Name = "PFR" });
            filters.AddObject(new Filter { Id = 9003, Name = "3Bet" });
            Workflow.RegisterInstance(filters);
            var data = new GameTypeStatData();
            data.AddStatData(9001, new StatData { Cases = 1, Opportunities = 4 });
            data.AddStatData(9002, new StatData { Cases = 0, Opportunities = 4 });

            Assert.Equal(50.0, new StatisticalExpression { Value = "[VPIP] * 2" }.TryEvaluate(data));
            Assert.True(double.IsPositiveInfinity((double)new StatisticalExpression { Value = "[VPIP] / [PFR]" }.TryEvaluate(data)));
            Assert.True(double.IsNaN((double)new StatisticalExpression { Value = "[3Bet]" }.TryEvaluate(data)));
            Assert.Null(new StatisticalExpression { Value = "[Unknown] + 1" }.TryEvaluate(data));
        }
    }
}
