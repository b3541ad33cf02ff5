using System;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.Poker;
using CalsaLia.Tests.ZenreVex.Database;

namespace CalsaLia.Tests.Start
{
    /// <summary>
    /// The main window's import screen as its view binds it (local PostgreSQL). Its import
    /// commands first ask their dialogs (the profiles prompt, the consistency questions), which
    /// name WPF types that Mono can't load, so they are not run here.
    /// </summary>
    [Collection(nameof(LocalPostgresCollection))]
    public class ImportScreenTests : LocalPostgresTests
    {
        [Fact]
        public void TheScreenReadsTheDatabaseAndKeepsTheChosenPeriod()
        {
            UseNewDatabase();
            Workflow.RegisterInstance(new UnbuiltHandsProvider() as IUnbuiltHandsProvider);
            Workflow.RegisterInstance(new UnbuiltTournamentSummariesProvider());
            ConfigImport.I.LastMonthsToImport = 3;

            var screen = new ImportViewModel();

            // An empty database: only importing is possible.
            Assert.True(screen.IsDatabaseEmpty);
            Assert.True(screen.ImportFromFilesCommand.CanExecute(null));
            Assert.True(screen.ImportFromDirectoryCommand.CanExecute(null));
            Assert.True(screen.ImportFromSideDatabaseCommand.CanExecute(null));
            Assert.False(screen.BuildStatsCommand.CanExecute(null));
            Assert.False(screen.ClearStatsCommand.CanExecute(null));
            Assert.False(screen.StopCommand.CanExecute(null));

            // The periods' index is the months count: all hands, then the last 1 to 12 months.
            Assert.Equal(13, screen.AvailableImportPeriods.Count);
            Assert.Equal(screen.AvailableImportPeriods[3], screen.ImportPeriod);
            Assert.Equal(DateTime.Now.AddMonths(-3).Date, screen.MinDatePlayedToImport.Date);
            screen.ImportPeriod = screen.AvailableImportPeriods[0];
            Assert.Equal(0, new ConfigImport().Load().LastMonthsToImport);
            Assert.Equal(DateTime.MinValue, screen.MinDatePlayedToImport);

            // A stored hand not yet built: statistics can be built, not yet cleared.
            "INSERT INTO handhistory (date_played, room_id, gamenumber, hh) VALUES (@date, @room, 1, 'text')"
                .ExecuteNonQuery(new NpgsqlParameter("date", DateTime.Now), new NpgsqlParameter("room", (short)Rooms.PokerStars));
            screen = new ImportViewModel();
            Assert.False(screen.IsDatabaseEmpty);
            Assert.True(screen.BuildStatsCommand.CanExecute(null));
            Assert.False(screen.ClearStatsCommand.CanExecute(null));
        }
    }
}
