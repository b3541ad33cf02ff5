using Xunit;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Hud
{
    public class TableTitleParserTests
    {
        private static global::ClientServerCommon.TableTitleData Read(Rooms room, string title)
        {
            Assert.True(VerifyTableTitleFactory.GetVerifyTableTitle(room).Verify(title));
            return TableTitleDataHelperFactory.GeTableTitleDataHelper(room).GetData(title);
        }

        // Each room's parser, as the factory gives it to the hand builder, reads a title of that
        // room: the table's name and whether it is a tourney, fast-fold, capped, limit or Omaha.
        [Fact]
        public void EachRoomsParserReadsATitleOfThatRoom()
        {
            var mpn = Read(Rooms.Microgaming, "Blaze Hold'em - Boulevard - €0.05/€0.10");
            Assert.Equal("Boulevard", mpn.TableName);
            Assert.True(mpn.IsZoom && mpn.IsHoldem && !mpn.IsTourney);

            var mpnTourney = Read(Rooms.Microgaming, "Sunday Special €10 - Table 12");
            Assert.Equal("Table 12", mpnTourney.TableName);
            Assert.True(mpnTourney.IsTourney);

            var wpn = Read(Rooms.WinningPokerNetwork, "Hemlock - $0.10/$0.25 Pot Limit Omaha");
            Assert.Equal("Hemlock", wpn.TableName);
            Assert.True(wpn.IsOmaha && wpn.IsPotLimit && !wpn.IsHoldem && !wpn.IsCap);

            var winamax = Read(Rooms.Winamax, "Nice 05 / 0.01-0.02 Omaha");
            Assert.Equal("Nice 05", winamax.TableName);
            Assert.True(winamax.IsOmaha && !winamax.IsTourney);

            var pacific = Read(Rooms.Pacific, "Sit & Go $5 PLO");
            Assert.True(pacific.IsTourney && pacific.IsOmaha);
            Assert.Equal(500, pacific.BuyinInCents);
            Assert.Equal(50, Read(Rooms.Pacific, "SNG 50¢").BuyinInCents);

            // PokerStars titles go to the parser the licence service names (TTPrs).
            Assert.IsType<RemoteTitleHelperPSOnce>(TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.PokerStars));
            var stars = new TTPrs().GetData("Aase II - $0.05/$0.10 USD - No Limit Hold'em");
            Assert.True(VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.PokerStars).Verify(stars.TableTitle));
            Assert.Equal("Aase II", stars.TableName);
            Assert.Equal(10, stars.BBAmount);
            Assert.False(stars.IsLimit || stars.IsTourney);
            var starsTourney = new TTPrs().GetData("$1.50 NLHE - Tournament 2345678901 Table 3 - Blinds $10/$20");
            Assert.True(starsTourney.IsTourney);
            Assert.Equal(150, starsTourney.BuyinInCents);
        }

        // A title is read again until it holds what its room's parser reads the name up to; a room
        // without a parser has no title read at all.
        [Fact]
        public void ATitleIsCompleteOnceItHoldsItsRoomsMark()
        {
            Assert.False(VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.WinningPokerNetwork).Verify("Hemlock"));
            Assert.False(VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.Winamax).Verify("Nice 05 - Omaha"));
            Assert.False(VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.Pacific).Verify(" "));
            Assert.Null(VerifyTableTitleFactory.GetVerifyTableTitle(Rooms.IPoker));
            Assert.Null(TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.IPoker));
        }
    }
}
