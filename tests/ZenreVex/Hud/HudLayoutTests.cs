using System;
using System.Linq;
using System.Windows;
using Xunit;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Hud
{
    public class HudLayoutTests
    {
        private static Point Place(Rooms room, int tableSize, int seatNmb)
        {
            var pars = new HudDeltaParams(room, tableSize, new GameType(), seatNmb, Guid.NewGuid());
            return HudDeltaHelper.GetPosition(pars, HudScaleHelper.DesignSize, HudScaleHelper.DesignGap.Width, HudScaleHelper.DesignGap.Height);
        }

        // Every seat of every table size gets its own place on the table, clockwise round it from
        // the bottom middle (the last seat, where the hero is turned to): the seats before the
        // middle one on the left, after it on the right, the middle one at the top; seat 0, the
        // board and the menu, is inside the ring. PokerMaster's portrait table has its own ring.
        [Fact]
        public void EachSeatOfEachTableSizeHasItsPlaceRoundTheTable()
        {
            foreach (var tableSize in new[] { 2, 6, 9, 10 })
            {
                var places = Enumerable.Range(1, tableSize).Select(seat => Place(Rooms.PokerStars, tableSize, seat)).ToList();
                Assert.Equal(tableSize, places.Distinct().Count());
                Assert.All(places, p => Assert.InRange(p.X, 0, HudScaleHelper.DesignSize.Width + HudScaleHelper.DesignGap.Width));
                Assert.Equal(places.Max(p => p.Y), places.Last().Y);

                var board = Place(Rooms.PokerStars, tableSize, 0);
                Assert.InRange(board.Y, places.Min(p => p.Y), places.Last().Y);
            }

            var sixMax = Enumerable.Range(1, 6).Select(seat => Place(Rooms.Winamax, 6, seat)).ToList();
            Assert.True(sixMax[0].X < sixMax[5].X && sixMax[1].X < sixMax[5].X);
            Assert.True(sixMax[3].X > sixMax[5].X && sixMax[4].X > sixMax[5].X);
            Assert.Equal(sixMax.Min(p => p.Y), sixMax[2].Y);
            Assert.Equal(sixMax[2].X, sixMax[5].X, 3);

            Assert.NotEqual(Place(Rooms.PokerStars, 6, 2), Place(Rooms.PokerMaster, 6, 2));
        }

        // A table twice the design size scales the HUD twice; the HUD's area is the client area
        // with the scaled gap round it, and is laid out at the design size.
        [Fact]
        public void TheHudScalesWithTheTablesClientArea()
        {
            var client = new Rect(100, 50, 2 * HudScaleHelper.DesignSize.Width, 1.5 * HudScaleHelper.DesignSize.Height);
            var area = client.GetHudTableArea();

            Assert.Equal(2, area.ScaleX, 6);
            Assert.Equal(1.5, area.ScaleY, 6);
            Assert.Equal(HudScaleHelper.DesignSize, area.PrescaledClientAreaSize);
            var gapX = 2 * HudScaleHelper.DesignGap.Width;
            var gapY = 1.5 * HudScaleHelper.DesignGap.Height;
            var expected = new Rect(client.Left - gapX, client.Top - gapY, client.Width + 2 * gapX, client.Height + 2 * gapY);
            Assert.Equal(expected.Left, area.Area.Left, 6);
            Assert.Equal(expected.Top, area.Area.Top, 6);
            Assert.Equal(expected.Width, area.Area.Width, 6);
            Assert.Equal(expected.Height, area.Area.Height, 6);
            Assert.Equal(client.Width, area.ScaledClientArea.Width, 6);
        }
    }
}
