using System;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Parse
{
    /// <summary>
    /// Which parser a room gets, the room a parser stands for, and text no parser claims.
    /// </summary>
    public class ParserSelectorTests
    {
        [Theory]
        [InlineData(Rooms.PokerStars, Rooms.PokerStars)]
        [InlineData(Rooms.Pacific, Rooms.Pacific)]
        [InlineData(Rooms.PartyPoker, Rooms.PartyPoker)]
        [InlineData(Rooms.IPoker, Rooms.IPoker)]
        [InlineData(Rooms.Winamax, Rooms.Winamax)]
        [InlineData(Rooms.WinningPokerNetwork, Rooms.WinningPokerNetwork)]
        [InlineData(Rooms.PokerMaster, Rooms.PokerStars)]
        public void RoomsParserMapsBackToItsRoom(Rooms room, Rooms parserRoom)
        {
            Assert.Equal(parserRoom, ParserSelector.GetRoom(ParserSelector.GetParser(room)));
        }

        [Fact]
        public void RoomWithoutParserAndUnknownParserThrow()
        {
            Assert.Throws<InvalidOperationException>(() => ParserSelector.GetParser(Rooms.Baazi));
            Assert.Throws<NotImplementedException>(() => ParserSelector.GetRoom(null));
        }

        [Fact]
        public void TextNoParserClaimsThrowsOrGivesNullWhenCaught()
        {
            Assert.Throws<HandParsingException>(() => ParseLightHelper.ParseLight(new System.Text.StringBuilder("not a hand history")));
            Assert.Null(ParseLightHelper.ParseLightOrCatch("not a hand history"));
        }
    }
}
