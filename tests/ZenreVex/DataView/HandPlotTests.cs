/*
 * Tests the hand details window. StreetHandPlotInfo groups each run of folds into one entry, the
 * eager and lazy navigation providers step through hands and stop at the ends, the lazy provider
 * reads hands by id only when it steps to them, a limit hand's title shows its bets, and
 * ConfigHandPlotViewModel saves each change and raises Changed. The settings file is deleted
 * before and after every test so saved settings do not carry over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The hand details window: a street's actions with its runs of folds, the hands it steps
    // through, and its settings.
    public class HandPlotTests : IDisposable
    {
        /// <summary>
        /// Every action built here is on the preflop street.
        /// </summary>
        private static ActionInHand Action(string nickname, ActionTypes type, double amount = 0)
            => new ActionInHand { Nickname = nickname, Type = type, Amount = amount, Street = Streets.Preflop };

        private class HandsById : IHandsProvider
        {
            /// <summary>
            /// Records each id it is asked for, so a test can see which hands were read and when.
            /// </summary>
            public readonly List<int> Asked = new List<int>();

            public Hand GetHand(int idInDatase)
            {
                Asked.Add(idInDatase);
                return new Hand { IdInDatabase = idInDatase };
            }
        }

        public HandPlotTests()
        {
            // Removes any saved settings, so the test starts from the file missing.
            File.Delete(new ConfigHandPlot().Path);
        }

        public void Dispose()
        {
            File.Delete(new ConfigHandPlot().Path);
        }

        // Folds in a row are one entry that keeps each fold; the other actions stay single, in order.
        [Fact]
        public void RunsOfFoldsBecomeOneEntryBetweenTheOtherActions()
        {
            var street = StreetHandPlotInfo.FromStreetData(new StreetData
            {
                Street = Streets.Preflop,
                Actions = { Action("a", ActionTypes.Fold), Action("b", ActionTypes.Fold), Action("c", ActionTypes.Raise, 3), Action("d", ActionTypes.Fold) }
            });

            // Folds a and b form one entry, the raise by c is a second entry and the fold by d is
            // a third.
            Assert.Equal(3, street.Actions.Count);
            var folds = Assert.IsType<MultipleFoldsActionHandPlotInfo>(street.Actions[0]);
            Assert.Equal(2, folds.FoldsCount);
            Assert.Equal(new[] { "a", "b" }, folds.FoldActions.Select(x => x.Nickname));
            var raise = Assert.IsType<SingleActionHandPlotInfo>(street.Actions[1]);
            Assert.Equal(("c", ActionTypes.Raise, 3.0), (raise.Nickname, raise.Type, raise.Amount));
            // A single fold between other actions still gets a MultipleFoldsActionHandPlotInfo
            // entry.
            Assert.Equal("d", Assert.IsType<MultipleFoldsActionHandPlotInfo>(street.Actions[2]).FoldActions.Single().Nickname);
        }

        [Fact]
        public void NavigationStepsThroughTheListUpToItsEnds()
        {
            var hands = new List<Hand> { new Hand(), new Hand(), new Hand() };
            // The provider starts on the middle of three hands, so both directions are open at
            // first.
            IHandPlotNavigationProvider navigation = new HandPlotNavigationProvider(hands, 1);

            Assert.True(navigation.IsPreviousHandAvailable);
            Assert.Same(hands[2], navigation.NextHand());
            Assert.False(navigation.IsNextHandAvailable);
            Assert.Same(hands[1], navigation.PreviousHand());
            Assert.Same(hands[0], navigation.PreviousHand());
            Assert.False(navigation.IsPreviousHandAvailable);
            Assert.True(navigation.IsNextHandAvailable);
        }

        // Hands listed by their ids are read one by one, when stepped to.
        [Fact]
        public void LazyNavigationReadsEachHandByItsIdWhenReached()
        {
            var handsById = new HandsById();
            IHandPlotNavigationProvider navigation = new HandPlotNavigationProviderLazy(new List<int> { 7, 9 }, 0, handsById);

            Assert.False(navigation.IsPreviousHandAvailable);
            // Nothing is read when the provider is created, not even hand 7 at the start index.
            Assert.Empty(handsById.Asked);
            Assert.Equal(9, navigation.NextHand().IdInDatabase);
            Assert.False(navigation.IsNextHandAvailable);
            Assert.Equal(7, navigation.PreviousHand().IdInDatabase);
            // Hand 7 is read only when the provider steps back to it, after hand 9.
            Assert.Equal(new[] { 9, 7 }, handsById.Asked);
        }

        // The title of a limit hand gives its small and big bet.
        [Fact]
        public void ALimitHandsTitleGivesItsBets()
        {
            // Uses the limit hand history text from PokerStarsParserTests.
            Hand hand = Hand.FromHandHistory(Parse.PokerStarsParserTests.LimitHand);

            Assert.Equal("15/30 LIM Texas Hold'em", HandPlotInfo.FromHand(hand, null).GameTypeString);
        }

        // A setting changed in the window is saved at once and the plot is told to rebuild.
        [Fact]
        public void AChangedSettingIsSavedAndAnnounced()
        {
            var settings = new ConfigHandPlotViewModel(new ConfigHandPlot { ShowBetSizing = true });
            int changes = 0;
            settings.Changed += () => changes++;

            Assert.True(settings.ShowBetSizing);
            // Building the view model from a config does not raise Changed.
            Assert.Equal(0, changes);

            settings.HideNicknames = true;

            Assert.Equal(1, changes);
            // A fresh load from the file shows both the new setting and the one the view model
            // started with.
            ConfigHandPlot saved = new ConfigHandPlot().Load();
            Assert.True(saved.HideNicknames);
            Assert.True(saved.ShowBetSizing);
            Assert.True(saved.ToHandPlotOptions().HideNicknames);
        }
    }
}
