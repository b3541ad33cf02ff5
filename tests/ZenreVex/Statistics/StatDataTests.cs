/*
 * Checks the statistics containers: merging one StatData into a clone of another, splitting a game
 * type's filter data into chunks and joining it back, an empty bet-sizing set, and game-type
 * totals that roll subtypes up under a temporary global configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Model;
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

            // Merging into a clone leaves first untouched, which the last two assertions check.
            var merged = first.Clone().AddData(second);

            Assert.Equal(2, merged.Cases);
            Assert.Equal(3, merged.Opportunities);
            // Profit averages 2 and 4, one case each, combine to 3, and both lie 1 away from it,
            // giving a dispersion of 1.
            Assert.Equal(3, merged.ActionProfitAverage, 3);
            Assert.Equal(1, merged.ActionProfitDispersion, 3);
            // The two hero-fold increments differ only in their third argument, and together they
            // read as one case out of two opportunities.
            var heroFold = merged.NextActionsStatDatas.Datas.Single(x => x.IsHerosNextAction && x.ActionType == ActionTypes.Fold);
            Assert.Equal(1, heroFold.Cases);
            Assert.Equal(2, heroFold.Opps);
            Assert.Contains(merged.NextActionsStatDatas.Datas, x => !x.IsHerosNextAction && x.ActionType == ActionTypes.Call);
            // Size 3 adds 1 and 2 cases; size 5 exists only in second and is carried over.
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

            // Five filter entries split three ways fall into chunks of 2, 2 and 1; only the first
            // chunk keeps HandsCount, so joining does not count the 1000 hands three times, and
            // cases 1 through 5 sum to 15.
            var chunks = data.SplitOn(3).ToList();
            var joined = GameTypeStatData.FromSplitedData(chunks);

            Assert.Equal(new[] { 2, 2, 1 }, chunks.Select(x => x.FiltersData.Count));
            Assert.Equal(new[] { 1000, 0, 0 }, chunks.Select(x => x.HandsCount));
            Assert.Equal(1000, joined.HandsCount);
            Assert.Equal(15, joined.FiltersData.Values.Sum(x => x.Cases));
        }

        // A bet-sizing set that never met an opportunity holds no data; its sizings read as empty.
        [Fact]
        public void BetSizingSetWithoutDataReadsAsEmpty()
        {
            var set = new BetSizingDataSet();
            set.Increment(3, true, false, ActionTypes.Unknown, null, 0);

            Assert.Equal(0, set.GetStatValue(3).Opps);
            Assert.Null(set.GetNexHerosAction(3));
        }

        // A hand is kept under the most specific game type it hits, so a game type's statistics
        // add up its own and its subtypes' data, for all players and for one hero alike; hero 0
        // stands for all heroes of that game type only.
        [Fact]
        public void GameTypeStatisticsAddUpTheSubtypes()
        {
            // ConfigGameTypes.I is global, so it is swapped for two options here and restored in
            // finally; the option with no room is the parent of the PokerStars one.
            ConfigGameTypes previous = ConfigGameTypes.I;
            var holdem = new GameTypeOption { Id = 9001, GameType = new GameType() };
            var stars = new GameTypeOption { Id = 9002, GameType = new GameType { Room = Rooms.PokerStars } };
            ConfigGameTypes.I = new ConfigGameTypes { GameTypes = new List<GameTypeOption> { holdem, stars } };
            try
            {
                var psd = new PlayerStatisticsData();
                psd.GetGameTypeDateOrCreate(holdem.Id).IncrementHandsCount(2);
                psd.GetGameTypeDateOrCreate(stars.Id).IncrementHandsCount(3);
                psd.GetHerosGameTypeDateOrCreate(holdem.Id, 1).IncrementHandsCount(2);
                psd.GetHerosGameTypeDateOrCreate(stars.Id, 1).IncrementHandsCount(3);
                psd.GetHerosGameTypeDateOrCreate(stars.Id, 2).IncrementHandsCount(4);

                // Holdem's full count is its own 2 plus stars' 3; stars alone stays at 3.
                Assert.Equal(5, psd.GetGameTypeDataFull(holdem.Id).HandsCount);
                Assert.Equal(3, psd.GetGameTypeDataFull(stars.Id).HandsCount);
                Assert.Equal(5, psd.GetHerosGameTypeDataFull(holdem.Id, 1).HandsCount);
                // Hero 0 adds heroes 1 and 2 under stars, 3 plus 4, and leaves out hero 1's 2
                // hands under holdem.
                Assert.Equal(7, psd.GetHerosGameTypeDataFull(stars.Id, 0).HandsCount);
            }
            finally
            {
                ConfigGameTypes.I = previous;
            }
        }
    }
}
