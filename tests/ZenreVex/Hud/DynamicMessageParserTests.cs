/*
 * Checks DynamicMessageParser, which turns a separator-joined text message into typed StartHand,
 * Action or Deal data. A StartHand's second field keys the hand, and later Action and Deal
 * messages with the same key come back with the table handle that StartHand gave. So Parse keeps
 * state between calls, and a hand's start must be parsed first. The SideSoftware argument decides
 * how the handle and the amounts are read.
 */
using System;
using System.Linq;
using Xunit;
using ZenreVex;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Hud
{
    public class DynamicMessageParserTests
    {
        /// <summary>
        /// F separates a message's fields, R separates one seat record from the next, and S
        /// separates the values inside a seat.
        /// </summary>
        private const string F = "\u001F", R = "\u001E", S = "\u001D";

        // A caption tool's hand: hex table handle, amounts in cents, hero name, ante given back to
        // the stacks; the hand's actions and deals then reach the same table.
        [Fact]
        public void CaptionHandStartsAndItsActionsAndDealsFindTheTable()
        {
            // A seat's values are seat number, nickname, stack, position and a last value. The
            // third record, holding only a seat and a name, is not among the parsed players.
            var start = (StartHandMessageData)DynamicMessageParser.Parse(
                "StartHand" + F + "7001" + F + "1A" + F + "5" + F + "10" + F + "1" + F + "6" + F + "Hero" + F +
                "0" + S + "Hero" + S + "990" + S + "2" + S + "1" + R +
                "1" + S + "Villain" + S + "500" + S + "3" + S + "1" + R +
                "2" + S + "EmptySeat", SideSoftware.StarsCaption);

            // Under StarsCaption the handle "1A" is read as hex, which is 26. That is the same
            // table the decimal "26" gives another tool below.
            Assert.Equal(0x1AL, (long)start.TableHwnd);
            // Amounts come in cents, so "5", "10" and "1" become 0.05, 0.10 and 0.01.
            Assert.Equal(new[] { 0.05, 0.10, 0.01 }, new[] { start.SBAmount, start.BBAmount, start.Ante });
            Assert.Equal("Hero", start.Heroname);
            Assert.Equal(new[] { "Hero", "Villain" }, start.Players.Select(x => x.Nickname));
            // Seat numbers are shifted up by one: "0" and "1" become 1 and 2.
            Assert.Equal(new[] { 1, 2 }, start.Players.Select(x => x.SeatNmb));
            // 990 cents is 9.90, and the 0.01 ante handed back makes 9.91.
            Assert.Equal(9.91, start.Players[0].InitialStacksize, 6);
            // Position "2" comes out as the flag 1 << 2.
            Assert.Equal((Positions)(1 << 2), start.Players[0].Position);

            // Action code 4 is a raise, and its "30" cents is 0.30. The handle comes from the
            // StartHand keyed 7001.
            var raise = (ActionMessageData)DynamicMessageParser.Parse("Action" + F + "7001" + F + "Villain" + F + "4" + F + "30", SideSoftware.StarsCaption);
            Assert.Equal(ActionTypes.Raise, raise.ActionType);
            Assert.Equal(0.30, raise.BetAmount, 6);
            Assert.Equal(0x1AL, (long)raise.TableHwnd);

            // This message is parsed with PokerStars rather than StarsCaption, yet key 7001 still
            // finds the handle registered above. Street "1" is the flop.
            var flop = (DealMessageData)DynamicMessageParser.Parse("Deal" + F + "7001" + F + "1" + F + "Ah" + F + "Kd" + F + "2c", SideSoftware.PokerStars);
            Assert.Equal(Streets.Flop, flop.Street);
            Assert.Equal("AhKd2c", flop.NewBoardCards.ToCardsString());
            Assert.Equal(0x1AL, (long)flop.TableHwnd);
        }

        // Other tools send a decimal handle and decimal amounts; a seat of only a nickname sits out.
        [Fact]
        public void OtherToolsSendDecimalsAndBareSeatsSitOut()
        {
            var start = (StartHandMessageData)DynamicMessageParser.Parse(
                "StartHand" + F + "7002" + F + "26" + F + "0.5" + F + "1" + F + "0" + F + "9" + F +
                "3" + S + "Away" + R + "4" + S + "Player" + S + "100.5" + S + "0" + S + "0", SideSoftware.PokerStars);

            Assert.Equal(26L, (long)start.TableHwnd);
            Assert.Equal(1.0, start.BBAmount);
            // The bare "Away" seat and "Player", whose last two values are 0, are both sitting
            // out.
            Assert.True(start.Players.All(x => x.IsSittingOut));
            Assert.Equal(100.5, start.Players[1].InitialStacksize);
        }

        [Fact]
        public void UnknownMessagesAndActionsAreRejected()
        {
            // An unknown message type throws. So does an action with code 3 on key 7003, which no
            // StartHand opened.
            Assert.Throws<ArgumentException>(() => DynamicMessageParser.Parse("Chat" + F + "1", SideSoftware.PokerStars));
            Assert.Throws<ArgumentException>(() => DynamicMessageParser.Parse("Action" + F + "7003" + F + "Villain" + F + "3" + F + "1", SideSoftware.PokerStars));
        }
    }
}
