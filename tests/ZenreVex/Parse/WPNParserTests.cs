/*
 * Feeds WPN hand histories through Hand.FromHandHistory, and once through
 * ParseLightHelper.ParseLight, then compares the results with values traced from the text. Raises
 * appear in the text as chips added on top of what a player already has in, and a shove appears as
 * a bare "allin". The expected raise amounts are therefore the player's totals, while calls stay
 * as the chips added. Amounts won and rake are checked against the summary's Collects, Wins, Loses
 * and Rake figures.
 */
using System;
using System.Linq;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Parse
{
    /// <summary>
    /// A WPN hand through Hand.FromHandHistory: raises written as what they add and an all-in
    /// without its type become totals and types; pots and amounts won come from the summary.
    /// </summary>
    public class WPNParserTests
    {
        /// <summary>
        /// Kim shoves her 22 over Hero's raise. The summary's 44.25 pot less the 1.00 rake is
        /// Hero's 43.25 Collects, and Wins 21.25 is that figure less his 22 bet.
        /// </summary>
        public const string CashHand = @"Game started at: 2022/3/5 14:07:09
Game ID: 812345678 0.25/0.50 Avon (Hold'em) 6-max
Seat 4 is the button
Seat 1: Hero (50.00).
Seat 2: Kim (22.00).
Seat 3: Ned (30.00).
Seat 4: Lou (61.30).
Seat 5: Max (50.00).
Player Max has small blind (0.25)
Player Hero has big blind (0.50)
Player Hero received card: [Jh]
Player Hero received card: [Jd]
Player Kim received a card.
Player Kim received a card.
Player Lou received a card.
Player Lou received a card.
Player Max received a card.
Player Max received a card.
Player Kim raises (1.50)
Player Lou folds
Player Max folds
Player Hero raises (4.00)
Player Kim allin (20.50)
Player Hero calls (17.50)
*** FLOP ***: [Ts 7h 2c]
*** TURN ***: [Ts 7h 2c] [Qd]
*** RIVER ***: [Ts 7h 2c Qd] [3s]
------ Summary ------
Pot: 44.25. Rake 1.00
Board: [Ts 7h 2c Qd 3s]
*Player Hero shows: One pair of Js [Jh Jd]. Bets: 22.00. Collects: 43.25. Wins: 21.25.
Player Kim shows: High card A [Ah Kc]. Bets: 22.00. Collects: 0. Loses: 22.00.
Player Lou does not show cards.Bets: 0. Collects: 0. Wins: 0.
Player Max does not show cards.Bets: 0.25. Collects: 0. Loses: 0.25.
Game ended at: 2022/3/5 14:08:01";

        /// <summary>
        /// Heads-up Sit &amp; Go hand in which each player posts a 20 ante and Kim busts. Her 2500
        /// stack is the 20 ante plus 2480 in bets.
        /// </summary>
        public const string TournamentHand = @"Game started at: 2022/3/5 15:20:00
Game ID: 812345700 100/200 $5 + $0.50 Sit & Go (23456789), Table 1 (Hold'em) 6-max
Seat 2 is the button
Seat 2: Hero (6500).
Seat 5: Kim (2500).
Player Hero ante (20)
Player Kim ante (20)
Player Hero has small blind (100)
Player Kim has big blind (200)
Player Hero received card: [As]
Player Hero received card: [Ad]
Player Kim received a card.
Player Kim received a card.
Player Hero raises (400)
Player Kim allin (2280)
Player Hero calls (1980)
*** FLOP ***: [Ts 7h 2c]
*** TURN ***: [Ts 7h 2c] [Qd]
*** RIVER ***: [Ts 7h 2c Qd] [3s]
------ Summary ------
Pot: 5000. Rake 0
Board: [Ts 7h 2c Qd 3s]
*Player Hero shows: One pair of As [As Ad]. Bets: 2500. Collects: 5000. Wins: 2500.
Player Kim shows: High card K [Kh Qc]. Bets: 2500. Collects: 0. Loses: 2500.
Game ended at: 2022/3/5 15:20:40";

        [Fact]
        public void CashHandGetsTotalsTypesPotsAndRake()
        {
            Hand hand = Hand.FromHandHistory(CashHand);

            Assert.Equal(Rooms.WinningPokerNetwork, hand.Room);
            Assert.Equal((812345678L, "Avon", 6, 0.25, 0.5), (hand.GameNumber, hand.TableName, hand.TableSize, hand.SBAmount, hand.BBAmount));
            // The expected date is the "Game started at" time exactly as written, with no shift
            // applied.
            Assert.Equal(new DateTime(2022, 3, 5, 14, 7, 9), hand.DatePlayed);

            // Ned was dealt no cards: he sits out and takes no part.
            Assert.Equal(new[] { "Hero", "Kim", "Lou", "Max" }, hand.Players.Select(x => x.Nickname));
            // Seat 4, Lou, is the button, and Max and Hero hold the blinds they post.
            Assert.Equal((Positions.BB, Positions.SB, Positions.BTN), (hand.FindPlayer("Hero").Position, hand.FindPlayer("Max").Position, hand.FindPlayer("Lou").Position));
            Assert.Equal("JhJd", hand.HeroPlayer.PocketCards.AbbreviationAhJs);
            Assert.Equal("AhKc", hand.FindPlayer("Kim").PocketCards.AbbreviationAhJs);

            // Hero's "raises (4.00)" adds to his 0.50 blind, giving 4.5. Kim's "allin (20.50)"
            // adds to her 1.50, giving a Raise to 22, her whole stack. Hero's call stays at the
            // 17.50 he adds.
            Assert.Equal(new[] { "Kim Raise 1.5", "Lou Fold 0", "Max Fold 0", "Hero Raise 4.5", "Kim Raise 22", "Hero Call 17.5" },
                hand.GetActionsOnStreet(Streets.Preflop).Select(x => $"{x.Nickname} {x.Type} {x.Amount}"));
            Assert.True(hand.FindPlayer("Kim").IsAllin);
            Assert.Equal("Ts7h2cQd3s", hand.Board);

            Assert.Equal(43.25, hand.FindPlayer("Hero").PotWonAtSd, 6);
            // Hero's 21.25 is his Wins figure, and Kim's −22 and Max's −0.25 are their Loses
            // figures.
            Assert.Equal((21.25, -22.0, -0.25), (hand.FindPlayer("Hero").AmountWonInHand, hand.FindPlayer("Kim").AmountWonInHand, hand.FindPlayer("Max").AmountWonInHand));
            Assert.Equal(1, hand.Rake, 6);
        }

        // A tournament's name holds its buy-in and fee; the hand says nothing of places, which
        // Hand.Process gives from the stacks, the prizes from the buy-in.
        [Fact]
        public void TournamentHandReadsTheBuyInFromTheNameAndPlacesTheBustedPlayer()
        {
            Hand hand = Hand.FromHandHistory(TournamentHand);

            Assert.True(hand.IsTourney);
            // From "$5 + $0.50 Sit & Go (23456789), Table 1" come a buy-in of 5, a rake of 0.50,
            // the id in brackets, the name before it and table 1.
            Assert.Equal((23456789L, 5.0, 0.5, Currencies.Dollar, "Sit & Go", 1, 20.0),
                (hand.TournamentInfo.TournamentId, hand.TournamentInfo.BuyIn, hand.TournamentInfo.Rake, hand.TournamentInfo.Currency,
                    hand.TournamentInfo.UniqueTournamentName, hand.TableNumber, hand.Ante));
            // Hero's 400 adds to his 100 small blind to make 500, and Kim's 2280 shove adds to her
            // 200 big blind to make 2480.
            Assert.Equal(new[] { "Hero Raise 500", "Kim Raise 2480", "Hero Call 1980" },
                hand.GetActionsOnStreet(Streets.Preflop).Select(x => $"{x.Nickname} {x.Type} {x.Amount}"));
            Assert.Equal((2, 10.5, true), (hand.FindPlayer("Kim").TournamentInfo.Place, hand.FindPlayer("Kim").TournamentInfo.Prize, hand.FindPlayer("Kim").TournamentInfo.LeftTournament));
            Assert.Equal((1, 19.5), (hand.FindPlayer("Hero").TournamentInfo.Place, hand.FindPlayer("Hero").TournamentInfo.Prize));
        }

        // The light import counts an all-in that WPN writes without its type as what it is: Kim's
        // shove over Hero's raise is a raise before the flop.
        [Fact]
        public void LightParseTakesAnUntypedAllinOverTheBiggestBetForARaise()
        {
            HandLightParseResult hand = ParseLightHelper.ParseLight(new System.Text.StringBuilder(TournamentHand));

            // Hero raised before Kim acted, so her shove counts as voluntary and as a preflop
            // raise, and she had no chance to limp.
            Assert.Equal((true, true, false), (hand.GetPlayerData("Kim").DidVpip, hand.GetPlayerData("Kim").DidPfr, hand.GetPlayerData("Kim").LimpOpp));
        }
    }
}
