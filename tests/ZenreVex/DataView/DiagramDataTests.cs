/*
 * Checks how preflop diagram data is turned into hand id lists per cell, with raises and calls
 * kept apart, and how filters for range, faced raises, hero and bet-sizing duplicates change those
 * lists. It also checks how the postflop diagram splits its bar among filter groups by hit counts,
 * either horizontally or vertically, and how DistinctBy keeps the first item of each key. The
 * preflop tests go through GetDataProxy and GetHandsIdsAll, and the postflop tests build
 * PostflopDiagramCellRenderData one cell at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The hands behind the preflop diagram by cell, raises and calls apart, and the postflop
    // diagram's bar cells.
    public class DiagramDataTests
    {
        /// <summary>
        /// Takes the cell number, hand id, raise or call, faced raise or bet, hero id and bet
        /// sizing id; the remaining constructor arguments are fixed at false or 0.
        /// </summary>
        private static PreflopCellHandData Hand(int cellNmb, int handId, bool isRaise, bool facedRaiseOrBet = false, byte heroId = 0, int betSizingId = 0)
            => new PreflopCellHandData(cellNmb, handId, false, 0, isRaise, betSizingId, 0, facedRaiseOrBet, heroId);

        private static PreflopDiagramDataMemoryLight Data(params PreflopCellHandData[] hands)
            => new PreflopDiagramDataMemoryLight { PreflopCellDatas = hands.ToList() };

        [Fact]
        public void PreflopHandsAreSplitByCellAndActionNewestFirst()
        {
            var proxy = Data(Hand(0, 1, true), Hand(0, 3, true), Hand(0, 2, false), Hand(14, 4, false))
                .GetDataProxy(false, 0, true, null, false, false, 0);

            // Hands 1 and 3 were added in that order and come back as 3 then 1.
            Assert.Equal(new[] { 3, 1 }, proxy.RaiseHands[0]);
            // Per these asserts, true picks the call hands, so cell 0 gives hand 2 and cell 14
            // gives hand 4; cell 14 has no raises.
            Assert.Equal(new[] { 2 }, proxy.GetHands(true, 0));
            Assert.Equal(new[] { 4 }, proxy.GetHands(true, 14));
            Assert.Empty(proxy.GetHands(false, 14));
        }

        [Fact]
        public void PreflopHandsOutsideTheRangeOfOtherHeroesOrFacingARaiseAreLeftOut()
        {
            // There is one entry per preflop cell, and only cell 0 is in the range.
            var range = new bool[169];
            range[0] = true;
            var data = Data(Hand(0, 1, true), Hand(14, 2, true), Hand(0, 3, true, facedRaiseOrBet: true), Hand(0, 4, true, heroId: 2), Hand(0, 5, true, heroId: 1));

            // The range drops hand 2 because it is in cell 14. Setting the fifth argument drops
            // hand 3, which faced a raise, and a last argument of 1 keeps only hand 5, which has
            // hero id 1; 0 keeps every hero.
            Assert.Equal(new[] { 1, 3, 4, 5 }, data.GetDataProxy(false, 0, false, range, false, false, 0).RaiseHands[0]);
            Assert.Equal(new[] { 1, 4, 5 }, data.GetDataProxy(false, 0, false, null, true, false, 0).RaiseHands[0]);
            Assert.Equal(new[] { 5 }, data.GetDataProxy(false, 0, false, null, true, false, 1).RaiseHands[0]);
        }

        [Fact]
        public void AHandStoredUnderTwoBetSizingsIsListedOnceWhenDistinct()
        {
            var data = Data(Hand(0, 1, false, betSizingId: 1), Hand(0, 1, false, betSizingId: 2));

            // Hand 1 is stored under sizings 1 and 2. It is listed twice unless the sixth argument
            // is true, and GetHandsIdsAll always lists it once.
            Assert.Equal(new[] { 1, 1 }, data.GetDataProxy(false, 0, false, null, false, false, 0).CallHands[0]);
            Assert.Equal(new[] { 1 }, data.GetDataProxy(false, 0, false, null, false, true, 0).CallHands[0]);
            Assert.Equal(new[] { 1 }, data.GetHandsIdsAll(null));
        }

        [Fact]
        public void AllHandIdsOfTheDiagramByAction()
        {
            var data = Data(Hand(0, 1, true), Hand(5, 2, false), Hand(7, 1, true));

            // Hand 1 sits in cells 0 and 7 and is listed once; null gives both actions, true gives
            // raises only and false gives calls only.
            Assert.Equal(new[] { 1, 2 }, data.GetHandsIdsAll(null));
            Assert.Equal(new[] { 1 }, data.GetHandsIdsAll(true));
            Assert.Equal(new[] { 2 }, data.GetHandsIdsAll(false));
        }

        private static PostflopDiagramDataProxy Postflop(params int[] hitsPerGroup)
        {
            return new PostflopDiagramDataProxy
            {
                ListCellDataProxies = hitsPerGroup.Select((hits, i) => new PostflopDiagramCellDataProxy { FilterGroupId = i + 1, FilterGroup = new FilterGroup { Color = "Red" }, HitedHandsCount = hits }).ToList(),
                TotalHands = 10
            };
        }

        private static List<PostflopDiagramCellRenderData> Cells(PostflopDiagramCellContent content, PostflopDiagramDataProxy data)
        {
            var cells = new List<PostflopDiagramCellRenderData>();
            // Groups with no hits get no cell. Each new cell is handed the cells built so far,
            // from which its start point follows.
            foreach (var cell in data.ListCellDataProxies.Where(x => x.HitedHandsCount > 0))
                cells.Add(new PostflopDiagramCellRenderData(content, cell, data, cells));
            return cells;
        }

        [Fact]
        public void PostflopGroupsShareTheBarByTheirHands()
        {
            var cells = Cells(new PostflopDiagramCellContent(), Postflop(2, 0, 6));

            // The shown groups have 2 and 6 hits out of 8, so the widths are 0.25 and 0.75. The
            // second cell starts where the first ends, and the percents are 2/10 and 6/10 of all
            // hands.
            Assert.Equal(new[] { 0.25, 0.75 }, cells.Select(x => x.RelativeWidth));
            Assert.Equal(new[] { 0.0, 0.25 }, cells.Select(x => x.RelativeStartPointX));
            Assert.Equal(new[] { 20, 60 }, cells.Select(x => x.Percents));
            Assert.All(cells, x => Assert.Equal(1.0, x.RelativeHeight));
        }

        [Fact]
        public void PostflopBarsOfEqualSizeOrVertical()
        {
            var equal = Cells(new PostflopDiagramCellContent { IndicatorsHasEqualSizes = true }, Postflop(2, 6));
            // With equal sizes the hit counts are ignored, and each of the two cells gets half the
            // width.
            Assert.Equal(new[] { 0.5, 0.5 }, equal.Select(x => x.RelativeWidth));

            var vertical = Cells(new PostflopDiagramCellContent { IsVertical = true }, Postflop(2, 8));
            Assert.Equal(new[] { 0.5, 0.5 }, vertical.Select(x => x.RelativeWidth));
            // In the vertical layout the widths are equal, and each height is the group's hits
            // over the largest group's: 2/8 = 0.25 and 8/8 = 1.
            Assert.Equal(new[] { 0.25, 1.0 }, vertical.Select(x => x.RelativeHeight));
            Assert.Equal(new[] { 0.0, 0.5 }, vertical.Select(x => x.RelativeStartPointX));
        }

        [Fact]
        public void DistinctByKeepsTheFirstOfEqualKeysInOrder()
        {
            var items = new[] { (3, "a"), (1, "b"), (3, "c"), (2, "d"), (1, "e") };

            // The keys are 3, 1, 3, 2 and 1; "c" and "e" repeat earlier keys and are dropped, and
            // the kept items stay in their first-seen order.
            Assert.Equal(new[] { "a", "b", "d" }, items.DistinctBy(x => (System.IComparable)x.Item1, x => x.Item1).Select(x => x.Item2));
        }
    }
}
