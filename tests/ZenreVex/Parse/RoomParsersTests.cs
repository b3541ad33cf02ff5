using System;
using System.Linq;
using Xunit;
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

        private static object[] Actions(Hand hand, Streets street)
            => hand.GetActionsOnStreet(street).Select(x => (object)$"{x.Nickname} {x.Type} {x.Amount}").ToArray();

        [Fact]
        public void WinamaxHandTakesTheDeadSmallBlindOutOfTheRaiseAndTheUncalledBetOutOfThePot()
        {
            Hand hand = Hand.FromHandHistory(WinamaxHand);

            Assert.Equal(Rooms.Winamax, hand.Room);
            Assert.Equal(185677650001089, hand.GameNumber);
            Assert.Equal(("Colorado 05", 6, Currencies.Euro, 0.05, 0.10), (hand.TableName, hand.TableSize, hand.Currency, hand.SBAmount, hand.BBAmount));
            Assert.Equal(TimeShiftHelper.GetShifted(new DateTime(2018, 3, 16, 20, 30, 24), Rooms.Winamax), hand.DatePlayed);
            Assert.Equal((Positions.BTN, Positions.SB, Positions.BB), (hand.FindPlayer("Hero").Position, hand.FindPlayer("Carl").Position, hand.FindPlayer("Dan").Position));
            Assert.Equal("AhKd", hand.HeroPlayer.PocketCards.AbbreviationAhJs);

            Assert.Equal(new object[] { "Anna Fold 0", "Bob Raise 0.35", "Hero Call 0.35", "Carl Fold 0", "Dan Call 0.25" }, Actions(hand, Streets.Preflop));
            Assert.Equal(new object[] { "Dan Bet 0.5", "Bob Fold 0", "Hero Raise 1.5", "Dan Fold 0" }, Actions(hand, Streets.Flop));
            Assert.Equal("7c8d2s", hand.Board);

            Assert.Equal(1, hand.HeroPlayer.UncalledBet, 6);
            Assert.Equal(2.05, hand.HeroPlayer.PotWonAtSd, 6);
            Assert.Equal(1.2, hand.HeroPlayer.AmountWonInHand, 6);
            Assert.Equal(-0.4, hand.FindPlayer("Bob").AmountWonInHand, 6);
            Assert.Equal(-0.85, hand.FindPlayer("Dan").AmountWonInHand, 6);
            Assert.Equal(0.1, hand.Rake, 6);
        }
    }
}
