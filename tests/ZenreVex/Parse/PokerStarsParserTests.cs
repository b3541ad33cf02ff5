/*
 * Feeds PokerStars hand histories as text through Hand.FromHandHistory and compares the resulting
 * Hand with values traced by hand from that text. The hands cover a cash game, a tournament with
 * antes and a bounty, a big-blind ante, a Zoom Pot Limit Omaha hand with a straddle and two
 * boards, and a fixed-limit game. The checks cover header fields, seats and positions, hole cards,
 * each street's actions, the board, uncalled bets, amounts won, rake and tournament data. The
 * Actions helper renders a street as "Nickname Type Amount" strings, so each street is compared
 * with one literal list.
 */
using System;
using System.Linq;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Parse
{
    /// <summary>
    /// PokerStars hands through Hand.FromHandHistory: parsed, filled and processed.
    /// </summary>
    public class PokerStarsParserTests
    {
        /// <summary>
        /// Cash hand with a sitting-out player, a side pot and an uncalled turn shove. Hero puts in
        /// 1, then calls 3 preflop (4 in all), bets 5 on the flop (9) and shoves 3.40 on the turn,
        /// which comes back to him, so he invests 9 against 21.20 collected. The pots, 9.70 and
        /// 11.50, sum to the 22.10 total less the 0.90 rake.
        /// </summary>
        public const string CashHand = @"PokerStars Hand #230000000001:  Hold'em No Limit ($0.05/$0.10 USD) - 2021/07/14 20:15:30 CET [2021/07/14 14:15:30 ET]
Table 'Alcyone II' 6-max Seat #2 is the button
Seat 1: Walter ($10 in chips)
Seat 2: Hero ($12.40 in chips)
Seat 3: Ann ($4 in chips)
Seat 4: Ben ($10.55 in chips)
Seat 5: Cid ($8 in chips) is sitting out
Seat 6: Dora ($15 in chips)
Ann: posts small blind $0.05
Ben: posts big blind $0.10
*** HOLE CARDS ***
Dealt to Hero [Ah Kh]
Dora: raises $0.20 to $0.30
Walter: folds
Hero: raises $0.70 to $1
Ann: raises $3 to $4 and is all-in
Ben: folds
Dora: calls $3.70
Hero: calls $3
*** FLOP *** [Kd 7s 2c]
Dora: checks
Hero: bets $5
Dora: calls $5
*** TURN *** [Kd 7s 2c] [9h]
Dora: checks
Hero: bets $3.40 and is all-in
Dora: folds
Uncalled bet ($3.40) returned to Hero
*** RIVER *** [Kd 7s 2c 9h] [3d]
*** SHOW DOWN ***
Hero: shows [Ah Kh] (a pair of Kings)
Ann: shows [Qs Qd] (a pair of Queens)
Hero collected $9.70 from side pot
Hero collected $11.50 from main pot
*** SUMMARY ***
Total pot $22.10 Main pot $11.50. Side pot $9.70. | Rake $0.90
Board [Kd 7s 2c 9h 3d]
Seat 1: Walter folded before Flop (didn't bet)
Seat 2: Hero (button) showed [Ah Kh] and won ($21.20) with a pair of Kings
Seat 3: Ann (small blind) showed [Qs Qd] and lost with a pair of Queens
Seat 4: Ben (big blind) folded before Flop
Seat 6: Dora folded on the Turn";

        /// <summary>
        /// Tournament hand with antes: four players post 10 each, so the 2700 pot is 40 in antes,
        /// 1180 each from Gus and Hero, and Eve's 300. The test below reads the buy-in's three
        /// parts as 4.40 plus the 0.50 bounty, then a 0.10 rake.
        /// </summary>
        public const string TournamentHand = @"PokerStars Hand #231000000002: Tournament #3100000001, $4.40+$0.50+$0.10 USD Hold'em No Limit - Level IV (50/100) - 2021/12/01 18:00:00 ET
Table '3100000001 7' 9-max Seat #3 is the button
Seat 1: Eve (2500 in chips)
Seat 3: Finn (4210 in chips)
Seat 4: Gus (1190 in chips)
Seat 7: Hero (3600 in chips)
Eve: posts the ante 10
Finn: posts the ante 10
Gus: posts the ante 10
Hero: posts the ante 10
Gus: posts small blind 50
Hero: posts big blind 100
*** HOLE CARDS ***
Dealt to Hero [9c 9d]
Eve: raises 200 to 300
Finn: folds
Gus: raises 880 to 1180 and is all-in
Hero: calls 1080
Eve: folds
*** FLOP *** [8s 4c 2h]
*** TURN *** [8s 4c 2h] [Jd]
*** RIVER *** [8s 4c 2h Jd] [5s]
*** SHOW DOWN ***
Hero: shows [9c 9d] (a pair of Nines)
Gus: shows [Ah Qs] (high card Ace)
Hero collected 2700 from pot
Hero wins $0.25 for eliminating Gus and their own bounty increases by $0.25 to $0.75
Gus finished the tournament in 9th place
*** SUMMARY ***
Total pot 2700 | Rake 0
Board [8s 4c 2h Jd 5s]
Seat 1: Eve folded before Flop
Seat 3: Finn (button) folded before Flop (didn't bet)
Seat 4: Gus (small blind) showed [Ah Qs] and lost with high card Ace
Seat 7: Hero (big blind) showed [9c 9d] and won (2700) with a pair of Nines";

        /// <summary> The street's actions as "Nickname Type Amount" (the room parsers' tests read them so too). </summary>
        internal static object[] Actions(Hand hand, Streets street)
            => hand.GetActionsOnStreet(street).Select(x => (object)$"{x.Nickname} {x.Type} {x.Amount}").ToArray();

        [Fact]
        public void CashHandIsReadWithItsSidePotUncalledBetAndRake()
        {
            Hand hand = Hand.FromHandHistory(CashHand);

            Assert.Equal(Rooms.PokerStars, hand.Room);
            Assert.False(hand.IsTourney);
            Assert.Equal(230000000001, hand.GameNumber);
            Assert.Equal(("Alcyone II", 6, Currencies.Dollar, 0.05, 0.10), (hand.TableName, hand.TableSize, hand.Currency, hand.SBAmount, hand.BBAmount));
            // The expected base time is the ET time moved to UTC: four hours in July, so 14:15:30
            // becomes 18:15:30. The tournament test uses five hours for December. The expectation
            // then passes that time through TimeShiftHelper.GetShifted for the room.
            Assert.Equal(TimeShiftHelper.GetShifted(new DateTime(2021, 7, 14, 18, 15, 30), Rooms.PokerStars), hand.DatePlayed);

            // Cid sits out without a blind and takes no part.
            Assert.Equal(new[] { "Walter", "Hero", "Ann", "Ben", "Dora" }, hand.Players.Select(x => x.Nickname));
            // Positions follow the button seat: Seat #2 makes Hero BTN, and the next two, Ann and
            // Ben, post the blinds.
            Assert.Equal((Positions.BTN, Positions.SB, Positions.BB), (hand.FindPlayer("Hero").Position, hand.FindPlayer("Ann").Position, hand.FindPlayer("Ben").Position));
            Assert.Equal("Hero", hand.HeroPlayer.Nickname);
            Assert.Equal("AhKh", hand.HeroPlayer.PocketCards.AbbreviationAhJs);
            // Ann's cards can only come from her showdown line, since only Hero is dealt cards in
            // the text.
            Assert.Equal("QsQd", hand.FindPlayer("Ann").PocketCards.AbbreviationAhJs);

            // Raises are stored as the total the player reaches ("raises $0.70 to $1" gives 1),
            // and calls as what they add (Dora's 3.7 brings her 0.30 to 4). The blind posts are
            // not among these actions, and each fold carries 0.
            Assert.Equal(new object[] { "Dora Raise 0.3", "Walter Fold 0", "Hero Raise 1", "Ann Raise 4", "Ben Fold 0", "Dora Call 3.7", "Hero Call 3" }, Actions(hand, Streets.Preflop));
            Assert.Equal(new object[] { "Dora Check 0", "Hero Bet 5", "Dora Call 5" }, Actions(hand, Streets.Flop));
            // Hero's all-in bet keeps its full 3.4 even though it goes uncalled; the returned part
            // is read separately, as UncalledBet.
            Assert.Equal(new object[] { "Dora Check 0", "Hero Bet 3.4", "Dora Fold 0" }, Actions(hand, Streets.Turn));
            // Nobody acts on the river, because Dora folded on the turn and Hero is all-in.
            Assert.Empty(Actions(hand, Streets.River));
            Assert.Equal("Kd7s2c9h3d", hand.Board);

            Assert.Equal(3.4, hand.FindPlayer("Hero").UncalledBet, 6);
            Assert.Equal(21.2, hand.FindPlayer("Hero").PotWonAtSd, 6);
            // 21.2 collected minus 9 invested gives 12.2. The 9 is the 12.40 stack less the 3.40
            // returned.
            Assert.Equal(12.2, hand.FindPlayer("Hero").AmountWonInHand, 6);
            Assert.Equal(-4, hand.FindPlayer("Ann").AmountWonInHand, 6);
            // Dora puts in 0.30 + 3.70 preflop and 5 on the flop; her turn check and fold add
            // nothing.
            Assert.Equal(-9, hand.FindPlayer("Dora").AmountWonInHand, 6);
            // Ben loses only his big blind, because he folds to the raises.
            Assert.Equal(-0.1, hand.FindPlayer("Ben").AmountWonInHand, 6);
            Assert.Equal(0.9, hand.Rake, 6);
        }

        // The live import checks each ended hand this way before it is stored.
        [Fact]
        public void APlayedHandPassesTheActionOrderChecks()
        {
            // The test passes when VerifyFinalState returns without throwing; nothing else is
            // asserted.
            VerifyHandHelper.VerifyFinalState(Hand.FromHandHistory(CashHand));
        }

        [Fact]
        public void TournamentHandIsReadWithAntesBountyAndPlace()
        {
            Hand hand = Hand.FromHandHistory(TournamentHand);

            Assert.True(hand.IsTourney);
            Assert.Equal(Currencies.Chips, hand.Currency);
            // The blinds 50/100 come from "Level IV (50/100)", and the table number 7 from the
            // table name after the tournament id.
            Assert.Equal((50.0, 100.0, 10.0, 9, 7), (hand.SBAmount, hand.BBAmount, hand.Ante, hand.TableSize, hand.TableNumber));
            // BuyIn 4.9 is 4.40 plus the 0.50 bounty, and the last part, 0.10, is the rake. The
            // tournament's currency is dollars, while the hand itself is in chips.
            Assert.Equal((3100000001L, 4.9, 0.1, (double?)0.5, Currencies.Dollar),
                (hand.TournamentInfo.TournamentId, hand.TournamentInfo.BuyIn, hand.TournamentInfo.Rake, hand.TournamentInfo.Bounty, hand.TournamentInfo.Currency));
            Assert.Equal(TimeShiftHelper.GetShifted(new DateTime(2021, 12, 1, 23, 0, 0), Rooms.PokerStars), hand.DatePlayed);

            Assert.Equal((Positions.BTN, Positions.SB, Positions.BB), (hand.FindPlayer("Finn").Position, hand.FindPlayer("Gus").Position, hand.FindPlayer("Hero").Position));
            Assert.Equal("9c9d", hand.HeroPlayer.PocketCards.AbbreviationAhJs);
            // Gus raises to 1180, his 1190 stack less the 10 ante, which is why he is all-in.
            Assert.Equal(new object[] { "Eve Raise 300", "Finn Fold 0", "Gus Raise 1180", "Hero Call 1080", "Eve Fold 0" }, Actions(hand, Streets.Preflop));
            Assert.Equal("8s4c2hJd5s", hand.Board);
            Assert.True(hand.FindPlayer("Gus").IsAllin);

            // Hero invests 10 ante + 1180 = 1190 and collects 2700, so he nets 2700 − 1190 = 1510.
            Assert.Equal(1510, hand.FindPlayer("Hero").AmountWonInHand, 6);
            Assert.Equal(-1190, hand.FindPlayer("Gus").AmountWonInHand, 6);
            // Eve's 310 is her 300 raise plus the 10 ante.
            Assert.Equal(-310, hand.FindPlayer("Eve").AmountWonInHand, 6);
            // Place 9 comes from the "finished the tournament in 9th place" line.
            Assert.Equal((9, true), (hand.FindPlayer("Gus").TournamentInfo.Place, hand.FindPlayer("Gus").TournamentInfo.LeftTournament));
            // Only the 0.25 Hero wins for this elimination is expected, not the 0.75 bounty total
            // that the same line names.
            Assert.Equal(0.25, hand.FindPlayer("Hero").TournamentInfo.Bounty, 6);
            Assert.Equal(0, hand.Rake);
        }

        // Next hand Hero has 5110 and Finn, the next biggest, 4200: Hero's effective stack is
        // 4200 less the ante of 10, 41.9 big blinds.
        [Fact]
        public void NextHandsEffectiveStackInBigBlindsIsCappedByTheNextBiggestStack()
        {
            Hand hand = Hand.FromHandHistory(TournamentHand);

            Assert.Equal(4190, hand.FindPlayer("Hero").EstimatedEffInitialStackInNextHand, 6);
            Assert.Equal(41.9, hand.FindPlayer("Hero").EstimatedEffInitialStackInNextHandInBB, 6);
        }

        // The big blind posts the ante for the table: he alone puts it in, and it is dead money
        // in the main pot, matching no one's bet.
        [Fact]
        public void BigBlindAnteIsInvestedByTheBigBlindAloneAndGoesToTheMainPot()
        {
            // Hero alone pays the 100 ante, goes all-in for 3500 more and gets 2310 back, because
            // Gus, at 1190, can't match it.
            Hand hand = Hand.FromHandHistory(@"PokerStars Hand #231000000003: Tournament #3100000001, $4.40+$0.50+$0.10 USD Hold'em No Limit - Level V (50/100) - 2021/12/01 18:05:00 ET
Table '3100000001 7' 9-max Seat #3 is the button
Seat 1: Eve (2500 in chips)
Seat 3: Finn (4210 in chips)
Seat 4: Gus (1190 in chips)
Seat 7: Hero (3600 in chips)
Hero: posts the ante 100
Gus: posts small blind 50
Hero: posts big blind 100
*** HOLE CARDS ***
Dealt to Hero [9c 8c]
Eve: raises 200 to 300
Finn: folds
Gus: raises 890 to 1190 and is all-in
Hero: raises 2310 to 3500 and is all-in
Eve: folds
Uncalled bet (2310) returned to Hero
*** FLOP *** [As Kc 2h]
*** TURN *** [As Kc 2h] [3d]
*** RIVER *** [As Kc 2h 3d] [4s]
*** SHOW DOWN ***
Hero: shows [9c 8c] (high card Ace)
Gus: shows [Ah Qd] (a pair of Aces)
Gus collected 2780 from pot
*** SUMMARY ***
Total pot 2780 | Rake 0
Board [As Kc 2h 3d 4s]
Seat 4: Gus (small blind) showed [Ah Qd] and won (2780) with a pair of Aces
Seat 7: Hero (big blind) showed [9c 8c] and lost with high card Ace");

            // Hand.Ante holds the single 100 ante, while Finn, who posted no ante, shows 0.
            Assert.Equal((100.0, 100.0, 0.0), (hand.Ante, hand.FindPlayer("Hero").PostedAnteAmount, hand.FindPlayer("Finn").PostedAnteAmount));
            Assert.Equal(2310, hand.FindPlayer("Hero").UncalledBet, 6);
            // Gus nets 2780 − 1190 = 1590. Hero loses the 100 ante + 3500 − 2310 returned = 1290.
            // Eve loses her 300 raise, and Finn loses nothing.
            Assert.Equal((1590.0, -1290.0, -300.0, 0.0), (hand.FindPlayer("Gus").AmountWonInHand, hand.FindPlayer("Hero").AmountWonInHand,
                hand.FindPlayer("Eve").AmountWonInHand, hand.FindPlayer("Finn").AmountWonInHand));
            // Gus can win his own 1190, 1190 from Hero, Eve's 300 and the dead 100 ante: 2780, the
            // whole pot.
            Assert.Equal(2780, hand.FindPlayer("Gus").MaxPotToWin, 6);
        }

        [Fact]
        public void OmahaHandWithStraddleBlindsOutOfQueueAndTwoRunsIsRead()
        {
            // Zoom Pot Limit Omaha hand with a straddle, a player who comes back posting both
            // blinds, and two boards run out after a preflop all-in.
            Hand hand = Hand.FromHandHistory(@"PokerStars Zoom Hand #240000000001:  Omaha Pot Limit ($0.10/$0.25) - 2021/01/14 20:15:30 ET
Table 'Diotima' 6-max Seat #1 is the button
Seat 1: Aa ($25 in chips)
Seat 2: Bb ($30 in chips)
Seat 3: Cc ($12 in chips)
Seat 4: Dd ($40 in chips)
Seat 5: Ee ($25 in chips)
Bb: posts small blind $0.10
Cc: posts big blind $0.25
Ee: posts small & big blinds $0.35
Dd: posts straddle $0.50
*** HOLE CARDS ***
Dealt to Aa [Ah Kh Qd Jd]
Ee: calls $0.25
Aa: raises $1.25 to $1.75
Bb: folds
Cc: raises $10.25 to $12 and is all-in
Dd: folds
Ee: folds
Aa: calls $10.25
*** FIRST FLOP *** [2c 3d 4h]
*** FIRST TURN *** [2c 3d 4h] [5s]
*** FIRST RIVER *** [2c 3d 4h 5s] [6s]
*** SECOND FLOP *** [7c 8d 9h]
*** SECOND TURN *** [7c 8d 9h] [Ts]
*** SECOND RIVER *** [7c 8d 9h Ts] [Js]
*** FIRST SHOW DOWN ***
Cc: shows [As Ad 3c 3s] (a straight)
Aa: shows [Ah Kh Qd Jd] (a straight)
Cc collected $12.30 from pot
*** SECOND SHOW DOWN ***
Aa collected $12.30 from pot
*** SUMMARY ***
Total pot $25.60 | Rake $1
Hand was run twice
FIRST Board [2c 3d 4h 5s 6s]
SECOND Board [7c 8d 9h Ts Js]
Seat 1: Aa (button) showed [Ah Kh Qd Jd] and won ($12.30)
Seat 3: Cc (big blind) showed [As Ad 3c 3s] and won ($12.30)");

            Assert.True(hand.IsOmaha && hand.IsPotLimit && hand.IsZoom);
            Assert.Equal("AhKhQdJd", hand.HeroPlayer.PocketCards.AbbreviationAhJs);
            // Dd straddles after the big blind; Ee comes back posting both blinds, the small one dead.
            Assert.Equal((0.5, Positions.Straddle), (hand.Straddle, hand.FindPlayer("Dd").Position));
            // One "posts small & big blinds $0.35" line sets both out-of-queue flags.
            Assert.True(hand.FindPlayer("Ee").PostedBigBlindOutOfQueue && hand.FindPlayer("Ee").PostedSmallBlindOutOfQueue);
            // Ee's call is 0.25 because 0.25 of the 0.35 he posted is live, and 0.25 more reaches
            // the 0.50 straddle.
            Assert.Equal(new object[] { "Ee Call 0.25", "Aa Raise 1.75", "Bb Fold 0", "Cc Raise 12", "Dd Fold 0", "Ee Fold 0", "Aa Call 10.25" }, Actions(hand, Streets.Preflop));

            Assert.True(hand.ContainsRunItTwice);
            // The run-twice street is Preflop, because each run deals its own flop.
            Assert.Equal(("2c3d4h5s6s", "7c8d9hTsJs", Streets.Preflop), (hand.RunItTwiceBoard.RunnedCards1, hand.RunItTwiceBoard.RunnedCards2, hand.RunItTwiceBoard.RunItTwiceStreet));
            // Each winner's PotWonAtSd is one run's pot, 12.30; the two pots plus the 1 rake make
            // the 25.60 total.
            Assert.Equal((12.3, 12.3), (hand.FindPlayer("Aa").PotWonAtSd, hand.FindPlayer("Cc").PotWonAtSd));
            Assert.Equal(1, hand.Rake, 6);
        }

        // A limit game's header gives the small and big bets; the big blind is the small bet,
        // the small blind the structure's (10 at 15/30).
        [Fact]
        public void LimitHandTakesItsBlindsFromTheBets()
        {
            Hand hand = Hand.FromHandHistory(LimitHand);

            Assert.True(hand.IsLimit);
            Assert.Equal((10.0, 15.0, (double?)30), (hand.SBAmount, hand.BBAmount, hand.BigBetAmount));
            // Aa invests 30 preflop, gets his 15 flop bet back and collects 70, so he nets +40. Bb
            // loses his 10 small blind.
            Assert.Equal((40.0, -10.0), (hand.FindPlayer("Aa").AmountWonInHand, hand.FindPlayer("Bb").AmountWonInHand));
        }

        /// <summary>
        /// Limit hand that ends on the flop without a showdown, so Aa's win comes only from the
        /// "collected" line.
        /// </summary>
        public const string LimitHand = @"PokerStars Hand #240000000002:  Hold'em Limit ($15/$30 USD) - 2021/01/14 20:15:30 ET
Table 'Lim' 9-max Seat #1 is the button
Seat 1: Aa ($500 in chips)
Seat 2: Bb ($500 in chips)
Seat 3: Cc ($500 in chips)
Bb: posts small blind $10
Cc: posts big blind $15
*** HOLE CARDS ***
Aa: raises $15 to $30
Bb: folds
Cc: calls $15
*** FLOP *** [2c 3d 4h]
Cc: checks
Aa: bets $15
Cc: folds
Uncalled bet ($15) returned to Aa
Aa collected $70 from pot
Aa: doesn't show hand
*** SUMMARY ***
Total pot $70 | Rake $0
Board [2c 3d 4h]
Seat 1: Aa (button) collected ($70)";
    }
}
