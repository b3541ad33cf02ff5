using System.Linq;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Statistics
{
    public class StatDataTests
    {
        [Fact]
        public void MergingStatDataAddsCountsAndNextActionsAndKeepsTheSourceApart()
        {
            var first = new StatData { Cases = 1, Opportunities = 2, ActionProfitAverage = 2 };
            first.GetNextActionStatDatas().Increment(true, ActionTypes.Fold, true, true);
            first.GetOrCreateBetSizingDataSet().GetOrCreateCaseOppNextData(3).CaseOpps.Cases = 1;
            var second = new StatData { Cases = 1, Opportunities = 1, ActionProfitAverage = 4 };
            second.GetNextActionStatDatas().Increment(true, ActionTypes.Fold, false, true);
            second.GetNextActionStatDatas().Increment(false, ActionTypes.Call, true, true);
            second.GetOrCreateBetSizingDataSet().GetOrCreateCaseOppNextData(3).CaseOpps.Cases = 2;
            second.GetOrCreateBetSizingDataSet().GetOrCreateCaseOppNextData(5).CaseOpps.Opps = 1;

            var merged = first.Clone().AddData(second);

            Assert.Equal(2, merged.Cases);
            Assert.Equal(3, merged.Opportunities);
            Assert.Equal(3, merged.ActionProfitAverage, 3);
            Assert.Equal(1, merged.ActionProfitDispersion, 3);
            var heroFold = merged.NextActionsStatDatas.Datas.Single(x => x.IsHerosNextAction && x.ActionType == ActionTypes.Fold);
            Assert.Equal(1, heroFold.Cases);
            Assert.Equal(2, heroFold.Opps);
            Assert.Contains(merged.NextActionsStatDatas.Datas, x => !x.IsHerosNextAction && x.ActionType == ActionTypes.Call);
            Assert.Equal(3, merged.BetSizingDataSet.GetCaseOpp(3).Cases);
            Assert.Equal(1, merged.BetSizingDataSet.GetCaseOpp(5).Opps);
            Assert.Single(first.NextActionsStatDatas.Datas);
            Assert.Equal(1, first.BetSizingDataSet.GetCaseOpp(3).Cases);
        }

        [Fact]
        public void SplitGameTypeDataJoinsBackWithHandsCountedOnce()
        {
            var data = new GameTypeStatData { HandsCount = 1000 };
            for (ushort i = 1; i <= 5; i++)
                data.AddStatData(i, new StatData { Cases = i });

            var chunks = data.SplitOn(3).ToList();
            var joined = GameTypeStatData.FromSplitedData(chunks);

            Assert.Equal(new[] { 2, 2, 1 }, chunks.Select(x => x.FiltersData.Count));
            Assert.Equal(new[] { 1000, 0, 0 }, chunks.Select(x => x.HandsCount));
            Assert.Equal(1000, joined.HandsCount);
            Assert.Equal(15, joined.FiltersData.Values.Sum(x => x.Cases));
        }
    }
}
