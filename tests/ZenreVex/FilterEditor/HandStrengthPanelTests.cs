using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.FilterEditor
{
    public class HandStrengthPanelTests
    {
        private static HandStrengthCardCell Cell(HandValues flop) => new HandStrengthCardCell { FlopHandValueMask = flop };

        // The filter editor's hand strength panel: cells split into cards of their own, the
        // selected cards are joined by And into one card, and the filter keeps that card; one
        // undo brings back the split cards.
        [Fact]
        public void SelectedCardsAreGroupedWithAnOperatorAndTheGroupingIsUndoable()
        {
            var undo = new UndoRedoManager();
            var card = new HandStrengthCard { Items = new List<ProtoObject> { Cell(HandValues.Set), new HandStrengthCardOperator { Operator = HandStrengthOperators.Or }, Cell(HandValues.TwoPair) } };
            var panel = new HandStrengthExpressionPanelViewModel(card, undo, true);

            // The model's card, then the one empty card the panel keeps at the end.
            Assert.Equal(2, panel.Cards.Count);
            Assert.True(panel.Cards.Last().IsEmpty);

            panel.Ungroup(panel.Cards.Take(1).ToList());
            Assert.Equal(2, panel.Cards.Count(x => !x.IsEmpty));
            Assert.Single(panel.Cards, x => x.IsEmpty);

            panel.Cards.Where(x => !x.IsEmpty).Take(2).ToList().ForEach(x => x.IsSelected = true);
            panel.GroupSelection(HandStrengthOperators.And);

            HandStrengthCard grouped = panel.GetModel();
            Assert.Equal(3, grouped.Items.Count);
            Assert.Equal(HandValues.Set, ((HandStrengthCardCell)grouped.Items[0]).FlopHandValueMask);
            Assert.Equal(HandStrengthOperators.And, ((HandStrengthCardOperator)grouped.Items[1]).Operator);
            Assert.Equal(HandValues.TwoPair, ((HandStrengthCardCell)grouped.Items[2]).FlopHandValueMask);

            undo.Undo();
            Assert.Equal(2, panel.Cards.Count(x => !x.IsEmpty));
            Assert.All(panel.Cards.Where(x => !x.IsEmpty), x => Assert.True(x.ContainsSingleCell));
        }
    }
}
