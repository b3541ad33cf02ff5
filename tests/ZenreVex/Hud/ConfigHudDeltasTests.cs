using System;
using System.IO;
using System.Windows;
using Xunit;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Hud
{
    public class ConfigHudDeltasTests
    {
        // Each drag of an overlay element adds to the saved offset of that element on that seat;
        // another seat keeps none; the offsets are written to and read back from the config file.
        [Fact]
        public void MovesAddUpPerSeatAndComeBackFromTheFile()
        {
            var gameType = new GameType { IsHoldem = true, IsNoLimit = true, IsCash = true };
            var element = Guid.NewGuid();
            var seat1 = new HudDeltaParams(Rooms.PokerStars, 6, gameType, 1, element, false);
            var seat2 = new HudDeltaParams(Rooms.PokerStars, 6, gameType, 2, element, false);
            var config = new ConfigHudDeltas();

            config.ShiftDelta(seat1, new Point(0.25, 0));
            config.ShiftDelta(seat1, new Point(0.5, -0.125));

            Assert.Equal(new Point(0.75, -0.125), config.GetDelta(seat1));
            Assert.Equal(new Point(0, 0), config.GetDelta(seat2));
            Assert.Single(config.HudUserDeltas);

            config.Save();
            try
            {
                var loaded = new ConfigHudDeltas().Load();
                var saved = Assert.Single(loaded.HudUserDeltas);
                Assert.Equal(new Point(0.75, -0.125), saved.Delta);
                Assert.Equal(element, saved.ElementGuid);
                Assert.Equal(1, saved.SeatNmb);
                Assert.True(saved.GameType.IsHoldem && saved.GameType.IsNoLimit && saved.GameType.IsCash);
                // After a restart the seat's own game type (loaded anew) finds the saved offset.
                var reloaded = new HudDeltaParams(Rooms.PokerStars, 6, new GameType { IsHoldem = true, IsNoLimit = true, IsCash = true }, 1, element, false);
                Assert.Equal(new Point(0.75, -0.125), loaded.GetDelta(reloaded));
            }
            finally
            {
                File.Delete(config.Path);
            }
        }
    }
}
