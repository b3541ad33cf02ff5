/*
 * Feeds one invented hand per room through Hand.FromHandHistory and checks the table, blinds,
 * positions, cards, actions per street and money. Each expected action reads as player, type and
 * amount. A raise is kept as the player's total on the street, and a call as the amount added.
 * Each room's wording, whether raise-to, raise-by, dead blinds or added amounts, must therefore
 * come out in that one form. Dates are compared through TimeShiftHelper.GetShifted.
 */
using System;
using System.Linq;
using Xunit;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Parse
{
    /// <summary>
    /// One made-up hand of each room (Winamax, 888poker, PartyPoker, iPoker) through
    /// Hand.FromHandHistory: parsed, filled and processed with the room's own rules.
    /// </summary>
    public class RoomParsersTests
    {
        /// <summary>
        /// Bob posts both blinds while Carl and Dan hold the real ones, so his 0.05 small blind is
        /// dead money outside his live bet.
        /// </summary>
        public const string WinamaxHand = @"Winamax Poker - CashGame - HandId: #18567765-1089-1521232224 - Holdem no limit (0.05€/0.10€) - 2018/03/16 20:30:24 UTC
Table: 'Colorado 05' 6-max (real money) Seat #3 is the button
Seat 1: Anna (10€)
Seat 2: Bob (12.50€)
Seat 3: Hero (10€)
Seat 4: Carl (8€)
Seat 5: Dan (10€)
*** ANTE/BLINDS ***
Carl posts small blind 0.05€
Dan posts big blind 0.10€
Bob posts small blind 0.05€
Bob posts big blind 0.10€
Dealt to Hero [Ah Kd]
*** PRE-FLOP *** 
Anna folds
Bob raises 0.30€ to 0.40€
Hero calls 0.35€
Carl folds
Dan calls 0.25€
*** FLOP *** [7c 8d 2s]
Dan bets 0.50€
Bob folds
Hero raises 1€ to 1.50€
Dan folds
Hero collected 3.05€ from pot
*** SUMMARY ***
Total pot 2.15€ | Rake 0.10€
Board: [7c 8d 2s]
Seat 3: Hero (button) won 3.05€";

        /// <summary>
        /// Blinds 10/40/80 give the ante, small and big blind. The tournament id sits in brackets
        /// in the table name, and the table number follows '#'.
        /// </summary>
        public const string WinamaxTournamentHand = @"Winamax Poker - Tournament ""Monster Stack"" buyIn: 0.90€ + 0.10€ level: 3 - HandId: #1227186845656826081-12-1521232224 - Holdem no limit (10/40/80) - 2018/03/16 20:30:24 UTC
Table: 'Monster Stack(123456789)#003' 9-max (real money) Seat #1 is the button
Seat 1: Anna (20000)
Seat 2: Bob (18000)
Seat 5: Hero (22000)
*** ANTE/BLINDS ***
Anna posts ante 10
Bob posts ante 10
Hero posts ante 10
Bob posts small blind 40
Hero posts big blind 80
Dealt to Hero [Ah Kd]
*** PRE-FLOP *** 
Anna raises 160 to 240
Bob folds
Hero calls 160
*** FLOP *** [7c 8d 2s]
Hero checks
Anna bets 300
Hero folds
Anna collected 850 from pot
*** SUMMARY ***
Total pot 550 | No rake";

        /// <summary>
        /// The date is written day first, and raises and calls give only what the player adds. Hero
        /// collects the pot without his uncalled river bet.
        /// </summary>
        public const string PacificTournamentHand = @"#Game No : 987654321
***** 888poker Hand History for Game 987654321 *****
50/100 Blinds No Limit Holdem - *** 05 02 2020 18:30:00
Tournament #123456 $10 + $1 - Table #3 9 Max (Real Money)
Seat 2 is the button
Total number of players : 4
Seat 1: Eve ( 2,500 )
Seat 2: Finn ( 4,000 )
Seat 4: Gus ( 1,500 )
Seat 6: Hero ( 3,000 )
Eve posts ante [10]
Finn posts ante [10]
Gus posts ante [10]
Hero posts ante [10]
Gus posts small blind [50]
Hero posts big blind [100]
** Dealing down cards **
Dealt to Hero [ 9c, 9d ]
Eve raises [250]
Finn folds
Gus calls [200]
Hero raises [500]
Eve calls [350]
Gus folds
** Dealing flop ** [ 8s, 4c, 2h ]
Hero bets [800]
Eve calls [800]
** Dealing turn ** [ Jd ]
Hero checks
Eve checks
** Dealing river ** [ 5s ]
Hero bets [1,000]
Eve folds
** Summary **
Hero did not show his hand
Hero collected [ 3,090 ]";

        /// <summary>
        /// Bracketed amounts are what each player adds, and Hero's won total includes his uncalled
        /// dollar.
        /// </summary>
        public const string PartyPokerHand = @"#Game No : 17654321098
***** Hand History for Game 17654321098 *****
$0.05/$0.10 USD NL Texas Hold'em - Friday, March 16, 20:30:24 EDT 2018
Table Athens (Real Money)
Seat 3 is the button
Total number of players : 4/6
Seat 1: Anna ( $3.90 USD )
Seat 2: Bob ( $12.50 USD )
Seat 3: Hero ( $10 USD )
Seat 5: Dan ( $10 USD )
Dan posts small blind [$0.05 USD].
Anna posts big blind [$0.10 USD].
** Dealing down cards **
Dealt to Hero [  Ah Kd ]
Bob folds
Hero raises [$0.30 USD]
Dan folds
Anna raises [$0.80 USD]
Hero calls [$0.60 USD]
** Dealing Flop ** [ 7c, 8d, 2s ]
Anna bets [$1 USD]
Hero raises [$4 USD]
Anna is all-In  [$2 USD]
** Dealing Turn ** [ Qh ]
** Dealing River ** [ Kc ]
Anna shows [ Jd, Jc ]a pair of Jacks.
Hero shows [ Ah, Kd ]a pair of Kings.
Hero wins $8.70 USD from the main pot with a pair of Kings.";

        /// <summary>
        /// The hand is XML. Rounds 0 to 4 hold the blinds and then each street, action types are
        /// numbers, and cards are written suit first. Each player's win and bet sit on the player
        /// element.
        /// </summary>
        public const string IPokerHand = @"<session sessioncode=""1234"">
  <general>
    <mode>real</mode>
    <gametype>Holdem NL €0.05/€0.10</gametype>
    <tablename>Athens</tablename>
    <tablecurrency>EUR</tablecurrency>
    <smallblind>€0.05</smallblind>
    <bigblind>€0.10</bigblind>
    <nickname>Hero</nickname>
    <tablesize>6</tablesize>
  </general>
  <game gamecode=""5432109876"">
    <general>
      <startdate>2018-03-16 20:30:24</startdate>
      <players>
        <player seat=""1"" name=""Anna"" chips=""€10"" dealer=""0"" win=""€0"" bet=""€0.10"" />
        <player seat=""3"" name=""Hero"" chips=""€10"" dealer=""1"" win=""€3.05"" bet=""€1.50"" />
        <player seat=""5"" name=""Dan"" chips=""€1.50"" dealer=""0"" win=""€0"" bet=""€1.50"" />
      </players>
    </general>
    <round no=""0"">
      <action no=""1"" player=""Dan"" type=""1"" sum=""€0.05"" />
      <action no=""2"" player=""Anna"" type=""2"" sum=""€0.10"" />
    </round>
    <round no=""1"">
      <cards type=""Pocket"" player=""Hero"">HA DK</cards>
      <cards type=""Pocket"" player=""Dan"">X X</cards>
      <action no=""3"" player=""Hero"" type=""23"" sum=""€0.30"" />
      <action no=""4"" player=""Dan"" type=""23"" sum=""€0.85"" />
      <action no=""5"" player=""Anna"" type=""0"" sum=""€0"" />
      <action no=""6"" player=""Hero"" type=""3"" sum=""€0.60"" />
    </round>
    <round no=""2"">
      <cards type=""Flop"" player="""">C7 D8 S2</cards>
      <action no=""7"" player=""Dan"" type=""7"" sum=""€0.60"" />
      <action no=""8"" player=""Hero"" type=""3"" sum=""€0.60"" />
    </round>
    <round no=""3"">
      <cards type=""Turn"" player="""">S10</cards>
    </round>
    <round no=""4"">
      <cards type=""River"" player="""">HQ</cards>
    </round>
  </game>
</session>";

        [Fact]
        public void WinamaxHandTakesTheDeadSmallBlindOutOfTheRaiseAndTheUncalledBetOutOfThePot()
        {
            Hand hand = Hand.FromHandHistory(WinamaxHand);

            Assert.Equal(Rooms.Winamax, hand.Room);
            // The expected number joins the HandId's first two parts, with 1089 padded to seven
            // digits: 18567765 and 0001089.
            Assert.Equal(185677650001089, hand.GameNumber);
            Assert.Equal(("Colorado 05", 6, Currencies.Euro, 0.05, 0.10), (hand.TableName, hand.TableSize, hand.Currency, hand.SBAmount, hand.BBAmount));
            Assert.Equal(TimeShiftHelper.GetShifted(new DateTime(2018, 3, 16, 20, 30, 24), Rooms.Winamax), hand.DatePlayed);
            Assert.Equal((Positions.BTN, Positions.SB, Positions.BB), (hand.FindPlayer("Hero").Position, hand.FindPlayer("Carl").Position, hand.FindPlayer("Dan").Position));
            Assert.Equal("AhKd", hand.HeroPlayer.PocketCards.AbbreviationAhJs);

            // Bob raised to 0.40, which includes the dead 0.05, so his live total is 0.35. Hero's
            // call of 0.35 and Dan's 0.10 plus 0.25 both reach that same 0.35.
            Assert.Equal(new object[] { "Anna Fold 0", "Bob Raise 0.35", "Hero Call 0.35", "Carl Fold 0", "Dan Call 0.25" }, PokerStarsParserTests.Actions(hand, Streets.Preflop));
            Assert.Equal(new object[] { "Dan Bet 0.5", "Bob Fold 0", "Hero Raise 1.5", "Dan Fold 0" }, PokerStarsParserTests.Actions(hand, Streets.Flop));
            Assert.Equal("7c8d2s", hand.Board);

            // Dan folds after putting in 0.50 against the raise to 1.50, so 1.00 of Hero's bet is
            // uncalled.
            Assert.Equal(1, hand.HeroPlayer.UncalledBet, 6);
            // The preflop pot of 0.40 + 0.35 + 0.35 + 0.05, plus 0.50 + 0.50 on the flop, is 2.15.
            // Less the 0.10 rake, Hero wins 2.05, which equals the 3.05 collected minus the 1.00
            // returned.
            Assert.Equal(2.05, hand.HeroPlayer.PotWonAtSd, 6);
            // Hero put in 0.35 + 0.50 = 0.85, so he nets 2.05 − 0.85 = 1.2. Bob loses his dead
            // 0.05 plus 0.35, and Dan loses 0.35 + 0.50.
            Assert.Equal(1.2, hand.HeroPlayer.AmountWonInHand, 6);
            Assert.Equal(-0.4, hand.FindPlayer("Bob").AmountWonInHand, 6);
            Assert.Equal(-0.85, hand.FindPlayer("Dan").AmountWonInHand, 6);
            Assert.Equal(0.1, hand.Rake, 6);
        }

        [Fact]
        public void WinamaxTournamentHandNamesItsTournamentBuyInAndTable()
        {
            Hand hand = Hand.FromHandHistory(WinamaxTournamentHand);

            Assert.Equal((true, Currencies.Chips, 40.0, 80.0, 10.0, 9, 3), (hand.IsTourney, hand.Currency, hand.SBAmount, hand.BBAmount, hand.Ante, hand.TableSize, hand.TableNumber));
            // The buy-in text "0.90€ + 0.10€" is split into buy-in and rake.
            Assert.Equal((123456789L, 0.9, 0.1, Currencies.Euro, "Monster Stack"), (hand.TournamentInfo.TournamentId, hand.TournamentInfo.BuyIn, hand.TournamentInfo.Rake,
                hand.TournamentInfo.Currency, hand.TournamentInfo.UniqueTournamentName));
            // Anna's raise stays at its total of 240, while Hero's call is the 160 he adds to his
            // 80 big blind.
            Assert.Equal(new object[] { "Anna Raise 240", "Bob Fold 0", "Hero Call 160" }, PokerStarsParserTests.Actions(hand, Streets.Preflop));
            // Three antes of 10 plus 40 + 240 + 240 make a pot of 550. Anna's 850 collected holds
            // her uncalled 300, so she nets 550 − 250 = 300, and Hero loses his ante and 240.
            Assert.Equal(300, hand.FindPlayer("Anna").AmountWonInHand, 6);
            Assert.Equal(-250, hand.HeroPlayer.AmountWonInHand, 6);
        }

        [Fact]
        public void PacificTournamentHandAddsTheRaisesToTheBetsBefore()
        {
            Hand hand = Hand.FromHandHistory(PacificTournamentHand);

            Assert.Equal((Rooms.Pacific, 987654321L, true, Currencies.Chips), (hand.Room, hand.GameNumber, hand.IsTourney, hand.Currency));
            Assert.Equal((50.0, 100.0, 10.0, 9, 3), (hand.SBAmount, hand.BBAmount, hand.Ante, hand.TableSize, hand.TableNumber));
            Assert.Equal((123456L, 10.0, 1.0, Currencies.Dollar), (hand.TournamentInfo.TournamentId, hand.TournamentInfo.BuyIn, hand.TournamentInfo.Rake, hand.TournamentInfo.Currency));
            // The header date 05 02 2020 is read as 5 February.
            Assert.Equal(TimeShiftHelper.GetShifted(new DateTime(2020, 2, 5, 18, 30, 0), Rooms.Pacific), hand.DatePlayed);
            // Seat 2 holds the button, so Finn, Gus and Hero are the button, small blind and big
            // blind.
            Assert.Equal((Positions.BTN, Positions.SB, Positions.BB), (hand.FindPlayer("Finn").Position, hand.FindPlayer("Gus").Position, hand.FindPlayer("Hero").Position));
            Assert.Equal("9c9d", hand.HeroPlayer.PocketCards.AbbreviationAhJs);

            // Gus adds 200 to his 50 blind, reaching 250. Hero raises 500 on top of his 100 blind
            // for a total of 600, and Eve adds 350 to her 250 to match.
            Assert.Equal(new object[] { "Eve Raise 250", "Finn Fold 0", "Gus Call 200", "Hero Raise 600", "Eve Call 350", "Gus Fold 0" }, PokerStarsParserTests.Actions(hand, Streets.Preflop));
            Assert.Equal(new object[] { "Hero Bet 800", "Eve Call 800" }, PokerStarsParserTests.Actions(hand, Streets.Flop));
            Assert.Equal(new object[] { "Hero Bet 1000", "Eve Fold 0" }, PokerStarsParserTests.Actions(hand, Streets.River));
            Assert.Equal("8s4c2hJd5s", hand.Board);

            // Antes of 40, Gus's 250, and 600 and 800 each from Hero and Eve make 3,090, so the
            // river bet is not in it.
            Assert.Equal(3090, hand.HeroPlayer.PotWonAtSd, 6);
            // Hero spent 10 + 600 + 800 = 1,410 and nets 1,680. Eve loses that same 1,410, and Gus
            // loses his ante plus 250.
            Assert.Equal(1680, hand.HeroPlayer.AmountWonInHand, 6);
            Assert.Equal(-1410, hand.FindPlayer("Eve").AmountWonInHand, 6);
            Assert.Equal(-260, hand.FindPlayer("Gus").AmountWonInHand, 6);
        }

        [Fact]
        public void PartyPokerHandReadsRaisesAndAnAllinByWhatTheyAdd()
        {
            Hand hand = Hand.FromHandHistory(PartyPokerHand);

            Assert.Equal((Rooms.PartyPoker, 17654321098L, false, Currencies.Dollar), (hand.Room, hand.GameNumber, hand.IsTourney, hand.Currency));
            Assert.Equal(("Athens", 6, 0.05, 0.10), (hand.TableName, hand.TableSize, hand.SBAmount, hand.BBAmount));
            Assert.Equal(TimeShiftHelper.GetShifted(new DateTime(2018, 3, 16, 20, 30, 24), Rooms.PartyPoker), hand.DatePlayed);
            Assert.Equal((Positions.BTN, Positions.SB, Positions.BB), (hand.FindPlayer("Hero").Position, hand.FindPlayer("Dan").Position, hand.FindPlayer("Anna").Position));
            Assert.Equal(("AhKd", "JdJc"), (hand.HeroPlayer.PocketCards.AbbreviationAhJs, hand.FindPlayer("Anna").PocketCards.AbbreviationAhJs));

            // Anna adds 0.80 to her 0.10 blind for a total of 0.90, and Hero adds 0.60 to his 0.30
            // to call.
            Assert.Equal(new object[] { "Bob Fold 0", "Hero Raise 0.3", "Dan Fold 0", "Anna Raise 0.9", "Hero Call 0.6" }, PokerStarsParserTests.Actions(hand, Streets.Preflop));
            // Anna's all-in adds 2 to her bet of 1 against Hero's raise to 4, so it becomes a call
            // of 2 and uses her whole 3.90 stack.
            Assert.Equal(new object[] { "Anna Bet 1", "Hero Raise 4", "Anna Call 2" }, PokerStarsParserTests.Actions(hand, Streets.Flop));
            Assert.Equal("7c8d2sQhKc", hand.Board);

            // The pot won holds Hero's uncalled dollar.
            Assert.Equal(1, hand.HeroPlayer.UncalledBet, 6);
            // The 8.70 won minus the returned 1 leaves 7.70.
            Assert.Equal(7.7, hand.HeroPlayer.PotWonAtSd, 6);
            // Hero put in 0.90 + 4 − 1 = 3.90, so he nets 7.70 − 3.90 = 3.80, and Anna loses her
            // whole stack.
            Assert.Equal(3.8, hand.HeroPlayer.AmountWonInHand, 6);
            Assert.Equal(-3.9, hand.FindPlayer("Anna").AmountWonInHand, 6);
        }

        [Fact]
        public void PartyPokerTablesDynamicTextIsReadWithoutItsGameNumberLine()
        {
            // Drops the "#Game No" line and everything from "Dan folds" on, leaving the header,
            // seats, blinds and the first two actions.
            string shown = PartyPokerHand.Substring(PartyPokerHand.IndexOf("*****", StringComparison.Ordinal));
            shown = shown.Substring(0, shown.IndexOf("Dan folds", StringComparison.Ordinal));

            // The game number comes from the "Hand History for Game" line, and the given window
            // handle and the dynamic flag are kept on the hand.
            Hand hand = Hand.FromPartyPokerDynamicHhOrCatch(shown, null, new IntPtr(42));

            Assert.Equal((17654321098L, true, new IntPtr(42)), (hand.GameNumber, hand.IsDynamic, hand.TableHwnd));
            Assert.Equal(new object[] { "Bob Fold 0", "Hero Raise 0.3" }, PokerStarsParserTests.Actions(hand, Streets.Preflop));
            Assert.Null(Hand.FromHandHistory(shown));
        }

        [Fact]
        public void IPokerHandTurnsRaisesIntoTotalsAndLeavesAllinsToTheProcess()
        {
            Hand hand = Hand.FromHandHistory(IPokerHand);

            Assert.Equal((Rooms.IPoker, 5432109876L, Currencies.Euro), (hand.Room, hand.GameNumber, hand.Currency));
            Assert.Equal(("Athens", 6, 0.05, 0.10), (hand.TableName, hand.TableSize, hand.SBAmount, hand.BBAmount));
            Assert.Equal(TimeShiftHelper.GetShifted(new DateTime(2018, 3, 16, 20, 30, 24), Rooms.IPoker), hand.DatePlayed);
            Assert.Equal((Positions.BTN, Positions.SB, Positions.BB), (hand.FindPlayer("Hero").Position, hand.FindPlayer("Dan").Position, hand.FindPlayer("Anna").Position));
            Assert.Equal("AhKd", hand.HeroPlayer.PocketCards.AbbreviationAhJs);
            // Dan's cards are written as X, so no pocket cards are set for him.
            Assert.Null(hand.FindPlayer("Dan").PocketCards);

            // Dan's 0.85 on top of his 0.05 blind becomes a total of 0.90, and Hero's call of 0.60
            // is what he adds to his 0.30.
            Assert.Equal(new object[] { "Hero Raise 0.3", "Dan Raise 0.9", "Anna Fold 0", "Hero Call 0.6" }, PokerStarsParserTests.Actions(hand, Streets.Preflop));
            // Dan's flop 0.60 is his last 1.50 − 0.90, and it comes out as a plain bet that Hero
            // calls.
            Assert.Equal(new object[] { "Dan Bet 0.6", "Hero Call 0.6" }, PokerStarsParserTests.Actions(hand, Streets.Flop));
            // C7 becomes 7c and S10 becomes Ts.
            Assert.Equal("7c8d2sTsQh", hand.Board);

            // The pot is Anna's 0.10 plus 1.50 each from Hero and Dan. Hero's win of 3.05 less his
            // 1.50 gives 1.55.
            Assert.Equal(1.55, hand.HeroPlayer.AmountWonInHand, 6);
            Assert.Equal(-1.5, hand.FindPlayer("Dan").AmountWonInHand, 6);
            Assert.Equal(-0.1, hand.FindPlayer("Anna").AmountWonInHand, 6);
        }

        /// <summary>
        /// The room's custom time shift moves the hand's time; an iPoker hand inside the settings'
        /// span has its uncalled bet already out of its win, so none is taken off again.
        /// </summary>
        [Fact]
        public void IPokerHandTakesTheRoomsTimeShiftAndTheSpanWithoutReturnedBetsFromTheSettings()
        {
            // Cuts the hand before Hero's call, moves it to 2017, turns Dan's raise into a fold
            // and sets Hero's win to 0.25. Hero's 0.30 raise then faces only Anna's 0.10, leaving
            // 0.20 uncalled and a pot of 0.05 + 0.10 + 0.10 = 0.25.
            string hh = IPokerHand.Substring(0, IPokerHand.IndexOf("<action no=\"6\"")).Replace("2018-03-16", "2017-03-16")
                .Replace("€3.05", "€0.25").Replace("type=\"23\" sum=\"€0.85\"", "type=\"0\" sum=\"€0\"") + "</round></game></session>";
            var shifted = new RoomOptions { Room = Rooms.IPoker, CustomTimeZoneShiftHrs = 2 };
            ConfigRooms.I.RoomsOptions.Add(shifted);
            // Clearing the cache makes the added two-hour shift the one that is read.
            TimeShiftHelper._shiftsCache.Clear();
            try
            {
                // Without the start date the 0.20 uncalled is taken off the 0.25 win, leaving
                // 0.05. Less Hero's matched 0.10, that gives −0.05.
                Assert.Equal(-0.05, Hand.FromHandHistory(hh).HeroPlayer.AmountWonInHand, 6);
                // A start date before the hand's date makes the 0.25 count as already without the
                // returned bet, so 0.25 − 0.10 = 0.15.
                ConfigCustomOptions.I.IPokerAmountWonExcludesReturnedBetStartDate = new DateTime(2017, 1, 1);
                Hand hand = Hand.FromHandHistory(hh);
                // The two-hour shift moves 20:30:24 to 22:30:24.
                Assert.Equal((new DateTime(2017, 3, 16, 22, 30, 24), 0.15), (hand.DatePlayed, Math.Round(hand.HeroPlayer.AmountWonInHand, 6)));
            }
            finally
            {
                // These settings are shared singletons. Resetting them and the cache keeps the
                // shift and the start date out of other tests.
                ConfigCustomOptions.I.IPokerAmountWonExcludesReturnedBetStartDate = null;
                ConfigRooms.I.RoomsOptions.Remove(shifted);
                TimeShiftHelper._shiftsCache.Clear();
            }
        }
    }
}
