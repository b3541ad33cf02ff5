using System.Collections.Generic;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Statistics
{
    /// <summary>
    /// The filter engine's rules, player by player over processed hands: "opp", "opp case" or "-".
    /// </summary>
    public class HandFilterCheckerTests
    {
        private static string Flags(Filter filter, Hand hand, string nickname, ActionHitsRanges ranges = null)
        {
            HitCaseOpp result = new HandFilterChecker(hand, ranges).Check(new FilterCheckProxy { BaseFilter = filter }, hand.FindPlayer(nickname)).HitCaseOpp;
            return (result.Opp ? "opp" : "-") + (result.Case ? " case" : "");
        }

        // mp folds, co opens, btn 3-bets, the blinds fold, co calls; btn c-bets the flop.
        private static Hand ThreeBetPot() => new TestHand("mp", "co", "btn", "sb", "bb")
            .Preflop("mp folds", "co raises 0.75", "btn raises 2.25", "sb folds", "bb folds", "co calls 1.5")
            .Flop("Ah7c2d", "co checks", "btn bets 2", "co folds")
            .Wins("btn", 4.85)
            .Process();

        // co opens, btn calls; co checks the flop and calls, checks the turn, bets the river.
        private static Hand SingleRaisedPot() => new TestHand("mp", "co", "btn", "sb", "bb")
            .Preflop("mp folds", "co raises 0.75", "btn calls 0.75", "sb folds", "bb folds")
            .Flop("Ah7c2d", "co checks", "btn bets 1", "co calls 1")
            .Turn("Ks", "co checks", "btn checks")
            .River("3h", "co bets 2", "btn folds")
            .Wins("co", 3.85)
            .Process();

        [Fact]
        public void TheLastActionIsTheDecisionAndBetsOrRaisesOutsideTheRowBreakIt()
        {
            Hand hand = ThreeBetPot();
            Filter openRaise = Filter.Create("RFI").PlayerRaises.FirstNonFoldAction.Compile();
            Assert.Equal("opp case", Flags(openRaise, hand, "co"));
            Assert.Equal("opp", Flags(openRaise, hand, "mp"));
            Assert.Equal("-", Flags(openRaise, hand, "btn"));

            // The blinds faced the 3-bet, not the open raise: that raise is not in the row.
            Filter threeBet = Filter.Create("3Bet").VillainRaises.FirstRaiseOnStreet.PlayerRaises.Compile();
            Assert.Equal("opp case", Flags(threeBet, hand, "btn"));
            Assert.Equal("-", Flags(threeBet, hand, "sb"));

            // A row ending with a villain's action: the player did 3-bet, and faced the call of the
            // same villain (id 1); another villain (id 2) only had the chance to call.
            Filter facedCall = Filter.Create("Faced call").VillainRaises.Id(1).PlayerRaises.VillainCalls.Id(1).Compile();
            Assert.Equal("opp case", Flags(facedCall, hand, "btn"));
            Filter facedOtherCall = Filter.Create("Faced other call").VillainRaises.Id(1).PlayerRaises.VillainCalls.Id(2).Compile();
            Assert.Equal("opp", Flags(facedOtherCall, hand, "btn"));

            // Earlier streets must be found whole: the c-bet needs the player's preflop raise.
            Filter cbet = Filter.Create("Cbet").PlayerRaises.Flop.PlayerBets.Compile();
            Assert.Equal("opp case", Flags(cbet, hand, "btn"));
            Assert.Equal("opp", Flags(cbet, hand, "co"));
            Assert.Equal("-", Flags(cbet, hand, "mp"));
        }

        [Fact]
        public void StreetsOrDetailsAndHandOptionsNarrowTheHands()
        {
            Hand hand = SingleRaisedPot();
            Filter later = Filter.Create("Turn or river bet").PlayerRaises.FirstNonFoldAction.Turn.PlayerBets.River.PlayerBets.Compile();
            Assert.Equal("-", Flags(later, hand, "co"));
            later.IsStreetsOR = true;
            Assert.Equal("opp case", Flags(later, hand, "co"));

            Filter headsUpBet = Filter.Create("HU flop bet").VillainRaises.Flop.PlayersCount(2).PlayerBets.Compile();
            Assert.Equal("opp case", Flags(headsUpBet, hand, "btn"));
            Filter multiwayBet = Filter.Create("Multiway flop bet").VillainRaises.Flop.PlayersCount(3, 10).PlayerBets.Compile();
            Assert.Equal("-", Flags(multiwayBet, hand, "btn"));

            Filter callRaise = Filter.Create("Call raise").VillainRaises.PlayerCalls.Compile();
            Assert.Equal("opp", Flags(callRaise, hand, "sb"));
            Assert.Equal("opp case", Flags(callRaise, hand, "btn"));
            callRaise.HandOptions[HandOptionParameters.PlayersPosition] = (double)Positions.BTN;
            Assert.Equal("-", Flags(callRaise, hand, "sb"));
            Assert.Equal("opp case", Flags(callRaise, hand, "btn"));
        }

        [Fact]
        public void ALockedPacksBigBlindLimitMissesHandsAboveIt()
        {
            // LockConfig writes a pack's limits into its filters as BBHiddenRight and BuyInHiddenRight.
            Hand hand = SingleRaisedPot();
            Filter openRaise = Filter.Create("RFI").PlayerRaises.FirstNonFoldAction.Compile();
            openRaise.HandOptions[HandOptionParameters.BBHiddenRight] = 0.1;
            Assert.Equal("-", Flags(openRaise, hand, "co"));
            openRaise.HandOptions[HandOptionParameters.BBHiddenRight] = 0.25;
            Assert.Equal("opp case", Flags(openRaise, hand, "co"));
        }

        [Fact]
        public void ParametersOfTheSituationMakeTheOpportunityAndThoseOfTheActionTheCase()
        {
            Hand hand = SingleRaisedPot();
            // Raised to 3bb: the open raise of 2-2.5bb is another case.
            Filter small = Filter.Create("Small open").PlayerRaises.FirstNonFoldAction.BetSize(2, 2.5).Compile();
            Assert.Equal("opp", Flags(small, hand, "co"));
            Filter big = Filter.Create("Big open").PlayerRaises.FirstNonFoldAction.BetSize(2.9, 3.1).Compile();
            Assert.Equal("opp case", Flags(big, hand, "co"));

            // The player's stack (100bb) is the situation: outside the range there is no opportunity.
            Filter shortStack = Filter.Create("Short open").PlayerRaises.FirstNonFoldAction.Stack(0, 40).Compile();
            Assert.Equal("-", Flags(shortStack, hand, "co"));

            // A fish opens: a regular's open is not one.
            Filter fishOpens = Filter.Create("Vs fish open").VillainRaises.IsFish.PlayerCalls.Compile();
            Assert.Equal("opp case", Flags(fishOpens, hand, "btn"));
            Assert.Equal("-", Flags(fishOpens, new TestHand("mp", "co", "btn", "sb", "bb")
                .Preflop("mp folds", "co raises 0.75", "btn calls 0.75", "sb folds", "bb folds").Wins("co", 1.85).Process("co"), "btn"));
        }

        [Fact]
        public void VillainsStatRangesAreReadFromTheirStatistics()
        {
            Hand hand = SingleRaisedPot();
            Filter vsTight = Filter.Create("Vs tight open").VillainRaises.PlayerCalls.Compile();
            foreach (ActionInFilter action in vsTight.GetAllActions())
                if (!action.IsPlayersAction)
                    action.StatRanges.Add(new FilterStatRange { FilterId = 42, Range = new Range(0, 20), MinOpportuniesCount = 10 });

            StatData Stats(NicknameRoom player, int filterId, int gameTypeId, int cases, int opps) =>
                player.Nickname == "co" && filterId == 42 ? new StatData { Cases = cases, Opportunities = opps } : null;
            Assert.Equal("opp case", Flags(vsTight, hand, "btn", new ActionHitsRanges((p, f, g) => Stats(p, f, g, 3, 20))));
            Assert.Equal("-", Flags(vsTight, hand, "btn", new ActionHitsRanges((p, f, g) => Stats(p, f, g, 8, 20))));
            Assert.Equal("-", Flags(vsTight, hand, "btn", new ActionHitsRanges((p, f, g) => Stats(p, f, g, 1, 5))));
        }

        [Fact]
        public void HandStrengthSortsTheCasesByTheCardsAndTheOpportunitiesByTheBoard()
        {
            TestHand Hand() => new TestHand("mp", "co", "btn", "sb", "bb")
                .Preflop("mp folds", "co raises 0.75", "btn calls 0.75", "sb folds", "bb folds")
                .Flop("Kd7s2c", "co bets 1", "btn folds")
                .Wins("co", 2.85);
            Hand known = Hand().Cards("co", "AhKh").Process();
            Hand unknown = Hand().Process();

            // Of the c-bets with known cards (the opportunities), those with top pair.
            Filter topPair = Filter.Create("Cbet top pair").PlayerRaises.Flop.PlayerBets.FlopHand(HandValues.TopPair).Compile();
            Assert.Equal("opp case", Flags(topPair, known, "co"));
            Assert.Equal("-", Flags(topPair, unknown, "co"));
            Filter air = Filter.Create("Cbet air").PlayerRaises.Flop.PlayerBets.FlopHand(HandValues.Air).Compile();
            Assert.Equal("opp", Flags(air, known, "co"));

            // A board alone: c-bets on a king-high flop out of the c-bet opportunities there.
            Filter kingHigh = Filter.Create("Cbet K high").PlayerRaises.Flop.PlayerBets.Compile();
            kingHigh.HandStregth.Card = Card(new HandStrengthCardCell { FlopBoardMask = FlopBoard.HighCardK });
            Assert.Equal("opp case", Flags(kingHigh, unknown, "co"));
            Filter aceHigh = Filter.Create("Cbet A high").PlayerRaises.Flop.PlayerBets.Compile();
            aceHigh.HandStregth.Card = Card(new HandStrengthCardCell { FlopBoardMask = FlopBoard.HighCardA });
            Assert.Equal("-", Flags(aceHigh, unknown, "co"));

            // Operators between cells: top pair and not on an ace-high flop.
            Filter notAceHigh = Filter.Create("Top pair not A high").PlayerRaises.Flop.PlayerBets.Compile();
            notAceHigh.HandStregth.Card = Card(new HandStrengthCardCell { FlopHandValueMask = HandValues.TopPair },
                new HandStrengthCardOperator { Operator = HandStrengthOperators.AndNot }, new HandStrengthCardCell { FlopBoardMask = FlopBoard.HighCardA });
            Assert.Equal("opp case", Flags(notAceHigh, known, "co"));
        }

        private static HandStrengthCard Card(params ProtoObject[] items) => new HandStrengthCard { Items = new List<ProtoObject>(items) };
    }
}
