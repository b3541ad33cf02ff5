/*
 * Saves win graph options under both values of SetOptions' flag and loads them into a new config.
 * Each entry has to keep its own lines and units, and a config with nothing saved gives null for
 * both.
 */
using System;
using System.IO;
using Xunit;
using ZenreVex.DataView;

namespace CalsaLia.Tests.ZenreVex.DataView
{
    // The win graph report remembers which lines and units were chosen, apart for cash and
    // tournament graphs, in its settings file.
    public class WinGraphOptionsConfigTests : IDisposable
    {
        public WinGraphOptionsConfigTests()
        {
            // The settings file is deleted before and after each test, so Load always starts from
            // nothing.
            File.Delete(new ConfigWinGraphOptions().Path);
        }

        public void Dispose()
        {
            File.Delete(new ConfigWinGraphOptions().Path);
        }

        [Fact]
        public void CashAndTournamentOptionsAreSavedApart()
        {
            // SetOptions returns the config, so both entries are chained into a single Save.
            new ConfigWinGraphOptions()
                .SetOptions(new WinGraphOptions { IsNetWonShown = true, AmountUnits = AmountUnits.EUR }, false)
                .SetOptions(new WinGraphOptions { IsAllinEvShown = true, AmountUnits = AmountUnits.USD }, true)
                .Save();

            var loaded = new ConfigWinGraphOptions().Load();

            Assert.True(loaded.GetOptions(false).IsNetWonShown);
            // IsAllinEvShown was set only on the other entry, so it stays false here.
            Assert.False(loaded.GetOptions(false).IsAllinEvShown);
            Assert.Equal(AmountUnits.EUR, loaded.GetOptions(false).AmountUnits);
            Assert.True(loaded.GetOptions(true).IsAllinEvShown);
            Assert.Equal(AmountUnits.USD, loaded.GetOptions(true).AmountUnits);
        }

        [Fact]
        public void NothingSavedGivesNoOptions()
        {
            var loaded = new ConfigWinGraphOptions().Load();

            // With no file both flag values give null rather than default options.
            Assert.Null(loaded.GetOptions(true));
            Assert.Null(loaded.GetOptions(false));
        }
    }
}
